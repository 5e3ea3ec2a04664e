using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// Turns a shown avatar to face a target (the preview camera) on the ground plane.
    /// </summary>
    public class AvatarLookAt : MonoBehaviour
    {
        Transform _target;

        public void lookAt(Transform target)
        {
            _target = target;
            turn();
        }

        void LateUpdate()
        {
            turn();
        }

        void turn()
        {
            if (_target == null)
            {
                return;
            }
            Vector3 direction = _target.position - transform.position;
            direction.y = 0f;
            if (direction.sqrMagnitude > 0f)
            {
                transform.rotation = Quaternion.LookRotation(direction);
            }
        }
    }
}
