using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// A point players are led to in a stage; reached within radius.
    /// </summary>
    public class WayPoint : MonoBehaviour
    {
        public float radius = 2f;

        public bool isReachedBy(Transform target)
        {
            return Vector.getSqrDistanceXZ(transform, target) <= radius * radius;
        }
    }
}
