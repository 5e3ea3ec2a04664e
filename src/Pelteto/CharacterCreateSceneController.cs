using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// The character creation scene's root: hands the creation screen its camera, header and model
    /// anchor; the back button goes to its creation screen.
    /// </summary>
    public class CharacterCreateSceneController : MonoBehaviour
    {
        [SerializeField]
        private UICharacterCreate uiCharacterCreate;

        [SerializeField]
        private UICamera entityCamera;

        [SerializeField]
        private DialogGameInfoUI gameInfoUI;

        [SerializeField]
        private GameObject showWindowPosition;

        void Start()
        {
            uiCharacterCreate.setObjects(entityCamera, gameInfoUI, showWindowPosition);
        }

        public void Back()
        {
            uiCharacterCreate.Back();
        }
    }
}
