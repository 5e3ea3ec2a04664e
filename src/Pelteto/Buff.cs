/*
 * Runs one buff on an entity from its template's effect scripts. start reads the longest duration
 * and dot interval, builds an EffectStats from the scripts scaled by skill level, overlap count
 * and scroll scale, and applies it. tick deals dot hp/cp and ends the buff on time, and stop
 * undoes the stats and tells the callback. _effectStats holds exactly what was applied, so
 * unapplyStats can remove it and overlapPassiveBuff can rebuild it with a higher count. act and
 * forceAct cast the template's follow-up buffs through the owner's buff controller.
 */
using Pelteto.Protocol;
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// One buff on an owner. Stat effects hold while the buff runs; hp/cp effects land once at
    /// start, or every dot interval for Dot buffs. An effect script's effect_value_3 is the
    /// duration in seconds (0: until stopped) and effect_value_4 the dot interval.
    /// </summary>
    public class Buff
    {
        IBuffCallback _callback;
        ScrollSkillEffect _scrollSkillEffect;
        EffectStats _effectStats;
        /// <summary>
        /// Multiplies every effect value; it starts at 1 and only overlapPassiveBuff raises it.
        /// </summary>
        int _overlapCount = 1;
        float _duration;
        float _dotInterval;
        /// <summary>
        /// The absolute Time.time of the next dot tick.
        /// </summary>
        float _nextDotTime;

        public BaseEntity owner { get; private set; }
        public BaseEntity caster { get; private set; }
        public BuffTemplate buffTemplate { get; private set; }
        public int skillLevel { get; private set; }
        public float startTime { get; private set; }
        public bool isRunning { get; private set; }

        public int buffGroupCode { get { return buffTemplate.buffGroupCode; } }
        public bool isActive { get { return buffTemplate.isActive; } }
        public bool isDebuff { get { return buffTemplate.isDebuff; } }
        public bool isBuff { get { return !buffTemplate.isDebuff; } }
        public bool isBuffUnreleasable { get { return buffTemplate.isBuffUnreleasable; } }
        public bool hasIcon { get { return buffTemplate.isActive; } }

        public Buff(BaseEntity owner, BaseEntity caster, BuffTemplate buffTemplate, int skillLevel, IBuffCallback callback)
        {
            this.owner = owner;
            this.caster = caster;
            this.buffTemplate = buffTemplate;
            this.skillLevel = skillLevel;
            _callback = callback;
        }

        public bool hasEffect(EffectType.Value effectType)
        {
            // A code with no template in EffectScriptTable is skipped rather than counted as a
            // match.
            for (int i = 0, count = buffTemplate.effectScriptCodes.Count; i < count; ++i)
            {
                EffectScriptTemplate template = EffectScriptTable.instance.getTemplate(buffTemplate.effectScriptCodes[i]);
                if (template != null && template.effectType == effectType)
                {
                    return true;
                }
            }
            return false;
        }

        public void setScrollSkillEffect(ScrollSkillEffect scrollSkillEffect)
        {
            _scrollSkillEffect = scrollSkillEffect;
        }

        public void start()
        {
            isRunning = true;
            startTime = Time.time;
            _duration = 0f;
            _dotInterval = 0f;
            for (int i = 0, count = buffTemplate.effectScriptCodes.Count; i < count; ++i)
            {
                EffectScriptTemplate template = EffectScriptTable.instance.getTemplate(buffTemplate.effectScriptCodes[i]);
                if (template != null)
                {
                    // With several scripts, the longest duration and interval win: scripts of 5
                    // and 8 seconds give an 8 second buff. A result of zero means tick never ends
                    // the buff by time.
                    _duration = Mathf.Max(_duration, template.getEffectValue(2));
                    _dotInterval = Mathf.Max(_dotInterval, template.getEffectValue(3));
                }
            }
            // Example: a start at 10 with an interval of 2 gives dots at 12, 14, 16 and so on.
            _nextDotTime = startTime + _dotInterval;
            applyEffects();
        }

        /// <summary>
        /// Called by the owner's skill every frame; ends the buff when its time is up.
        /// </summary>
        public void tick()
        {
            if (!isRunning)
            {
                return;
            }
            if (buffTemplate.effectApplyType == EffectApplyType.Value.Dot && _dotInterval > 0f && Time.time >= _nextDotTime)
            {
                // Advancing from the scheduled time rather than from now keeps ticks on the grid
                // set at start. A frame that is late by several intervals still deals only one
                // dot.
                _nextDotTime += _dotInterval;
                applyHpCp();
            }
            if (_duration > 0f && Time.time >= startTime + _duration)
            {
                stop(false);
            }
        }

        /// <summary>
        /// The controller passes true when it removes the buff itself; otherwise the buff reports
        /// back through buffStopped.
        /// </summary>
        public void stop(bool byController)
        {
            if (!isRunning)
            {
                return;
            }
            // Cleared before the stats and the callback, so a repeated stop returns early.
            isRunning = false;
            unapplyStats();
            if (!byController && _callback != null)
            {
                _callback.buffStopped(this);
            }
        }

        public void overlapPassiveBuff(BuffTemplate template, int level, BaseEntity from)
        {
            // The old stats are removed first and rebuilt with the higher count. With an overlap
            // of 2 the applied stats are twice the single value, replacing the old ones rather
            // than adding to them.
            unapplyStats();
            ++_overlapCount;
            skillLevel = Mathf.Max(skillLevel, level);
            caster = from;
            applyEffects();
        }

        /// <summary>
        /// Rolls the act rate, then casts the buffs listed in this buff's effects on the target.
        /// </summary>
        public void act(BuffActType.Value actType, BaseEntity target, EffectResult effectResult, BuffTemplate actBuffTemplate)
        {
            // When the act comes from a buff and the template lists act group codes, only buffs of
            // those groups can trigger it; a null list lets any buff through.
            if (actType == BuffActType.Value.Buff && actBuffTemplate != null && buffTemplate.actBuffGroupCodes != null
                && !buffTemplate.actBuffGroupCodes.Contains(actBuffTemplate.buffGroupCode))
            {
                return;
            }
            if (!RandomUtil.isHit(buffTemplate.getActRate(skillLevel)))
            {
                return;
            }
            forceAct(target, effectResult);
        }

        public void forceAct(BaseEntity target, EffectResult effectResult)
        {
            // The follow-up buffs go to the owner when the act target is Owner or no target is
            // given; otherwise they go to the target.
            BaseEntity castee = buffTemplate.buffActTarget == BuffActTarget.Value.Owner || target == null ? owner : target;
            if (owner.cachedSkill == null || castee.cachedSkill == null)
            {
                return;
            }
            for (int i = 0, count = buffTemplate.buffs.Count; i < count; ++i)
            {
                // The buffs are always cast through the owner's buff controller, with neutral
                // element and this buff's skill level, whichever entity receives them.
                owner.cachedSkill.buffController.applyBuffTo(owner, castee, buffTemplate.buffs[i], ElementType.neutral, skillLevel);
            }
        }

        void applyEffects()
        {
            BaseCharacter character = owner as BaseCharacter;
            // Owners that are not characters get no stats and no hp/cp.
            if (character == null)
            {
                return;
            }
            _effectStats = new EffectStats();
            _effectStats.init(character.avatarStats, true);
            for (int i = 0, count = buffTemplate.effectScriptCodes.Count; i < count; ++i)
            {
                EffectScriptTemplate template = EffectScriptTable.instance.getTemplate(buffTemplate.effectScriptCodes[i]);
                // Server-only scripts add nothing on this side.
                if (template == null || template.isServerOnly)
                {
                    continue;
                }
                // Example: a script value of 10 at this level, an overlap count of 2 and a scroll
                // scale of 1.5 add 30.
                float value = EffectScriptManager.getEffectValue(template, skillLevel) * _overlapCount;
                if (_scrollSkillEffect != null)
                {
                    value *= _scrollSkillEffect.getEffectScale(template.effectType);
                }
                _effectStats.addEffect(template.effectType, value);
            }
            if (_effectStats.shouldApplyStats)
            {
                character.avatarStats.applyStatsByBuff(_effectStats);
            }
            // Dot buffs take hp/cp only from tick; other buffs take it here, at start and again at
            // each overlap.
            if (buffTemplate.effectApplyType != EffectApplyType.Value.Dot)
            {
                applyHpCp();
            }
        }

        void applyHpCp()
        {
            BaseCharacter character = owner as BaseCharacter;
            if (character != null && _effectStats != null && (_effectStats.hpDelta != 0 || _effectStats.cpDelta != 0))
            {
                // The caster is passed as the source of the change.
                character.changeHpCp(caster, _effectStats.hpDelta, _effectStats.cpDelta);
            }
        }

        void unapplyStats()
        {
            BaseCharacter character = owner as BaseCharacter;
            if (character != null && _effectStats != null)
            {
                character.avatarStats.unapplyStatsByBuff(_effectStats);
            }
        }
    }
}
