/*
 * Loads the account info popup once at Init, places it under this singleton at the local origin
 * and closes it at once; back closes it again.
 */
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// Holds the one account info popup (the active avatar and the representative supporter),
    /// loaded under this object.
    /// </summary>
    public class CommonAvatarInfo : MonoSingleton<CommonAvatarInfo>
    {
        private AccountInfoPopup _accountInfoPopup = null;

        /// <summary>
        /// False while the popup is not loaded, or when the prefab had no AccountInfoPopup.
        /// </summary>
        public bool isOpen { get { return _accountInfoPopup != null && _accountInfoPopup.gameObject.activeSelf; } }

        public override void Init()
        {
            loadPrefab();
        }

        public void back()
        {
            if (_accountInfoPopup != null)
            {
                _accountInfoPopup.gevClose();
            }
        }

        private void loadPrefab()
        {
            if (_accountInfoPopup == null)
            {
                GameObject go = MonoSingleton<ResourceManager>.instance.loadGui("CommonAvatarInfo");
                go.transform.parent = gameObject.transform;
                go.transform.localPosition = Vector.zero3;
                _accountInfoPopup = go.GetComponentInChildren<AccountInfoPopup>();
                if (_accountInfoPopup != null)
                {
                    // Closed right after loading, so the popup starts hidden until something opens
                    // it.
                    _accountInfoPopup.gevClose();
                }
            }
        }
    }
}
