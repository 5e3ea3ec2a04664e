using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// The settings popup with its game and account tabs; closing hides it so the menu can show it
    /// again.
    /// </summary>
    public class SettingsController : MonoBehaviour
    {
        [SerializeField]
        private UIToggle gameTab;
        [SerializeField]
        private UIToggle accountTab;

        public void initialize(bool openAccountFirst)
        {
            gameObject.SetActive(true);
            gameTab.value = !openAccountFirst;
            accountTab.value = openAccountFirst;
        }

        public void gevClose()
        {
            gameObject.SetActive(false);
        }
    }
}
