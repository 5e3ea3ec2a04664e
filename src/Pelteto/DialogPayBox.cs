/*
 * Drives one reusable payment popup. Every public entry point first calls show, which stores the
 * callbacks, hides every optional section and activates the object. The entry point then turns on
 * only the parts it needs: one or two pay buttons, the item icon or the text button. The button
 * handlers go through close, which takes the payment callback, calls hide (clearing both
 * callbacks) and only then invokes it. The mileage and mana shard panels are extras: show turns
 * them off, so they stay visible only when shown after an entry point.
 */
namespace Pelteto
{
    using System;
    using UnityEngine;

    /// <summary>
    /// The prefab script of the payment box: a title and a description with one or two pay
    /// buttons, each showing its currency and cost. A pay button reports UsePaymentType1 or 2,
    /// closing reports Exit.
    /// </summary>
    public class DialogPayBox : MonoBehaviour
    {
        /// <summary>
        /// Serializable so each button's parts can be assigned in the Inspector. root toggles the
        /// whole button, while paymentIcon and costLabel show its currency and price.
        /// </summary>
        [Serializable]
        public class PayButton
        {
            public GameObject root;
            public UISprite paymentIcon;
            public UILabel costLabel;
        }

        [SerializeField]
        private UILabel titleLabel;
        [SerializeField]
        private UILabel descLabel;
        [SerializeField]
        private InventoryItemIcon itemIcon;
        [SerializeField]
        private PayButton payButton1;
        [SerializeField]
        private PayButton payButton2;
        [SerializeField]
        private GameObject textButton;
        [SerializeField]
        private UILabel textButtonLabel;
        [SerializeField]
        private GameObject mileageRoot;
        [SerializeField]
        private UILabel mileageLabel;
        [SerializeField]
        private UILabel mileageRewardLabel;
        [SerializeField]
        private GameObject manaShardRoot;
        [SerializeField]
        private UILabel[] manaShardLabels;
        [SerializeField]
        private GUIHelpPage guiHelpPage;

        /// <summary>
        /// Set by show and cleared by hide. Because close clears it before invoking it, it receives
        /// at most one action per opening.
        /// </summary>
        private Action<PaymentMessageBoxAction> _callback;
        /// <summary>
        /// Only gevClose invokes it, always with MessageBoxAction.No, and only after the payment
        /// callback has received Exit.
        /// </summary>
        private Action<MessageBoxAction> _closeCallback;
        /// <summary>
        /// Created on the first openHelpPageByTutorial and reused on later calls.
        /// </summary>
        private HelpPage _helpPage;

        /// <summary>
        /// show points this at gevClose on every opening, so the back button behaves like the close
        /// button. hide does not reset it.
        /// </summary>
        public Action backBtnAction;

        /// <summary>
        /// Reads the object's own active flag (activeSelf), so it can be true while a parent is
        /// inactive.
        /// </summary>
        public bool isOpen
        {
            get
            {
                return gameObject.activeSelf;
            }
        }

        /// <summary>
        /// Shows a single pay button. payButton2 stays hidden from show, so only UsePaymentType1
        /// can be reported.
        /// </summary>
        public void purchaseTextOnly(PaymentMethod payment, uint cost, string title, string desc, Action<PaymentMessageBoxAction> callback, Action<MessageBoxAction> closeCallback)
        {
            show(title, desc, callback, closeCallback);
            setPayButton(payButton1, payment, cost);
        }

        /// <summary>
        /// payment1 goes on the button that reports UsePaymentType1, and payment2 on the one that
        /// reports UsePaymentType2.
        /// </summary>
        public void multiplePurchaseTextOnly(PaymentMethod payment1, uint cost1, PaymentMethod payment2, uint cost2, string title, string desc, Action<PaymentMessageBoxAction> callback, Action<MessageBoxAction> closeCallback)
        {
            show(title, desc, callback, closeCallback);
            setPayButton(payButton1, payment1, cost1);
            setPayButton(payButton2, payment2, cost2);
        }

        public void purchaseItem(DataCode.Value itemCode, PaymentMethod payment, uint cost, string name, string desc, Action<PaymentMessageBoxAction> callback, Action<MessageBoxAction> closeCallback, bool withItemIcon, int amount, string countCaption)
        {
            // The count line is appended to the description before the box opens. The icon is
            // added afterwards because show has just hidden it.
            purchaseTextOnly(payment, cost, name, addCount(desc, amount, countCaption), callback, closeCallback);
            if (withItemIcon)
            {
                showItemIcon(itemCode);
            }
        }

        /// <summary>
        /// Paid with an item (an event currency): its name stands in place of a currency icon.
        /// </summary>
        public void purchaseItem(DataCode.Value itemCode, DataCode.Value paymentItemCode, uint cost, string name, string desc, Action<PaymentMessageBoxAction> callback, Action<MessageBoxAction> closeCallback, bool withItemIcon, int amount, string countCaption)
        {
            // Opens the box with PaymentMethod.Invalid for the icon. The cost label is then
            // overwritten with the paying item's name followed by the cost.
            purchaseItem(itemCode, PaymentMethod.Invalid, cost, name, desc, callback, closeCallback, withItemIcon, amount, countCaption);
            payButton1.costLabel.text = string.Format("{0} {1}", L10n.getDataCodeName(paymentItemCode), L10n.toIntString(cost));
        }

        public void multiplePurchaseItem(DataCode.Value itemCode, PaymentMethod payment1, uint cost1, PaymentMethod payment2, uint cost2, string name, string desc, Action<PaymentMessageBoxAction> callback, Action<MessageBoxAction> closeCallback)
        {
            multiplePurchaseTextOnly(payment1, cost1, payment2, cost2, name, desc, callback, closeCallback);
            // Unlike purchaseItem, this always shows the item icon.
            showItemIcon(itemCode);
        }

        /// <summary>
        /// A free item has one plain button with buttonText in place of a price.
        /// </summary>
        public void getFreeItem(DataCode.Value itemCode, string name, string desc, string buttonText, Action<PaymentMessageBoxAction> callback)
        {
            // No close callback is given, so closing only reports Exit to callback.
            show(name, desc, callback, null);
            showItemIcon(itemCode);
            textButton.SetActive(true);
            textButtonLabel.text = buttonText;
        }

        public void showMileageMenu(DataCode.Value rewardCode, bool isPremium)
        {
            Account account = Singleton<Account>.instance;
            // isPremium picks the premium counters for both point and max, and the label reads
            // point over max, for example "3 / 10".
            int point = isPremium ? account.premiumMileagePoint : account.normalMileagePoint;
            int max = isPremium ? account.premiumMileageMax : account.normalMileageMax;
            // This does not call show, so it must run after an entry point, or the next show hides
            // the panel again.
            mileageRoot.SetActive(true);
            mileageLabel.text = string.Format("{0} / {1}", point, max);
            mileageRewardLabel.text = L10n.getDataCodeName(rewardCode);
        }

        public void showManashardMenu()
        {
            manaShardRoot.SetActive(true);
            Account account = Singleton<Account>.instance;
            // Labels are filled in a fixed order: index 0 weapon, 1 armor, 2 accessory. The array
            // needs at least three entries.
            manaShardLabels[0].text = L10n.toIntString(account.getManaShard(ConsumableItemType.ManaShardType.WeaponManaShard));
            manaShardLabels[1].text = L10n.toIntString(account.getManaShard(ConsumableItemType.ManaShardType.ArmorManaShard));
            manaShardLabels[2].text = L10n.toIntString(account.getManaShard(ConsumableItemType.ManaShardType.AccessoryManaShard));
        }

        public void openHelpPageByTutorial()
        {
            // The first call loads the tutorial prefab, adds it under guiHelpPage.addRoot and
            // initializes it for the bonfire category at page 0. Later calls rewind to page 0 and
            // reactivate the same page.
            if (_helpPage == null)
            {
                GameObject prefab = MonoSingleton<ResourceManager>.instance.loadTutorialPrefab(guiHelpPage.prefabName);
                GameObject go = NGUITools.AddChild(guiHelpPage.addRoot, prefab);
                _helpPage = go.GetComponent<HelpPage>();
                _helpPage.initialize(Protocol.TutorialCategory.bonfire, 0);
            }
            else
            {
                _helpPage.setStartPage(0);
                _helpPage.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// The bonfire help has closed: a running bonfire tutorial moves to its next step.
        /// </summary>
        public void closeTimeProcess()
        {
            // hasInstance is checked first, so instance is only read when a TutorialManager
            // already exists.
            if (MonoSingleton<TutorialManager>.hasInstance() && MonoSingleton<TutorialManager>.instance.isPlaying(Protocol.TutorialCategory.bonfire))
            {
                MonoSingleton<TutorialManager>.instance.tryNextStep();
            }
        }

        public void hide()
        {
            // With both callbacks cleared, a button event that arrives after hiding reaches no
            // one.
            _callback = null;
            _closeCallback = null;
            gameObject.SetActive(false);
        }

        public void gevPayment1()
        {
            close(PaymentMessageBoxAction.UsePaymentType1);
        }

        public void gevPayment2()
        {
            close(PaymentMessageBoxAction.UsePaymentType2);
        }

        public void gevClose()
        {
            // Taken before close, because close calls hide, which nulls _closeCallback. The order
            // is: payment callback with Exit first, then the close callback with No.
            Action<MessageBoxAction> closeCallback = _closeCallback;
            close(PaymentMessageBoxAction.Exit);
            if (closeCallback != null)
            {
                closeCallback(MessageBoxAction.No);
            }
        }

        private void show(string title, string desc, Action<PaymentMessageBoxAction> callback, Action<MessageBoxAction> closeCallback)
        {
            _callback = callback;
            _closeCallback = closeCallback;
            titleLabel.text = title;
            descLabel.text = desc;
            // Every optional part is hidden here so nothing from the previous opening stays
            // visible. Each entry point turns back on what it needs.
            payButton1.root.SetActive(false);
            payButton2.root.SetActive(false);
            textButton.SetActive(false);
            itemIcon.gameObject.SetActive(false);
            mileageRoot.SetActive(false);
            manaShardRoot.SetActive(false);
            backBtnAction = gevClose;
            // Activated last, after all labels and sections are set.
            gameObject.SetActive(true);
        }

        private void setPayButton(PayButton button, PaymentMethod payment, uint cost)
        {
            button.root.SetActive(true);
            button.paymentIcon.spriteName = IconPayment.getPaymentIcon(payment);
            button.costLabel.text = L10n.toIntString(cost);
        }

        private void showItemIcon(DataCode.Value itemCode)
        {
            itemIcon.gameObject.SetActive(true);
            itemIcon.setItemInfo(itemCode, 0);
        }

        /// <summary>
        /// A count caption adds a line such as "Amount 10" under the description.
        /// </summary>
        private string addCount(string desc, int amount, string countCaption)
        {
            // A null or empty caption returns desc unchanged, and amount is then ignored.
            if (string.IsNullOrEmpty(countCaption))
            {
                return desc;
            }
            // For example, desc "Potion", caption "Amount" and amount 10 give "Potion" then a new
            // line "Amount 10".
            return string.Format("{0}\n{1} {2}", desc, countCaption, L10n.toIntString(amount));
        }

        private void close(PaymentMessageBoxAction action)
        {
            // The callback is taken before hide clears it and invoked afterwards. If the callback
            // opens the box again, its new callbacks are not wiped.
            Action<PaymentMessageBoxAction> callback = _callback;
            hide();
            if (callback != null)
            {
                callback(action);
            }
        }
    }
}
