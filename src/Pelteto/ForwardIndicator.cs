using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// The arrow that follows a character and points where it faces; null hides it.
    /// </summary>
    public class ForwardIndicator : MonoSingleton<ForwardIndicator>
    {
        Transform _target;

        public void activate(Transform target)
        {
            _target = target;
            gameObject.SetActive(target != null);
        }

        void LateUpdate()
        {
            if (_target != null)
            {
                transform.position = _target.position;
                transform.rotation = _target.rotation;
            }
        }
    }
}
