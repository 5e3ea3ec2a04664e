using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// The stage's player spawn points, its children; the first one is the default.
    /// </summary>
    public class PlayerSpawnPoints : MonoSingleton<PlayerSpawnPoints>
    {
        public PlayerSpawnPoint defaultSpawnPoint
        {
            get { return GetComponentInChildren<PlayerSpawnPoint>(); }
        }
    }
}
