using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// The character selection scene's root; it is the first scene after login, so back asks
    /// whether to quit.
    /// </summary>
    public class CharacterSelectSceneController : MonoBehaviour
    {
        public void Back()
        {
            GameManager.queryAndQuitApplication();
        }
    }
}
