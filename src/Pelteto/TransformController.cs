using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// Turns a player into its transformed form and back.
    /// </summary>
    public class TransformController : MonoBehaviour
    {
        Player _player;

        void Awake()
        {
            _player = GetComponent<Player>();
        }

        public void activate()
        {
            _player.transformActivated();
        }

        /// <summary>
        /// shouldUnapplyBuff also ends the buff the transform skill gave.
        /// </summary>
        public void deactivate(bool shouldUnapplyBuff)
        {
            if (shouldUnapplyBuff && _player.activatedBuffAfterTransform != null && _player.cachedSkill != null)
            {
                _player.cachedSkill.buffController.unapplyBuff(_player.activatedBuffAfterTransform);
            }
            _player.transformDeactivated();
        }
    }
}
