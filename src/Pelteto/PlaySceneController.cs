using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// A stage scene's root: tells the game the play scene is up, so it readies and starts the battle.
    /// </summary>
    public class PlaySceneController : MonoBehaviour
    {
        void Start()
        {
            MonoSingleton<GameManager>.instance.playSceneLoaded();
        }
    }
}
