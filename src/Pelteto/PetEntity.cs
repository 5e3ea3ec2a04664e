/*
 * Moves a pet NPC that copies its summoner's stats and level. Once attached to a PetStand, it runs
 * a per-frame coroutine that moves and rotates the pet according to the AI state. In idle it
 * follows the stand with floating or ground movement, in combat projectile pets face their target,
 * and in returnToHome it glides back to the stand and sets isReturned. initialize must run before
 * attachTo, because the movement code reads petMovementTemplate through petData. spawned turns off
 * the collider and NavMesh agent, so the pet's position is only ever set directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Pelteto
{
    public class PetEntity : Npc
    {
        /// <summary>
        /// Set only in initialize; reading petMovementTemplate before that dereferences a null
        /// petData.
        /// </summary>
        public PetData petData { get; private set; }
        public PetMovementTemplate petMovementTemplate { get { return petData.petMovementTemplate; } }

        /// <summary>
        /// The as cast yields null when the cached AI is not a PetAI.
        /// </summary>
        public PetAI petAI { get { return cachedNpcAI as PetAI; } }
        /// <summary>
        /// Set by attachTo; followStand and returnToStand do nothing while it is null.
        /// </summary>
        public PetStand targetPetStand { get; private set; }

        /// <summary>
        /// Offset vertically by spawnHeight in initialize, so the mesh floats above the entity's
        /// own origin.
        /// </summary>
        [SerializeField] private Transform _rootMesh;
        private Player _owner;
        private Coroutine _followStandCoroutine;
        private PetAnimation _petAnimation;
        private PetSkill _petSkill;

        private Transform _targetTransform;
        /// <summary>
        /// _waitTime, _currentWaitTime and _moveToggle drive the ground pet's idle wander;
        /// _waitTime starts at zero, so the first near-stand frame flips the toggle at once.
        /// </summary>
        private float _waitTime;
        private float _currentWaitTime;
        private bool _moveToggle;
        private float _chaseTime;
        private Vector3 _cahseStartPosition;
        /// <summary>
        /// True only after returnToStand has snapped the pet onto its stand.
        /// </summary>
        public bool isReturned { get; private set; }
        public Player owner { get { return _owner; } }

        protected override void Awake()
        {
            base.Awake();
            // Both as casts give null if the components are of other types, and later calls on
            // them would then throw.
            _petAnimation = cachedCharacterAnimation as PetAnimation;
            _petSkill = cachedSkill as PetSkill;
        }

        public override void spawned()
        {
            base.spawned();
            // Passive skills are activated only while a PlayManager instance exists.
            if (MonoSingleton<PlayManager>.hasInstance())
            {
                _petSkill.activatePetPassiveSkills();
            }
            if (headMessage != null)
            {
                headMessage.hide();
            }
            // With collision and navigation off, the follow coroutine is the only thing placing
            // the pet.
            enableCollider(false);
            cachedCharacterMovement.enableNavMeshAgent(false);
        }

        public override void despawned()
        {
            base.despawned();
            // Stops the movement loop so a despawned pet no longer chases its stand.
            stopFollowStand();
        }

        public override bool isDead()
        {
            // A pet never reports itself dead.
            return false;
        }

        public override void summonerRevived()
        {
            base.summonerRevived();
            cachedCharacterSkill.resetCooldownTime(DataCode.Value.Invalid);
            // The HUD cooldown refresh happens only for entities flagged isPet.
            if (isPet)
            {
                MonoSingleton<HudController>.instance.resetCooldownTime(this);
            }
        }

        public void initialize(PetData petData, BaseEntity summoner)
        {
            this.petData = petData;
            this.entityCode = (int)petData.petTemplate.npcCode;
            this.npcTemplate = NpcTable.instance.getTemplate(petData.petTemplate.npcCode);
            this._owner = summoner as Player;
            this.setEntityType(EntityType.Value.Pet);
            // Must come after setEntityType, because it reads the entityType just assigned.
            this.setLayer(entityType, summoner);
            this._equipments = getDefaultEquipments(npcTemplate);
            base.initialize(entityType, summoner);
            // A fresh AvatarStats instance is filled from the summoner's, so the pet does not hold
            // the owner's stats object; the summoner must be a BaseCharacter or the cast yields
            // null.
            AvatarStats statsClone = new AvatarStats();
            statsClone.copyFromAvatarStats((summoner as BaseCharacter).avatarStats);
            this.setAvatarStats(statsClone);
            this.npcLevel = summoner.getLevel();

            //펫의 기준높이에 따른 메쉬 높이 조절.
            _rootMesh.localPosition = new Vector3(0f, petMovementTemplate.spawnHeight, 0f);
        }

        public void attachTo(PetStand petStand)
        {
            targetPetStand = petStand;
            // Stopping any earlier loop first keeps a single follow coroutine running per pet.
            stopFollowStand();
            _followStandCoroutine = StartCoroutine(follow());
        }

        public void stopFollowStand()
        {
            if (_followStandCoroutine != null)
            {
                StopCoroutine(_followStandCoroutine);
                _followStandCoroutine = null;
            }
        }

        public void petSkillFinished()
        {
            // A dead AI state ignores the skill finishing; otherwise the pet is sent home unless
            // it is already returning.
            if (_ai.currentState.isDead() == true)
            {
                return;
            }
            if (_ai.currentState.isReturningToHome() == false)
            {
                _ai.trigger(NpcAiTriggerId.returnTo);
            }
        }

        public float getChaseTime()
        {
            return _chaseTime;
        }

        public void resetChaseTime()
        {
            _chaseTime = 0f;
        }

        public void setChaseStartPosition()
        {
            _cahseStartPosition = cachedTransform.position;
        }

        public sbyte getSlot()
        {
            if (petData == null)
            {
                // -1 marks a pet without data.
                return -1;
            }
            return petData.slot;
        }

        //펫 타입에 따라 달라지는 행동과 관련된 코드.
        private IEnumerator follow()
        {
            while (true)
            {
                // Yielding first means the pet first moves on the frame after attachTo.
                yield return null;
                if (shouldControl())
                {
                    followAct();
                }
            }
        }

        private void followAct()
        {
            // AI states other than these three leave the pet's position and rotation untouched.
            switch (_ai.currentState.getCode())
            {
                case NpcAiState.Code.idle:
                    {
                        followStand();
                        break;
                    }
                case NpcAiState.Code.combat:
                    {
                        if (petMovementTemplate.skillType == PetSkillType.Projectile)
                        {
                            lookAtTarget();
                        }
                        break;
                    }
                case NpcAiState.Code.returnToHome:
                    {
                        returnToStand();
                        break;
                    }
            }
        }

        private void followStand()
        {
            if (targetPetStand == null)
            {
                return;
            }
            // Squared distance; every threshold it meets below is squared as well.
            float distance = Vector3.SqrMagnitude(targetPetStand.cachedTransform.position - cachedTransform.position);

            if (petMovementTemplate.moveType == PetMoveType.Floating)
            {
                moveTypeFloatingObject(distance);
            }
            else if (petMovementTemplate.moveType == PetMoveType.Ground)
            {
                moveTypeGroundObject(distance);
            }
        }

        private void setNavigatablePosition(float distance, Vector3 position)
        {
            // Beyond spawnDistance the raw position is used; within it, the position is snapped to
            // navigable ground. For example, spawnDistance 5 gives 25, so a squared distance of 30
            // takes the raw position.
            if (distance > petMovementTemplate.spawnDistance * petMovementTemplate.spawnDistance)
            {
                setPosition(position);
            }
            else
            {
                setPosition(Position.navigatablePosition(position));
            }
        }

        private void moveTypeFloatingObject(float distance)
        {
            // connectionStrength is the fraction of the remaining gap covered each frame, so 0.1
            // closes 10% of it per frame regardless of frame time.
            setPosition(Vector3.Lerp(cachedTransform.position, targetPetStand.cachedTransform.position, petMovementTemplate.connectionStrength));

            Vector3 direction = (targetPetStand.cachedTransform.position - cachedTransform.position);
            direction.y = 0f;
            direction = direction.normalized;
            float rotationStartDistance = petMovementTemplate.floatingTypeRotationStartDistance * petMovementTemplate.floatingTypeRotationStartDistance;
            // distance is already squared, so it is compared against the squared start distance.
            if (distance > rotationStartDistance)
            {
                // When far from the stand the pet faces it and runs; when close it eases toward
                // the owner's facing and idles.
                setRotation(direction);
                _petAnimation.setPetRunAnimation();
            }
            else
            {
                Quaternion rotation = Quaternion.Lerp(cachedTransform.rotation, _owner.cachedTransform.rotation, petMovementTemplate.rotationStrength);
                setRotation(rotation);
                _petAnimation.setPetIdleAnimation();
            }
        }

        private void moveTypeGroundObject(float distance)
        {
            Vector3 direction = (targetPetStand.cachedTransform.position - cachedTransform.position);
            direction.y = 0f;
            direction = direction.normalized;
            Vector2 flatPlayerTransform = new Vector2(direction.x, direction.z);
            Vector2 pet = new Vector2(cachedTransform.forward.x, cachedTransform.forward.z);
            // A positive dot means the pet's flat forward is within 90 degrees of the direction to
            // the stand.
            float dot = Vector2.Dot(pet, flatPlayerTransform);
            float rotationStartDistance = petMovementTemplate.groundTypePassedbyRotationStartDistance * petMovementTemplate.groundTypePassedbyRotationStartDistance;

            // Twice the squared start distance is about 1.41 times the unsquared one: a start
            // distance of 2 gives 4, then 8, so the pet lerps straight in beyond roughly 2.83
            // units.
            if (distance > rotationStartDistance * 2f)
            {
                setPosition(Vector3.Lerp(cachedTransform.position, targetPetStand.cachedTransform.position, petMovementTemplate.connectionStrength));
                _petAnimation.setPetRunAnimation();
                _moveToggle = true;
            }
            else
            {
                //의미없이 서있지 않게 앞뒤로 움직이도록 설정. true면 run, false면 idle
                _currentWaitTime += Time.deltaTime;
                // Every 0 to 3 random seconds the pet switches between walking forward and
                // standing still.
                if (_currentWaitTime >= _waitTime)
                {
                    _currentWaitTime = 0f;
                    _waitTime = UnityEngine.Random.Range(0f, 3f);
                    _moveToggle = !_moveToggle;
                }

                if (_moveToggle == true)
                {
                    _petAnimation.setPetRunAnimation();
                    // The step grows with squared distance: speed 1, distance 4 and deltaTime 0.02
                    // give 0.1 units.
                    Vector3 moveToTarget = cachedTransform.position + cachedTransform.forward * (petMovementTemplate.groundTypeMoveSpeed + distance) * Time.deltaTime;
                    setNavigatablePosition(distance, moveToTarget);
                }
                else
                {
                    _petAnimation.setPetIdleAnimation();
                }
            }

            // The pet turns when it already faces the stand or when it has strayed past the start
            // distance.
            if (dot > 0f || distance > rotationStartDistance)
            {
                //방향은 움직이는 중에만.
                if (_moveToggle == true)
                {
                    // A random ±0.1 sideways offset each frame makes the walk weave slightly.
                    float sideDir = UnityEngine.Random.Range(0, 2) == 0 ? 0.1f : -0.1f;
                    Quaternion rotation = Quaternion.Lerp(cachedTransform.rotation, Quaternion.LookRotation(direction + cachedTransform.right * sideDir), petMovementTemplate.rotationStrength * 2f);
                    setRotation(rotation);
                }
            }
        }

        private void rotateToTarget()
        {
            // _targetTransform is assigned by lookAtTarget just before this call.
            Vector3 targetDirection = _targetTransform.position - cachedTransform.position;
            targetDirection.y = 0f;
            Vector3 direction = targetDirection.normalized;
            setRotation(direction);
        }

        public void lookAtTarget()
        {
            // With no AI target, the pet faces its own stand instead.
            if (_ai.currentTarget == null)
            {
                _targetTransform = targetPetStand.cachedTransform;
            }
            else
            {
                _targetTransform = _ai.currentTarget.cachedTransform;
            }
            rotateToTarget();
        }

        private void returnToStand()
        {
            if (targetPetStand == null)
            {
                return;
            }
            Vector3 targetDirection = targetPetStand.cachedTransform.position - cachedTransform.position;
            targetDirection.y = 0f;
            Vector3 direction = targetDirection.normalized;
            // Only horizontal offset counts; within about 0.32 units, the square root of 0.1, the
            // pet snaps onto the stand.
            if (Vector3.SqrMagnitude(targetDirection) < 0.1f)
            {
                setPosition(targetPetStand.cachedTransform.position);
                isReturned = true;
                _petAnimation.setPetIdleAnimation();
            }
            else
            {
                //초기화하기 느리다면 해당 숫자 증가.
                setPosition(Vector3.Lerp(cachedTransform.position, targetPetStand.cachedTransform.position, petMovementTemplate.connectionStrength * 2f));
                setRotation(direction);
                // The return speed uses twice connectionStrength, so returning closes the gap
                // faster than idle following.
                isReturned = false;
                _petAnimation.setPetRunAnimation();
            }
        }
    }
}
