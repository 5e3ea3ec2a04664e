/*
 * Tracks an entity's combat state: buffs run by a BuffController, per-skill cooldown end times,
 * the current skill and target, and accumulated area threat. Every local attack, weapon hit, area
 * hit and skill step goes through hit, which damages characters and then fires buffs of the given
 * act type, or breaks breakable entities. castSkill aims at currentTarget, so attack or a sync
 * method must set a target before a cast can land. The sync methods apply what other clients
 * report: targets, skills and animations, remote buffs, damage results and hp/cp changes. Awake
 * must run first, since it creates buffController.
 */
using Pelteto.Protocol;
using System.Collections.Generic;
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// Skill part of an entity: its buffs, its skill cooldowns, its current skill and target.
    /// </summary>
    public class CharacterSkill : MonoBehaviour, IHitDetectable
    {
        /// <summary>
        /// Set in Awake from the same GameObject; passed as the attacker or caster in every damage
        /// and buff call below.
        /// </summary>
        BaseEntity _owner;
        /// <summary>
        /// Absolute Time.time at which each skill's cooldown ends. A missing key means the skill is
        /// ready. Expired entries stay until resetCooldownTime removes them, and
        /// getCooldownRemainTime clamps them to 0.
        /// </summary>
        Dictionary<DataCode.Value, float> _cooldownEndTimes = new Dictionary<DataCode.Value, float>();
        /// <summary>
        /// Scratch list that snapshots the buffs before any of them ticks, so a buff leaving the
        /// controller during its tick does not change the collections being walked.
        /// </summary>
        List<Buff> _tickingBuffs = new List<Buff>();

        // Seconds between two plain attacks, and how far they reach beyond the character's stopping distance.
        public float attackInterval = 1f;
        public float attackReach = 1.5f;
        /// <summary>
        /// Time.time before which attack does nothing. It starts at 0, so the first attack always
        /// passes the check.
        /// </summary>
        float _nextAttackTime;

        public BuffController buffController { get; private set; }
        public SkillTemplate currentSkillTemplate { get; protected set; }
        public int currentSkillNumber { get; protected set; }
        /// <summary>
        /// Set by attack and by the sync methods, and read by castSkill as the only cast target.
        /// </summary>
        public BaseEntity currentTarget { get; private set; }
        /// <summary>
        /// Running total of the threats given to applyAoeAggro; nothing in this class resets it.
        /// </summary>
        public int aggroThreat { get; private set; }

        /// <summary>
        /// buffController is null until this runs, so a tick, or a hit on a character, before Awake
        /// would fail.
        /// </summary>
        protected virtual void Awake()
        {
            _owner = GetComponent<BaseEntity>();
            buffController = new BuffController(_owner);
        }

        /// <summary>
        /// Read-only access to the owner for subclasses.
        /// </summary>
        protected BaseEntity owner { get { return _owner; } }

        /// <summary>
        /// Lets each running buff check its time; a buff that ends leaves the controller.
        /// </summary>
        public void tick()
        {
            // Active buffs come as key/value pairs, so the buff is taken from Value; passive buffs
            // are enumerated directly.
            var active = buffController.activeBuffs;
            while (active.MoveNext())
            {
                _tickingBuffs.Add(active.Current.Value);
            }
            var passive = buffController.passiveBuffs;
            while (passive.MoveNext())
            {
                _tickingBuffs.Add(passive.Current);
            }
            for (int i = 0, count = _tickingBuffs.Count; i < count; ++i)
            {
                _tickingBuffs[i].tick();
            }
            // Emptied so the next tick starts fresh and ended buffs are not kept alive by this
            // list.
            _tickingBuffs.Clear();
        }

        /// <summary>
        /// Invalid resets every skill.
        /// </summary>
        public void resetCooldownTime(DataCode.Value skillCode)
        {
            if (skillCode == DataCode.Value.Invalid)
            {
                _cooldownEndTimes.Clear();
            }
            else
            {
                // After removal, getCooldownRemainTime returns 0 for this skill right away.
                _cooldownEndTimes.Remove(skillCode);
            }
        }

        public void hitByWeapon(GameObject go, WeaponItem weapon)
        {
            BaseCharacter character = _owner as BaseCharacter;
            // Damage is the owner's physical attack point cut to an int (37.8 gives 37). An owner
            // that is not a BaseCharacter passes 0 but still hits. A GameObject without a
            // BaseEntity gives a null target, which hit ignores.
            hit(go.GetComponent<BaseEntity>(), character != null ? (int)character.avatarStats.physicalAp : 0, BuffActType.Value.ComboHit);
        }

        public void hitByAoe(GameObject go, SkillTemplate skillTemplate, SkillStepTemplate skillStepTemplate)
        {
            BaseCharacter character = _owner as BaseCharacter;
            // Same as a weapon hit, but with the magic attack point and SkillHit, so buffs
            // triggered by skill hits act instead of combo ones.
            hit(go.GetComponent<BaseEntity>(), character != null ? (int)character.avatarStats.magicAp : 0, BuffActType.Value.SkillHit);
        }

        /// <summary>
        /// Only the controlling client hits, and only hostile, living targets.
        /// </summary>
        void hit(BaseEntity target, int attackPoint, BuffActType.Value actType)
        {
            // The null check must come first, because the later checks call into the target.
            if (target == null || target.isDead() || !_owner.shouldControl() || !_owner.isHostileTo(target))
            {
                return;
            }
            // Only characters take damage and receive buff acts. A breakable entity is just hit,
            // whatever attackPoint is, and any other kind of entity is ignored.
            BaseCharacter character = target as BaseCharacter;
            if (character != null)
            {
                character.takeDamage(_owner, attackPoint);
                buffController.act(actType, target);
                return;
            }
            BreakableEntity breakable = target as BreakableEntity;
            if (breakable != null)
            {
                breakable.hitBy(_owner);
            }
        }

        /// <summary>
        /// A plain attack with the character's physical attack point, at most once an interval.
        /// </summary>
        public void attack(BaseEntity target)
        {
            // With attackInterval 1, an attack at time 10.0 blocks further attacks until 11.0. A
            // call at 10.5 returns here without changing the target.
            if (Time.time < _nextAttackTime)
            {
                return;
            }
            _nextAttackTime = Time.time + attackInterval;
            // The target is recorded even when hit then refuses it (for example a friendly
            // target), so castSkill still aims at it.
            currentTarget = target;
            BaseCharacter character = _owner as BaseCharacter;
            hit(target, character != null ? (int)character.avatarStats.physicalAp : 0, BuffActType.Value.ComboHit);
        }

        /// <summary>
        /// Seconds left of a skill's cool time (0 once it can be cast again).
        /// </summary>
        public float getCooldownRemainTime(DataCode.Value skillCode)
        {
            float endTime;
            // An end time of 12.5 at Time.time 10 leaves 2.5. A past end time, or a skill never
            // cast, gives 0.
            return _cooldownEndTimes.TryGetValue(skillCode, out endTime) ? Mathf.Max(0f, endTime - Time.time) : 0f;
        }

        /// <summary>
        /// Casts a skill at the current target: refused while it cools down, or with no living target within its effective
        /// distance. Each of its steps hits the target with the damage of the step's effect scripts, and its cool time starts.
        /// </summary>
        protected bool castSkill(SkillTemplate skillTemplate, int skillNumber)
        {
            BaseEntity target = currentTarget;
            // A refused cast returns before the cooldown is written, so it costs no cooldown.
            if (skillTemplate == null || getCooldownRemainTime(skillTemplate.skillCode) > 0f || target == null || target.isDead())
            {
                return false;
            }
            BaseCharacter character = _owner as BaseCharacter;
            // Reach is the effective distance plus the mover's stopping distance. With 3 and 0.5
            // it is 3.5, so a target 3.6 away, measured as a straight 3D distance, is refused.
            float reach = skillTemplate.entry.effective_distance + (character != null && character.cachedCharacterMovement != null ? character.cachedCharacterMovement.stoppingDistance : 0f);
            if ((target.cachedTransform.position - _owner.cachedTransform.position).magnitude > reach)
            {
                return false;
            }
            // The cooldown starts before any step runs: cooldown_time 8 at time 100 ends at 108.
            // It starts even if every step template is missing or every hit is refused.
            _cooldownEndTimes[skillTemplate.skillCode] = Time.time + skillTemplate.entry.cooldown_time;
            currentSkillTemplate = skillTemplate;
            currentSkillNumber = skillNumber;
            if (character != null && character.cachedCharacterAnimation != null)
            {
                character.cachedCharacterAnimation.setSkillNumber(skillNumber);
            }
            // Step codes follow the group code: group 5000 with 3 steps looks up 5001, 5002 and
            // 5003. Each found step is a separate hit with its own buff act, so step damage is not
            // summed; missing steps are skipped.
            for (int step = 1; step <= skillTemplate.entry.skill_step_count; ++step)
            {
                SkillStepTemplate skillStepTemplate = SkillStepTable.instance.getTemplate((DataCode.Value)(skillTemplate.entry.skill_step_group_code + step));
                if (skillStepTemplate != null)
                {
                    hit(target, getSkillAttackPoint(skillStepTemplate), BuffActType.Value.SkillHit);
                }
            }
            return true;
        }

        /// <summary>
        /// A step's attack point: its castee effect scripts' damage, by the caster's physical or magic attack point.
        /// </summary>
        int getSkillAttackPoint(SkillStepTemplate skillStepTemplate)
        {
            BaseCharacter character = _owner as BaseCharacter;
            // Owners that are not characters have no attack stats, so their skill steps deal 0.
            if (character == null)
            {
                return 0;
            }
            var entry = skillStepTemplate.entry;
            float attackPoint = 0f;
            foreach (string effectCode in new[] { entry.castee_effect_code_1, entry.castee_effect_code_2, entry.castee_effect_code_3, entry.castee_effect_code_4 })
            {
                // Only the text before the first '/' names the script ("abc/2" gives "abc"). Null
                // or empty codes, and codes with no script in the table, add nothing.
                string scriptCode = string.IsNullOrEmpty(effectCode) ? null : effectCode.Split('/')[0];
                if (scriptCode == null || !EffectScriptTable.instance.hasTemplate(scriptCode))
                {
                    continue;
                }
                EffectScriptTemplate script = EffectScriptTable.instance.getTemplate(scriptCode);
                // Only the first effect value of each script is used.
                float value = script.getEffectValue(0);
                switch (script.effectType)
                {
                    // Percent types scale the caster's stat: physicalAp 200 with value 150 adds
                    // 300. The _By_N types add the value as a flat amount, and other effect types
                    // add nothing.
                    case EffectType.Value.PhysicalDamage_By_Percent: attackPoint += character.avatarStats.physicalAp * value / 100f; break;
                    case EffectType.Value.MagicDamage_By_Percent: attackPoint += character.avatarStats.magicAp * value / 100f; break;
                    case EffectType.Value.PhysicalDamage_By_N:
                    case EffectType.Value.MagicDamage_By_N: attackPoint += value; break;
                }
            }
            // Truncated only after summing all scripts, so 120.6 becomes 120.
            return (int)attackPoint;
        }

        public bool shouldResetComboState()
        {
            // True while no skill template is current.
            return currentSkillTemplate == null;
        }

        public void applyAoeAggro(int threat)
        {
            aggroThreat += threat;
        }

        /// <summary>
        /// Sets the target without touching the attack timer or hitting, so a later castSkill aims
        /// here.
        /// </summary>
        public void syncSkillTarget(BaseEntity target)
        {
            currentTarget = target;
        }

        public void syncCasterBuff(DataCode.Value buffCode, byte skillLevel, ScrollSkillEffect scrollSkillEffect)
        {
            // The owner is both caster and castee of this remote buff.
            buffController.applyRemoteBuff(_owner, buffCode, skillLevel, scrollSkillEffect);
        }

        public void syncCasteeBuff(BaseEntity castee, DataCode.Value buffCode, int skillLevel, ScrollSkillEffect scrollSkillEffect)
        {
            // A castee with no skill component gets no buff; the buff is applied to the castee's
            // controller with this owner as caster.
            if (castee.cachedSkill != null)
            {
                castee.cachedSkill.buffController.applyRemoteBuff(_owner, buffCode, skillLevel, scrollSkillEffect);
            }
        }

        public void syncBuffAct(BaseEntity target, int buffGroupCode, EffectResult effectResult)
        {
            buffController.actRemoteBuff(target, buffGroupCode, effectResult);
        }

        /// <summary>
        /// A remote character started a combo step, or a counterattack, at target.
        /// </summary>
        public void syncComboSkill(BaseEntity target, DataCode.Value skillCode, int comboStep, bool isCounterattack)
        {
            // Target and skill are updated before the animation check, so entities without
            // animation still track them. The number is 0 because combo animation is chosen by
            // comboStep.
            currentTarget = target;
            currentSkillTemplate = SkillTable.instance.getTemplate(skillCode);
            currentSkillNumber = 0;
            BaseCharacter character = _owner as BaseCharacter;
            if (character == null || character.cachedCharacterAnimation == null)
            {
                return;
            }
            if (isCounterattack)
            {
                character.cachedCharacterAnimation.counterattack();
            }
            else
            {
                character.cachedCharacterAnimation.comboAttack(comboStep);
            }
        }

        /// <summary>
        /// Unlike castSkill, this starts no cooldown and deals no damage; it only mirrors the
        /// remote cast's state and animation.
        /// </summary>
        public void syncActiveSkill(BaseEntity target, DataCode.Value skillCode, int skillNumber)
        {
            currentTarget = target;
            currentSkillTemplate = SkillTable.instance.getTemplate(skillCode);
            currentSkillNumber = skillNumber;
            BaseCharacter character = _owner as BaseCharacter;
            if (character != null && character.cachedCharacterAnimation != null)
            {
                character.cachedCharacterAnimation.setSkillNumber(skillNumber);
            }
        }

        /// <summary>
        /// Shows where a remote caster's area step lands; the pull itself comes as its own sync.
        /// </summary>
        public void syncAoePositionsAndPuller(Vector3[] aoePositions, DataCode.Value skillStepCode, EntityInfo puller)
        {
            SkillStepTemplate skillStepTemplate = SkillStepTable.instance.getTemplate(skillStepCode);
            // Nothing is shown without the step template, the positions, or a particle pool for
            // the step's begin effect.
            if (skillStepTemplate == null || aoePositions == null)
            {
                return;
            }
            ObjectPool pool = ObjectPoolManager.getParticlePool(skillStepTemplate.entry.aoe_begin_effect);
            if (pool == null)
            {
                return;
            }
            // One pooled particle is placed and played at each reported position.
            for (int i = 0; i < aoePositions.Length; ++i)
            {
                Particle particle = pool.acquire<Particle>();
                particle.setPosition(aoePositions[i]);
                particle.play();
            }
        }

        /// <summary>
        /// Damage another client worked out for a skill hit is taken here; other results
        /// arrive with the hp already set.
        /// </summary>
        public void syncSkillEffectResult(BaseEntity hittee, SkillTemplate skillTemplate, SkillStepTemplate skillStepTemplate, EffectResult effectResult)
        {
            // Routed through takeEffectResult, so only the damage part of the result is used.
            takeEffectResult(hittee, effectResult);
        }

        public void syncBuffEffectResult(BaseEntity target, string messageDot, EffectResult effectResult)
        {
            takeEffectResult(target, effectResult);
        }

        /// <summary>
        /// Only damaged results change hp: the damage is subtracted with a cp change of 0 and the
        /// owner as source. Non-character targets are ignored. Unlike syncHpCpDelta, this is not
        /// limited to the controlling client.
        /// </summary>
        void takeEffectResult(BaseEntity target, EffectResult effectResult)
        {
            BaseCharacter character = target as BaseCharacter;
            if (character != null && effectResult.isDamaged())
            {
                character.changeHpCp(_owner, -effectResult.damage, 0);
            }
        }

        public void syncHpCpDelta(BaseEntity target, int hpDelta, int cpDelta, bool isByItem)
        {
            BaseCharacter character = target as BaseCharacter;
            // Only the client that controls the target applies the delta, so it is counted once.
            if (character != null && character.shouldControl())
            {
                character.changeHpCp(_owner, hpDelta, cpDelta);
            }
        }
    }
}
