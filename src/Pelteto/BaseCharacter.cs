/*
 * Adds life and death to an entity. Awake caches the sibling components, most of which may be
 * absent and are null-checked where used, and creates one state object per CharacterState code;
 * transitState switches among them and asks the network part to sync when it should. All hp
 * changes go through changeHpCp, which records damage and healing in DamageMeterManager and calls
 * diedByAttack at 0 hp. revived and the drag coroutine move the state back to idle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// An entity that lives and fights: stats with hp and cp, a state, and its movement, animation,
    /// effects and network parts on the same object. It takes damage, dies at hp 0 and revives.
    /// </summary>
    public class BaseCharacter : BaseEntity
    {
        AvatarStats _avatarStats = new AvatarStats();
        Dictionary<CharacterState.Code, CharacterState> _states = new Dictionary<CharacterState.Code, CharacterState>();
        /// <summary>
        /// getExtraBuffs returns this list itself, so callers fill and clear it directly.
        /// </summary>
        List<BuffTemplate> _extraBuffs = new List<BuffTemplate>();
        /// <summary>
        /// The running drag, or null; it is kept so that a new drag can stop the old one first.
        /// </summary>
        Coroutine _dragCoroutine;

        public AvatarStats avatarStats { get { return _avatarStats; } }
        public CharacterState currentState { get; private set; }

        public CharacterMovement cachedCharacterMovement { get; private set; }
        public CharacterAnimation cachedCharacterAnimation { get; private set; }
        public CharacterFx cachedCharacterFx { get { return cachedFx; } }
        public CharacterNetwork cachedCharacterNetwork { get; private set; }
        public CharacterSkill cachedCharacterSkill { get { return cachedSkill; } }
        public CharacterController cachedCharacterController { get; private set; }
        public CharacterEquipment cachedCharacterEquipment { get; private set; }
        public HeadMessage headMessage { get; private set; }

        protected override void Awake()
        {
            // This runs first, so cachedSkill and cachedFx, which two of the properties above
            // wrap, are already set.
            base.Awake();
            cachedCharacterMovement = GetComponent<CharacterMovement>();
            cachedCharacterAnimation = GetComponent<CharacterAnimation>();
            cachedCharacterNetwork = GetComponent<CharacterNetwork>();
            cachedCharacterController = GetComponent<CharacterController>();
            cachedCharacterEquipment = GetComponent<CharacterEquipment>();
            headMessage = GetComponentInChildren<HeadMessage>();
            initializeCharacterStates();
        }

        protected void setAvatarStats(AvatarStats stats)
        {
            _avatarStats = stats;
        }

        public void initializeCharacterStates()
        {
            _states.Clear();
            // Making an object for every enum value means the lookup in transitState cannot miss;
            // calling this again throws away the old states and returns to idle without a sync.
            foreach (CharacterState.Code code in Enum.GetValues(typeof(CharacterState.Code)))
            {
                _states.Add(code, new CharacterState(code));
            }
            currentState = _states[CharacterState.Code.idle];
        }

        public virtual void transitState(CharacterState.Code code)
        {
            // Asking for the state the character is already in does nothing and sends no sync.
            if (currentState != null && currentState.getCode() == code)
            {
                return;
            }
            currentState = _states[code];
            if (cachedCharacterNetwork != null && shouldSynchronize())
            {
                cachedCharacterNetwork.reqSyncCharacterState();
            }
        }

        public override void spawned()
        {
            base.spawned();
            // Every spawn starts idle, so a reused character that had died counts as alive again;
            // hp is not touched here.
            transitState(CharacterState.Code.idle);
        }

        public override bool isDead()
        {
            return currentState != null && currentState.isDead();
        }

        /// <summary>
        /// Invincible while an active buff with an Invincible effect runs.
        /// </summary>
        public override bool isInvincible()
        {
            if (cachedSkill == null)
            {
                return false;
            }
            // Checks each active buff in turn and stops at the first one with an Invincible
            // effect; without a skill component the character is never invincible.
            var buffs = cachedSkill.buffController.activeBuffs;
            while (buffs.MoveNext())
            {
                if (buffs.Current.Value.hasEffect(EffectType.Value.Invincible))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Only a living character that is not being dragged may be turned.
        /// </summary>
        public bool canRotate()
        {
            return !isDead() && (currentState == null || currentState.getCode() != CharacterState.Code.dragged);
        }

        public override bool shouldControl()
        {
            if (isSummonee)
            {
                return base.shouldControl();
            }
            // Summonees follow their summoner through the base rule; any other character is run on
            // this client when it has no network part, is not connected, or holds authority.
            return cachedCharacterNetwork == null || !cachedCharacterNetwork.isConnected || cachedCharacterNetwork.hasAuthority;
        }

        public override bool shouldSynchronize()
        {
            return cachedCharacterNetwork != null && cachedCharacterNetwork.shouldSynchronize();
        }

        public bool shouldSynchronizeStateAndTransform()
        {
            // GUI copies and summonees never sync their state and transform.
            return !isForGui && !isSummonee;
        }

        public List<BuffTemplate> getExtraBuffs()
        {
            return _extraBuffs;
        }

        /// <summary>
        /// Share of hp left, kept when stats are rebuilt; 0 for a dead character.
        /// </summary>
        public float getFinalMaxHpRate()
        {
            return isDead() ? 0f : _avatarStats.hpRate;
        }

        /// <summary>
        /// Changes hp and cp; a loss counts as damage from source and a gain as healing. The
        /// character dies when hp reaches 0.
        /// </summary>
        public void changeHpCp(BaseEntity source, int hpDelta, int cpDelta)
        {
            if (isDead())
            {
                return;
            }
            // Invincibility cancels only losses; healing and the cp change still go through.
            if (hpDelta < 0 && isInvincible())
            {
                hpDelta = 0;
            }
            int hpBefore = (int)_avatarStats.currentHp;
            _avatarStats.addHpCp(hpDelta, cpDelta);
            // The change is measured after clamping, so overkill counts only the hp really lost:
            // 30 hp hit for 50 records 30 damage.
            int hpChange = (int)_avatarStats.currentHp - hpBefore;
            if (hpChange < 0)
            {
                Singleton<DamageMeterManager>.instance.addDamage(source, this, -hpChange);
                if (cachedSkill != null)
                {
                    // Attacked buffs fire only on a real hp loss, not on a hit that invincibility
                    // cancelled.
                    cachedSkill.buffController.act(BuffActType.Value.Attacked, source);
                }
            }
            else if (hpChange > 0)
            {
                Singleton<DamageMeterManager>.instance.addHeal(source, this, hpChange);
            }
            // The state is still alive at this point, so the dead check in diedByAttack passes.
            if (_avatarStats.currentHp <= 0f)
            {
                diedByAttack(source);
            }
        }

        /// <summary>
        /// Takes damage reduced by defense (at least 1).
        /// </summary>
        public int takeDamage(BaseEntity attacker, int attackPoint)
        {
            // Attack 100 against defense 30 deals 70; against defense 150 it still deals 1. The
            // value returned is this amount even when invincibility or low hp means less hp was
            // lost.
            int damage = Mathf.Max(1, attackPoint - (int)_avatarStats.defense);
            changeHpCp(attacker, -damage, 0);
            return damage;
        }

        public virtual void diedByAttack(BaseEntity attacker)
        {
            if (isDead())
            {
                return;
            }
            // Hp goes to 0 even when this is called directly rather than from changeHpCp; cp is
            // kept.
            _avatarStats.setCurrentHpCp(0, (int)_avatarStats.currentCp);
            if (cachedSkill != null)
            {
                cachedSkill.buffController.act(BuffActType.Value.Die, attacker);
                // Die buffs act before the reset clears every buff.
                cachedSkill.buffController.reset();
            }
            if (cachedCharacterMovement != null)
            {
                cachedCharacterMovement.stop();
            }
            // The dead state is set after buffs and movement have stopped; with sync on, the state
            // sync goes out before the death sync below.
            transitState(CharacterState.Code.dead);
            if (cachedCharacterAnimation != null)
            {
                cachedCharacterAnimation.die();
            }
            if (cachedCharacterNetwork != null && shouldSynchronize())
            {
                cachedCharacterNetwork.reqSyncCharacterDeath(attacker);
            }
        }

        /// <summary>
        /// Comes back with hpRate of the maximum hp (at least 1).
        /// </summary>
        public virtual void revived(float hpRate)
        {
            if (!isDead())
            {
                return;
            }
            // With maxHp 1000 and a rate of 0.3 the character comes back with Stats.toInteger(300)
            // hp; a rate of 0 still gives 1. Cp is kept.
            _avatarStats.setCurrentHpCp(Mathf.Max(1, Stats.toInteger(_avatarStats.maxHp * hpRate)), (int)_avatarStats.currentCp);
            transitState(CharacterState.Code.idle);
            if (cachedCharacterAnimation != null)
            {
                cachedCharacterAnimation.revive();
            }
        }

        /// <summary>
        /// Pulled toward the puller at speed until space from it; false when nothing happens.
        /// </summary>
        public bool beDragged(BaseEntity puller, float speed, float space)
        {
            // A dead target, a missing puller or a speed of 0 or less refuses the drag.
            if (isDead() || puller == null || speed <= 0f)
            {
                return false;
            }
            if (_dragCoroutine != null)
            {
                // A new drag replaces the running one, and the character stays dragged through the
                // switch.
                StopCoroutine(_dragCoroutine);
            }
            _dragCoroutine = StartCoroutine(drag(puller, speed, space));
            return true;
        }

        IEnumerator drag(BaseEntity puller, float speed, float space)
        {
            transitState(CharacterState.Code.dragged);
            // A destroyed puller compares equal to null, which also ends the drag.
            while (puller != null && !isDead())
            {
                Vector3 toPuller = puller.cachedTransform.position - cachedTransform.position;
                // Movement stays on the ground plane, so height differences are ignored for both
                // distance and direction.
                toPuller.y = 0f;
                float distance = toPuller.magnitude;
                if (distance <= space)
                {
                    break;
                }
                // The step never passes the stop distance: with speed 10, a 0.02 s frame and space
                // 1, a target 3 away moves 0.2, and one 1.1 away moves only 0.1 and stops at 1.
                float step = Mathf.Min(speed * Time.deltaTime, distance - space);
                setPosition(cachedTransform.position + toPuller / distance * step);
                yield return null;
            }
            _dragCoroutine = null;
            // A character that died while being dragged stays dead instead of going idle.
            if (!isDead())
            {
                transitState(CharacterState.Code.idle);
            }
        }
    }
}
