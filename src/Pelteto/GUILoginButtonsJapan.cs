using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// The title screen's login buttons: the login popup, the change account button and popup,
    /// and the stand-alone button.
    /// </summary>
    public class GUILoginButtonsJapan : MonoBehaviour
    {
        public GameObject loginPopup;
        public GameObject changeAccountBtn;
        public GameObject changeAccountPopup;
        public GameObject standAloneBtn;

        public void setActive(bool active)
        {
            gameObject.SetActive(active);
        }

        public void showLoginPopup(bool show)
        {
            loginPopup.SetActive(show);
        }

        public void showChangeAccountPopup(bool show)
        {
            changeAccountPopup.SetActive(show);
        }
    }
}
