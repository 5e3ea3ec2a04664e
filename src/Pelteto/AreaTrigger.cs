using System;
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// Tells when a target comes within radius (on the ground plane) and when it leaves.
    /// </summary>
    public class AreaTrigger : MonoBehaviour
    {
        public float radius = 2f;

        Transform _target;

        public bool isInside { get; private set; }
        public event Action<bool> eventTriggered;

        public void setTarget(Transform target)
        {
            _target = target;
        }

        void Update()
        {
            if (_target == null)
            {
                return;
            }
            bool inside = Vector.getSqrDistanceXZ(transform, _target) <= radius * radius;
            if (inside != isInside)
            {
                isInside = inside;
                if (eventTriggered != null)
                {
                    eventTriggered(inside);
                }
            }
        }
    }
}
