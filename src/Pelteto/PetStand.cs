/*
 * Repositions an anchor every frame at the owner's pet spawn point for its slot, and PetEntity
 * chases that anchor. initPetStand stores the owner, slot and movement template and starts the
 * loop, which ends once the owner is null or dead.
 */
using UnityEngine;
using System.Collections;

namespace Pelteto
{
    public class PetStand : MonoBehaviour
    {
        private Transform _transform;
        private Player _owner;
        private sbyte _slot;
        private PetMovementTemplate _petMovementTemplate;
        private CharacterAnimation _ownerAnimation;

        public Transform cachedTransform { get { return _transform; } }

        void Awake()
        {
            _transform = transform;
        }

        public void initPetStand(Player owner, PetEntity petEntity)
        {
            _owner = owner;
            _slot = petEntity.petData.slot;
            _petMovementTemplate = petEntity.petMovementTemplate;
            _ownerAnimation = _owner.cachedCharacterAnimation;

            // The loop stops itself on owner death; nothing else here stops it.
            StartCoroutine(followOwner());
        }

        public void despawn()
        {
            // The pool is looked up by this GameObject's name.
            ObjectPool objectPool = ObjectPoolManager.getEmptyObjectPool(name);
            objectPool.release(gameObject);
        }

        private IEnumerator followOwner()
        {
            while (true)
            {
                yield return null;
                // Breaking ends the coroutine for good, leaving the stand at its last position.
                if (_owner == null || _owner.isDead())
                {
                    break;
                }

                setPetPosition();
            }
        }

        private void setPetPosition()
        {
            // The stand moves only while the owner idles, runs, combo attacks or casts an active
            // skill; during other animations it stays put.
            if (_ownerAnimation.isIdling(false) || _ownerAnimation.isRunning() || _ownerAnimation.isComboAttacking() || _ownerAnimation.isCastingActiveSkill())
            {
                _transform.position = Position.navigatablePosition(_owner.getPetSpawnPoint(_slot, _petMovementTemplate));
            }
        }
    }
}
