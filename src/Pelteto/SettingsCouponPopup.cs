/*
 * Coupon entry popup. openCouponPopup clears both fields and shows the dialog. gevSendCoupon
 * checks the typed code locally, and if it passes, sends it with the account id through
 * SessionManager. The popup closes only after the player acknowledges the success message.
 */
namespace Pelteto {
    using Ionic.Zip;
    using Newtonsoft.Json;
    using Pelteto;
    using System;
    using System.Security.Cryptography;
    using System.Xml.Serialization;
    using UnityEngine;
    using UnityEngine.Purchasing;

    public class SettingsCouponPopup : MonoBehaviour {
        [SerializeField]
        private UILabel couponCodeLabel;
        [SerializeField]
        private UIInput couponInput;
        private void Awake() {
            // GetComponent is used without a null check here, so this object must carry a
            // GUIDepthObject.
            GUIDepthObject component = base.gameObject.GetComponent<GUIDepthObject>();
            component.closeEvent = delegate {
                this.gevClose();
            };
        }

        public void openCouponPopup() {
            this.couponCodeLabel.text = string.Empty;
            this.couponInput.value = string.Empty;
            base.gameObject.SetActive(true);
        }

        public void gevClose() {
            base.gameObject.SetActive(false);
        }

        public void gevSendCoupon() {
            string text = this.couponInput.value;
            // Empty input and codes shorter than 0x10 characters are rejected locally, each with
            // its own message. Longer codes are sent as typed, without trimming or capping.
            if (text.Length == 0) {
                MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_msg_coupon_empty", null), null);
            } else if (text.Length < 0x10) {
                MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_msg_coupon_wrong", null), null);
            } else {
                MonoSingleton<SessionManager>.instance.useServiceCoupon(Singleton<Account>.instance.id, text, delegate (RequestResultCode requestResultCode, Pelteto.Protocol.CouponUseResult value, Action retryCallback) {
                    if (SessionManager.isOK(requestResultCode)) {
                        MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_msg_coupon_complete", null), (MessageBoxAction actionType) => {
                            this.gevClose();
                        });
                    } else {
                        // On failure the popup stays open, and the shared handler gets the retry
                        // callback.
                        MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback, null);
                    }
                });
            }
        }
    }
}
