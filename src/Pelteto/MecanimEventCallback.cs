using System;
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// Sits beside the Animator and passes its root motion on; keeps whether skill events are on.
    /// </summary>
    public class MecanimEventCallback : MonoBehaviour
    {
        Animator _animator;

        public event Action<Vector3, Quaternion> eventAnimationMoved;

        public bool isSkillEventEnabled { get; private set; }

        void Awake()
        {
            _animator = GetComponent<Animator>();
        }

        public void enableSkillEvent(bool on)
        {
            isSkillEventEnabled = on;
        }

        void OnAnimatorMove()
        {
            if (eventAnimationMoved != null && _animator != null)
            {
                eventAnimationMoved(_animator.deltaPosition, _animator.rootRotation);
            }
        }
    }
}
