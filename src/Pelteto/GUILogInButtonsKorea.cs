using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// The title screen's Korean login buttons, shown or hidden as a whole.
    /// </summary>
    public class GUILogInButtonsKorea : MonoBehaviour
    {
        public void setActive(bool active)
        {
            gameObject.SetActive(active);
        }
    }
}
