using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// A place where players appear: a point on the navigation mesh within radius of it.
    /// </summary>
    public class PlayerSpawnPoint : MonoBehaviour
    {
        public float radius;

        public Vector3 getSpawnPosition()
        {
            Vector3 offset = new Vector3(Random.Range(-radius, radius), 0f, Random.Range(-radius, radius));
            return Position.navigatablePosition(transform.position + offset);
        }

        public Quaternion getSpawnRotation()
        {
            return transform.rotation;
        }
    }
}
