using System;
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// Warns a guest account that a purchase is not kept without a linked account; the purchase
    /// goes on only from its continue button.
    /// </summary>
    public class GuestPurchaseWarningPopup : MonoBehaviour
    {
        private Action _purchaseCallback;

        static public void show(Action purchaseCallback)
        {
            UIRoot uiRoot = GameObject.FindObjectOfType<UIRoot>();
            GameObject go = MonoSingleton<ResourceManager>.instance.loadGui("GuestPurchaseWarningPopup", uiRoot.transform);
            go.SetActive(true);
            go.GetComponent<GuestPurchaseWarningPopup>()._purchaseCallback = purchaseCallback;
        }

        public void gevContinue()
        {
            Destroy(gameObject);
            if (_purchaseCallback != null)
            {
                _purchaseCallback();
            }
        }

        public void gevCancel()
        {
            Destroy(gameObject);
        }
    }
}
