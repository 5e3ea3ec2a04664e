/*
 * Loads one DialogPayBox at Init, hides it, and forwards purchase, free supporter, mileage and
 * manashard requests to it. Each overload only adapts its arguments. Calls made before the box
 * loads, or when the prefab has none, do nothing.
 */
using System;
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// Forwards payment box calls to one DialogPayBox loaded under this object; every call is a
    /// no-op until that dialog has been found.
    /// </summary>
    public class CommonPayBox : MonoSingleton<CommonPayBox>
    {
        private DialogPayBox _payBox = null;

        public bool isOpen { get { return _payBox != null && _payBox.isOpen; } }

        public override void Init()
        {
            loadPrefab();
        }

        public void purchaseTextOnly(PaymentMethod payment, uint cost, string title, string desc, Action<PaymentMessageBoxAction> callback, Action<MessageBoxAction> closeCallback = null)
        {
            if (_payBox != null)
            {
                // Passed through unchanged: callback gets the purchase choice, and closeCallback
                // gets a close without a purchase.
                _payBox.purchaseTextOnly(payment, cost, title, desc, callback, closeCallback);
            }
        }

        /// <summary>
        /// A non-empty subDesc goes on its own line under the description.
        /// </summary>
        public void multiplePurchaseTextOnly(PaymentMethod payment1, uint cost1, PaymentMethod payment2, uint cost2, string title, string desc, Action<PaymentMessageBoxAction> callback, Action<MessageBoxAction> closeCallback = null, string subDesc = null)
        {
            if (_payBox != null)
            {
                // desc "Buy?" with subDesc "Limited" gives "Buy?\nLimited"; a null or empty
                // subDesc leaves desc alone.
                _payBox.multiplePurchaseTextOnly(payment1, cost1, payment2, cost2, title, string.IsNullOrEmpty(subDesc) ? desc : desc + "\n" + subDesc, callback, closeCallback);
            }
        }

        /// <summary>
        /// Price given as a payment method; amount defaults to 1.
        /// </summary>
        public void purchaseItem(DataCode.Value itemCode, PaymentMethod payment, uint cost, string name, string desc, Action<PaymentMessageBoxAction> callback, Action<MessageBoxAction> closeCallback = null, bool withItemIcon = false, int amount = 1, string countCaption = null)
        {
            if (_payBox != null)
            {
                _payBox.purchaseItem(itemCode, payment, cost, name, desc, callback, closeCallback, withItemIcon, amount, countCaption);
            }
        }

        /// <summary>
        /// Price given as an item code to pay with; the uint amount is cast to int for the dialog,
        /// so 5u passes 5.
        /// </summary>
        public void purchaseItem(DataCode.Value itemCode, DataCode.Value paymentItemCode, uint cost, string name, string desc, Action<PaymentMessageBoxAction> callback, Action<MessageBoxAction> closeCallback, bool withItemIcon, uint amount, string countCaption)
        {
            if (_payBox != null)
            {
                _payBox.purchaseItem(itemCode, paymentItemCode, cost, name, desc, callback, closeCallback, withItemIcon, (int)amount, countCaption);
            }
        }

        public void multiplePurchaseItem(DataCode.Value itemCode, PaymentMethod payment1, uint cost1, PaymentMethod payment2, uint cost2, string name, string desc, Action<PaymentMessageBoxAction> callback, Action<MessageBoxAction> closeCallback = null)
        {
            if (_payBox != null)
            {
                _payBox.multiplePurchaseItem(itemCode, payment1, cost1, payment2, cost2, name, desc, callback, closeCallback);
            }
        }

        public void getFreeSupporter(DataCode.Value npcCode, string name, string desc, string buttonText, Action<PaymentMessageBoxAction> callback)
        {
            if (_payBox != null)
            {
                // A free supporter uses the box's free item layout, keyed by the NPC code.
                _payBox.getFreeItem(npcCode, name, desc, buttonText, callback);
            }
        }

        /// <summary>
        /// The bonfire box has no price of its own here: it asks with the bonfire texts and the
        /// caller makes the fire on UsePaymentType1.
        /// </summary>
        public void purchaseCampfire(Action<PaymentMessageBoxAction> callback, Action<MessageBoxAction> closeCallback)
        {
            if (_payBox != null)
            {
                // Goes through the text-only purchase layout at 0 gold, so callback receives the
                // same PaymentMessageBoxAction values as any other purchase.
                _payBox.purchaseTextOnly(PaymentMethod.Gold, 0u, L10n.getText("txt_ui_campfire"), L10n.getText("txt_msg_campfire_info_1"), callback, closeCallback);
            }
        }

        public void showMileageMenu(DataCode.Value rewardCode, bool isPremium = false)
        {
            if (_payBox != null)
            {
                _payBox.showMileageMenu(rewardCode, isPremium);
            }
        }

        public void showManashardMenu()
        {
            if (_payBox != null)
            {
                _payBox.showManashardMenu();
            }
        }

        public void back()
        {
            // Runs the box's back action only when one is set.
            if (_payBox != null && _payBox.backBtnAction != null)
            {
                _payBox.backBtnAction();
            }
        }

        private void loadPrefab()
        {
            if (_payBox == null)
            {
                GameObject go = MonoSingleton<ResourceManager>.instance.loadGui("CommonPayBox");
                go.transform.parent = gameObject.transform;
                go.transform.localPosition = Vector.zero3;
                _payBox = go.GetComponentInChildren<DialogPayBox>();
                if (_payBox != null)
                {
                    // Hidden right after loading, so it starts closed.
                    _payBox.hide();
                }
            }
        }
    }
}
