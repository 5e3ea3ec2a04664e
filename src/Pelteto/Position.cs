using UnityEngine;
using UnityEngine.AI;

namespace Pelteto
{
    public static class Position
    {
        /// <summary>
        /// The ground below a point: a ray cast down from up above it, over distance, against
        /// layerMask. The point itself when nothing is hit.
        /// </summary>
        static public Vector3 raycastToGround(Vector3 position, int layerMask, float up, float distance)
        {
            RaycastHit hit;
            if (Physics.Raycast(position + Vector3.up * up, Vector3.down, out hit, distance, layerMask))
            {
                return hit.point;
            }
            return position;
        }

        /// <summary>
        /// The nearest point on the navigation mesh within radius, or the point itself.
        /// </summary>
        static public Vector3 navigatablePosition(Vector3 position, float radius = 2f)
        {
            NavMeshHit hit;
            if (NavMesh.SamplePosition(position, out hit, radius, NavMesh.AllAreas))
            {
                return hit.position;
            }
            return position;
        }
    }
}
