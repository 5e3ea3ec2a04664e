using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// The character creation scene's root; the back button goes to its creation screen.
    /// </summary>
    public class CharacterCreateSceneController : MonoBehaviour
    {
        [SerializeField]
        private UICharacterCreate uiCharacterCreate;

        public void Back()
        {
            uiCharacterCreate.Back();
        }
    }
}
