/*
 * Drives a character's Unity Animator from gameplay code, and reports back which animation state
 * the character is in. Gameplay calls the action methods (evade, knockBack, die, grab and so on),
 * which set animator triggers, bools and integers. Most of these first stop any running stiffen
 * effect. Each tick pushes the movement speed into the animator, then takes a snapshot of the base
 * layer state and uses it to turn the skill-event callback on or off. The isX queries read that
 * snapshot, so between ticks they reflect the last tick's state. Root motion reported by the
 * MecanimEventCallback child is forwarded to CharacterMovement.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Pelteto
{
    public class CharacterAnimation : MonoBehaviour, ITickable
    {
        /// <summary>
        /// Resource name passed to ResourceManager by setAnimator. Left empty, setAnimator keeps
        /// the current controller.
        /// </summary>
        [SerializeField]
        string animatorName;
        /// <summary>
        /// Resource name used the same way by setLobbyAnimator.
        /// </summary>
        [SerializeField]
        string lobbyAnimatorName;

        protected BaseCharacter _character;
        protected CharacterMovement _movement;
        protected Animator _animator;
        private MecanimEventCallback _mecanimEventCallback;
        /// <summary>
        /// Snapshot of layer 0, refreshed in tick and by isIdling(true). Every tag and name query
        /// compares against it, not against the live animator.
        /// </summary>
        private AnimatorStateInfo _baseLayerStateInfo;
        /// <summary>
        /// Non-null only while doStiffen runs. stiffen checks it to avoid starting a second run,
        /// and cancelStiffen clears it.
        /// </summary>
        private Coroutine _stiffenCoroutine;
        /// <summary>
        /// Decided once per enable. When false, tick does nothing, so the snapshot and the Speed
        /// parameters stay as they were.
        /// </summary>
        private bool _shouldUpdateMecanim;

        #region AnimatorParameterHash

        /// <summary>
        /// Values are cast to int and used as animator layer indices, so baseLayer must stay 0 and
        /// upperBodyLayer 1.
        /// </summary>
        private enum AniLayers
        {
            baseLayer,
            upperBodyLayer,
        }

        // from state tag (in base layer)
        static private readonly int tSpawn = Animator.StringToHash("Spawn");
        /// <summary>
        /// Tag hashes, matched against AnimatorStateInfo.tagHash and not against state names.
        /// </summary>
        static private readonly int tIdle = Animator.StringToHash("Idle");
        static private readonly int tCombo1 = Animator.StringToHash("Combo1");
        static private readonly int tCombo2 = Animator.StringToHash("Combo2");
        static private readonly int tCombo3 = Animator.StringToHash("Combo3");
        static private readonly int tCombo4 = Animator.StringToHash("Combo4");
        static private readonly int tCombo5 = Animator.StringToHash("Combo5");
        static private readonly int tGrabStart = Animator.StringToHash("GrabStart");
        static private readonly int tGrabLoop = Animator.StringToHash("GrabLoop");
        static private readonly int tGrabThrow = Animator.StringToHash("GrabThrow");
        static private readonly int tHurt = Animator.StringToHash("Hurt");
        static private readonly int tEvade = Animator.StringToHash("Evade");
        static private readonly int tKnockingBack = Animator.StringToHash("KnockingBack");
        static private readonly int tKnockingDown = Animator.StringToHash("KnockingDown");
        static private readonly int tRecoil = Animator.StringToHash("Recoil");
        static private readonly int tCounterattack = Animator.StringToHash("Counterattack");
        static private readonly int tSkill = Animator.StringToHash("Skill");
        static private readonly int tWin = Animator.StringToHash("Win");
        static private readonly int tSit = Animator.StringToHash("Sit");

        // from short name hash
        static private readonly int nRun = Animator.StringToHash("Run");

        // from parameters
        static private readonly int vSpeed = Animator.StringToHash("Speed");
        static private readonly int vSpeedRate = Animator.StringToHash("SpeedRate");
        static private readonly int vSpeedByCurve = Animator.StringToHash("SpeedByCurve");
        static private readonly int vSpawn = Animator.StringToHash("Spawn");
        /// <summary>
        /// Reuses the tag hash because the parameter and the tag share the string "Evade"; vWin and
        /// vSit do the same.
        /// </summary>
        static private readonly int vEvade = tEvade;
        static private readonly int vBack = Animator.StringToHash("Back");
        static private readonly int vHurt = Animator.StringToHash("Hurt");
        static private readonly int vDie = Animator.StringToHash("Die");
        static private readonly int vCoprse = Animator.StringToHash("Corpse");
        static private readonly int vRevive = Animator.StringToHash("Revive");
        static private readonly int vKnockBack = Animator.StringToHash("KnockBack");
        static private readonly int vKnockDown = Animator.StringToHash("KnockDown");
        static private readonly int vStun = Animator.StringToHash("Stun");
        static private readonly int vRecoil = Animator.StringToHash("Recoil");
        static private readonly int vDash = Animator.StringToHash("Dash");
        static private readonly int vWin = tWin;
        static private readonly int vInterrupt = Animator.StringToHash("Interrupt");
        static private readonly int vLobby = Animator.StringToHash("Lobby");
        static private readonly int vCloseUp = Animator.StringToHash("CloseUp");
        static private readonly int vCloseUpAttack = Animator.StringToHash("CloseupAttack");
        static private readonly int vSit = tSit;
        static private readonly int vEmote = Animator.StringToHash("Emote");
        static private readonly int vFishingIdle = Animator.StringToHash("FishingIdle");
        static private readonly int vFishUp = Animator.StringToHash("FishUp");
        static private readonly int vFishEnd = Animator.StringToHash("FishEnd");
        static private readonly int vRestore = Animator.StringToHash("Restore");
        static private readonly int vStandUp = Animator.StringToHash("StandUp");
        static private readonly int vVariation = Animator.StringToHash("Variation");
        static private readonly int vComboStep = Animator.StringToHash("ComboStep");
        static private readonly int vCounterattack = Animator.StringToHash("Counterattack");
        static private readonly int vSkillNumber = Animator.StringToHash("SkillNumber");
        static private readonly int vGrab = Animator.StringToHash("Grab");
        static private readonly int vTaken = Animator.StringToHash("Taken");
        static private readonly int vThrow = Animator.StringToHash("Throw");

        /// <summary>
        /// Position matters: getComboTag maps index 0 to Combo1 through index 4 to Combo5.
        /// </summary>
        static private readonly int[] comboTags = { tCombo1, tCombo2, tCombo3, tCombo4, tCombo5 };
        /// <summary>
        /// Used by isInComboState for a lookup over all five combo tags at once.
        /// </summary>
        static private HashSet<int> comboTagSet = new HashSet<int>(comboTags);

        #endregion

        #region property

        public Vector3 animatorDeltaPosition
        {
            get { return _animator.deltaPosition; }
        }

        public Vector3 animatorPosition
        {
            get { return _animator.rootPosition; }
        }

        public Quaternion animatorRotation
        {
            get { return _animator.rootRotation; }
        }

        public float speedByCurve
        {
            // Reads the SpeedByCurve float parameter; this code never writes it.
            get { return _animator.GetFloat(vSpeedByCurve); }
        }

        public Animator animator
        {
            get { return _animator; }
        }

        #endregion

        #region MonoBehaviour main routine

        protected virtual void Awake()
        {
            _character = GetComponent<BaseCharacter>();
            _movement = GetComponent<CharacterMovement>();
            _animator = GetComponentInChildren<Animator>();
            _mecanimEventCallback = GetComponentInChildren<MecanimEventCallback>();
            // Root-motion events from the child callback reach onAnimatorMoved through this
            // subscription.
            _mecanimEventCallback.eventAnimationMoved += onAnimatorMoved;
        }

        protected virtual void Start()
        {
        }

        void OnEnable()
        {
            // Clears the snapshot from before the disable, so queries do not report an old state
            // until the next tick refreshes it.
            _baseLayerStateInfo = new AnimatorStateInfo();
            // If a stiffen run is still recorded, this stops it and restores animator speed to 1.
            cancelStiffen();
            resetSkillState();
            // Animator parameters are driven each tick only while a PlayManager or a SquareManager
            // instance exists.
            _shouldUpdateMecanim = MonoSingleton<PlayManager>.hasInstance() || MonoSingleton<SquareManager>.hasInstance();
        }

        /// <summary>
        /// The delta and rotation arguments are ignored; moveByAnimator is called only while the
        /// character reports shouldControl.
        /// </summary>
        public void onAnimatorMoved(Vector3 deltaPosition, Quaternion rotation)
        {
            if (_character == null)
            {
                return;
            }

            if (_character.shouldControl())
            {
                _movement.moveByAnimator();
            }
        }

        #endregion

        public virtual void restoreParameters()
        {
        }

        #region implement ITickable

        /// <summary>
        /// Order matters: the speed parameters are set first, then the snapshot is refreshed, then
        /// updateMecanimState reads that fresh snapshot.
        /// </summary>
        public virtual void tick()
        {
            if (_shouldUpdateMecanim)
            {
                var rate = _movement.speedRate;
                var speed = _movement.moveSpeed;
                // While the character's state is running, a move speed of 0 or less is sent as 1.
                // For example, running with moveSpeed 0 gives Speed = 1 and SpeedRate unchanged.
                if (_character.currentState.isRunning() && speed <= 0) {
                    speed = 1;
                }
                setMoveSpeed(speed, rate);

                _baseLayerStateInfo = getCurrentBaseLayerState();
                updateMecanimState();
            }
        }

        #endregion

        #region handling animator

        public void setAnimator()
        {
            if (!string.IsNullOrEmpty(animatorName))
            {
                _animator.runtimeAnimatorController = MonoSingleton<ResourceManager>.instance.loadAnimatorController(animatorName);
                // A newly loaded controller gets weight 1 on every layer.
                resetLayerWeight();
            }
        }

        public void setLobbyAnimator()
        {
            if (!string.IsNullOrEmpty(lobbyAnimatorName))
            {
                _animator.runtimeAnimatorController = MonoSingleton<ResourceManager>.instance.loadAnimatorController(lobbyAnimatorName);
                resetLayerWeight();
            }
        }

        public void setSpeed(float speed)
        {
            _animator.speed = speed;
        }

        public void setMoveSpeed(float speed, float speedRate)
        {
            _animator.SetFloat(vSpeed, speed);
            _animator.SetFloat(vSpeedRate, speedRate);
        }

        #endregion

        #region animator fire trigger event

        public void spawn()
        {
            _animator.SetTrigger(vSpawn);
        }

        /// <summary>
        /// step is written to the shared Variation parameter, which hurt and emote also set.
        /// </summary>
        public void evade(bool isBackStep = false, int step = 1)
        {
            cancelStiffen();

            _animator.SetTrigger(vEvade);
            _animator.SetBool(vBack, isBackStep);
            _animator.SetInteger(vVariation, step);
        }

        public void knockBack(bool on)
        {
            cancelStiffen();

            // Clears a pending Restore trigger so an earlier knockBack(false) or pause cannot
            // cancel the new knock-back. Passing false fires Restore instead.
            if (on)
            {
                _animator.ResetTrigger(vRestore);
                _animator.SetTrigger(vKnockBack);
            }
            else
            {
                _animator.SetTrigger(vRestore);
            }
        }

        public void knockDown(bool on)
        {
            cancelStiffen();

            // Same Restore handling as knockBack, with the KnockDown trigger.
            if (on)
            {
                _animator.ResetTrigger(vRestore);
                _animator.SetTrigger(vKnockDown);
            }
            else
            {
                _animator.SetTrigger(vRestore);
            }
        }

        public void standUp()
        {
            cancelStiffen();

            _animator.SetTrigger(vStandUp);
        }

        public void hurt()
        {
            // Skipped while already hurting. Random.Range(0, 2) on ints returns 0 or 1, which
            // selects the Variation.
            if (!isHurting())
            {
                var step = UnityEngine.Random.Range(0, 2);
                _animator.SetTrigger(vHurt);
                _animator.SetInteger(vVariation, step);
            }
        }

        public void stun(bool on)
        {
            cancelStiffen();

            _animator.SetBool(vStun, on);
        }

        /// <summary>
        /// Pausing fires Restore through knockBack(false) and knockDown(false), clears Stun and
        /// Dash, and freezes the animator at speed 0. Unpausing only sets speed back to 1 and
        /// leaves those parameters cleared.
        /// </summary>
        public void pause(bool on)
        {
            cancelStiffen();

            if (on)
            {
                knockBack(false);
                knockDown(false);
                stun(false);
                dash(false);
                setSpeed(0f);
            }
            else
            {
                setSpeed(1f);
            }
        }

        /// <summary>
        /// Stone has no animation of its own and reuses pause.
        /// </summary>
        public void stone(bool on)
        {
            pause(on);
        }

        public void recoil()
        {
            _animator.SetTrigger(vRecoil);
        }

        public void dash(bool on)
        {
            cancelStiffen();

            _animator.SetBool(vDash, on);
        }

        /// <summary>
        /// Clears every pending trigger that could move the character out of death, so only Die is
        /// left to fire.
        /// </summary>
        public void die()
        {
            cancelStiffen();

            _animator.ResetTrigger(vRevive);
            _animator.ResetTrigger(vInterrupt);
            _animator.ResetTrigger(vRestore);
            _animator.ResetTrigger(vKnockBack);
            _animator.ResetTrigger(vKnockDown);
            _animator.ResetTrigger(vStandUp);
            
            _animator.SetTrigger(vDie);
        }

        public void revive()
        {
            _animator.SetTrigger(vRevive);
        }


        public void interrupt(bool force = false)
        {
            cancelStiffen();
            // When the snapshot says idle, the Interrupt trigger is skipped unless force is true.
            if (!isIdling() || force)
            {
                _animator.SetTrigger(vInterrupt);
            }
        }

        public void corpse()
        {
            _animator.SetBool(vCoprse, true);
        }

        /// <summary>
        /// The callback runs from doWaitWinAnimation after the Win state ends or the wait times
        /// out.
        /// </summary>
        public void win(Action callback)
        {
            _animator.SetTrigger(vWin);
            StartCoroutine(doWaitWinAnimation(callback));
        }

        /// <summary>
        /// Losing reuses the Stun bool and has no parameter of its own.
        /// </summary>
        public void lose()
        {
            _animator.SetBool(vStun, true);
        }

        public void lobby()
        {
            _animator.SetBool(vLobby, true);
        }

        public void closeUp()
        {
            _animator.SetTrigger(vCloseUp);
        }

        public void closeUpAttack(int combosteb)
        {
            _animator.SetTrigger(vCloseUpAttack);
            _animator.SetInteger(vComboStep, combosteb);
        }

        public void fishingIdle()
        {
            _animator.SetTrigger(vFishingIdle);
        }

        /// <summary>
        /// The trigger only takes effect on the next animator update, so the length returned is
        /// that of the layer-0 state current at the call, not the FishUp state.
        /// </summary>
        public float fishUp()
        {
            _animator.SetTrigger(vFishUp);

            return _animator.GetCurrentAnimatorStateInfo(0).length;
        }

        public void fishEnd()
        {
            _animator.SetTrigger(vFishEnd);
        }

        public void sit()
        {
            _animator.SetTrigger(vSit);
        }

        /// <summary>
        /// Refreshes the snapshot first, so the idle check uses the live state rather than the last
        /// tick's.
        /// </summary>
        public void emote(int variation = 1)
        {
            // idle 상태에서만 한다
            if (!isIdling(true))
                return;

            _animator.SetTrigger(vEmote);
            _animator.SetInteger(vVariation, variation);
        }

        /// <summary>
        /// Turns the skill event off. updateMecanimState turns it back on at a later tick, once
        /// layer 0 settles in a combo state while the character is attacking.
        /// </summary>
        public void comboAttack(int comboStep)
        {
            cancelStiffen();

            _animator.SetInteger(vComboStep, comboStep);
            _mecanimEventCallback.enableSkillEvent(false);
        }

        /// <summary>
        /// Turns the skill event off the same way; it comes back on once the Skill-tagged state is
        /// reached during a cast.
        /// </summary>
        public void setSkillNumber(int skillNumber)
        {
            cancelStiffen();

            _animator.SetInteger(vSkillNumber, skillNumber);
            _mecanimEventCallback.enableSkillEvent(false);
        }

        public void counterattack()
        {
            cancelStiffen();

            _animator.SetTrigger(vCounterattack);
        }

        // grab
        public void grab()
        {
            cancelStiffen();

            // Clears Throw before the grab starts, so a Throw left set by an earlier startThrow
            // does not carry over.
            _animator.SetBool(vThrow, false);
            _animator.SetTrigger(vGrab);
        }

        /// <summary>
        /// speed scales the whole animator until stopThrow resets it to 1.
        /// </summary>
        public void startThrow(float speed)
        {
            setSpeed(speed);
            _animator.SetBool(vThrow, true);
        }

        public void stopThrow()
        {
            setSpeed(1f);
            _animator.SetBool(vThrow, false);
        }

        public void beTaken(bool on)
        {
            cancelStiffen();

            _animator.SetBool(vTaken, on);
        }

        /// <summary>
        /// Ignored when the component is inactive or delay is 0 or less. While a run is in progress
        /// a new call is dropped, not restarted or extended.
        /// </summary>
        public void stiffen(float delay, float speed)
        {
            if (!isActiveAndEnabled)
            {
                return;
            }

            if (delay <= 0)
            {
                return;
            }

            if (_stiffenCoroutine == null)
            {
                _stiffenCoroutine = StartCoroutine(doStiffen(delay, speed));
            }
        }

        #endregion

        #region animator state

        /// <summary>
        /// Skips when there is no animator or no controller assigned, which can happen on the
        /// OnEnable call before setAnimator has run.
        /// </summary>
        public void resetSkillState()
        {
            if (_animator != null)
            {
                if (_animator.runtimeAnimatorController != null)
                {
                    _animator.SetInteger(vComboStep, 0);
                    _animator.SetInteger(vSkillNumber, 0);
                }
            }
        }

        public void resetLayerWeight()
        {
            if (_animator.runtimeAnimatorController != null)
            {
                for (int i = 0; i < _animator.layerCount; ++i)
                {
                    _animator.SetLayerWeight(i, 1.0f);
                }
            }
        }

        #endregion

        #region auto generated converted from TCSCharacterAnimation

        /// <summary>
        /// Pass true when the caller cannot rely on the last tick's snapshot.
        /// </summary>
        public bool isIdling(bool shouldRefresh = false)
        {
            if (shouldRefresh) {
                _baseLayerStateInfo = getCurrentBaseLayerState();
            }
            return _baseLayerStateInfo.tagHash == tIdle;
        }

        public bool isRunning()
        {
            return _baseLayerStateInfo.shortNameHash == nRun;
        }

        public bool isEvading()
        {
            return _baseLayerStateInfo.tagHash == tEvade;
        }

        public bool isSpawning()
        {
            return _baseLayerStateInfo.tagHash == tSpawn;
        }

        public bool isKnockingBack()
        {
            return _baseLayerStateInfo.tagHash == tKnockingBack;
        }

        public bool isKnockingDown()
        {
            return _baseLayerStateInfo.tagHash == tKnockingDown;
        }

        /// <summary>
        /// An index outside 0..4 gives tag 0 from getComboTag, which is compared like any other
        /// hash.
        /// </summary>
        public bool isComboAttacking(int comboIndex)
        {
            return _baseLayerStateInfo.tagHash == getComboTag(comboIndex);
        }

        public bool isComboAttacking()
        {
            return isInComboState();
        }

        /// <summary>
        /// Also true while the Counterattack parameter is still set, before the animator has
        /// entered the tagged state.
        /// </summary>
        public bool isCounterattacking()
        {
            return _baseLayerStateInfo.tagHash == tCounterattack || _animator.GetBool(vCounterattack);
        }

        public bool isCastingActiveSkill()
        {
            return isInSkillState();
        }

        public bool isGrabStarting()
        {
            return _baseLayerStateInfo.tagHash == tGrabStart;
        }

        public bool isGrabLooping()
        {
            return _baseLayerStateInfo.tagHash == tGrabLoop;
        }

        public bool isGrabThrowing()
        {
            return _baseLayerStateInfo.tagHash == tGrabThrow;
        }

        public bool isHurting()
        {
            // Checks the live upper-body layer and the Hurt parameter as well as the base
            // snapshot, so a hurt playing on either layer counts.
            return _animator.GetBool(vHurt) || _baseLayerStateInfo.tagHash == tHurt || getUpperBodyLayerState().tagHash == tHurt;
        }

        public bool isRecoiling()
        {
            return _baseLayerStateInfo.tagHash == tRecoil || _animator.GetBool(vRecoil);
        }

        public bool isWinPausing()
        {
            return _baseLayerStateInfo.tagHash == tWin;
        }

        public bool isSitting()
        {
            return _baseLayerStateInfo.tagHash == tSit;
        }

        public void getCurrentAnimationInfo(ref float length, ref float normalizedTime)
        {
            length = _baseLayerStateInfo.length;
            normalizedTime = _baseLayerStateInfo.normalizedTime;
        }

        /// <summary>
        /// Drops whole loops: 2.3 becomes 0.3 and 2.0 becomes 0. A value of exactly 1 is not above
        /// 1, so it is returned unchanged.
        /// </summary>
        public float getCurrentAnimationNormalizedTime()
        {
            var normalizedTime = _baseLayerStateInfo.normalizedTime;
            if (normalizedTime > 1) {
                normalizedTime = normalizedTime - Mathf.Floor(normalizedTime);
            }
            return normalizedTime;
        }

        public float getSpeed()
        {
            return _animator.speed;
        }

        /// <summary>
        /// Nothing is enabled while layer 0 is in a transition. Once the Skill state is reached
        /// during a cast, SkillNumber is cleared to 0. In a combo state, ComboStep is cleared when
        /// the character's skill asks for it.
        /// </summary>
        private void updateMecanimState()
        {
            bool enableSkillEvent = false;
            if (!_animator.IsInTransition(0)) {
                if (isInSkillState()) {
                    if (_character.currentState.isCastingSkill()) {
                        enableSkillEvent = true;
                        _animator.SetInteger(vSkillNumber, 0);
                    }
                } else if (isInComboState() && _character.currentState.isAttacking()) {
                    enableSkillEvent = true;
                    if (_character.cachedCharacterSkill.shouldResetComboState())
                    {
                        _animator.SetInteger(vComboStep, 0);
                    }
                }
            }
            _mecanimEventCallback.enableSkillEvent(enableSkillEvent);
        }

        /// <summary>
        /// Used by most action methods so a new action is never left frozen or slowed by an earlier
        /// stiffen.
        /// </summary>
        private void cancelStiffen()
        {
            if (_stiffenCoroutine != null)
            {
                StopCoroutine(_stiffenCoroutine);
                _stiffenCoroutine = null;
                setSpeed(1);
            }
        }

        private AnimatorStateInfo getCurrentBaseLayerState()
        {
            return _animator.GetCurrentAnimatorStateInfo((int)AniLayers.baseLayer);
        }

        private AnimatorStateInfo getNextBaseLayerState()
        {
            return _animator.GetNextAnimatorStateInfo((int)AniLayers.baseLayer);
        }

        private AnimatorStateInfo getUpperBodyLayerState()
        {
            return _animator.GetCurrentAnimatorStateInfo((int)AniLayers.upperBodyLayer);
        }

        private bool isInComboState()
        {
            return comboTagSet.Contains(_baseLayerStateInfo.tagHash);
        }

        private bool isInSkillState()
        {
            return _baseLayerStateInfo.tagHash == tSkill;
        }

        /// <summary>
        /// For example, comboIndex 2 returns the Combo3 tag, and 5 or -1 return 0.
        /// </summary>
        private int getComboTag(int comboIndex)
        {
            if (0 <= comboIndex && comboIndex <= 4)
                return comboTags[comboIndex];
            else
                return 0;
        }

        /// <summary>
        /// Freezes for delay, plays at speed for another delay, then returns to 1. With delay 0.1
        /// and speed 0.5, that is 0.1 s frozen and 0.1 s at half speed. The WaitForSeconds object
        /// is reused for both waits.
        /// </summary>
        IEnumerator doStiffen(float delay, float speed)
        {
            var waiting = new WaitForSeconds(delay);
            setSpeed(0f);
            yield return waiting;
            setSpeed(speed);
            yield return waiting;
            setSpeed(1f);
            _stiffenCoroutine = null;
        }

        /// <summary>
        /// First waits for the Win-tagged state to start, then for it to end. Both loops share one
        /// 5-second budget of Time.deltaTime. The callback runs even after a timeout. isWinPausing
        /// reads the tick-refreshed snapshot, so progress depends on tick running.
        /// </summary>
        IEnumerator doWaitWinAnimation(Action callback)
        {
            float elapseTime = 0f;
            bool isTimeout = false;

            while (!isWinPausing())
            {
                yield return null;
                elapseTime += Time.deltaTime;
                if (elapseTime > 5f)
                {
                    isTimeout = true;
                    break;
                }
            }

            if (!isTimeout)
            {
                while (isWinPausing())
                {
                    yield return null;
                    elapseTime += Time.deltaTime;
                    if (elapseTime > 5f)
                    {
                        isTimeout = true;
                        break;
                    }
                }
            }

            if (callback != null)
            {
                callback();
            }
        }

        /// <summary>
        /// Succeeds only when layer 0 is settled in a combo state. It then sets ComboStep to 0
        /// through comboAttack, which also stops any stiffen and disables the skill event.
        /// </summary>
        public bool resetComboState()
        {
            if (!_animator.IsInTransition((int)AniLayers.baseLayer) && isInComboState())
            {
                comboAttack(0);
                return true;
            }
            else
            {
                return false;
            }
        }

        #endregion
    }
}
