namespace Pelteto
{
    using System;
    using UnityEngine;

    /// <summary>
    /// The prefab script of the message box: a message with an Ok button, Yes/No buttons, or
    /// Yes/No/Another buttons. A button press closes the box and reports its action.
    /// </summary>
    public class DialogMessageBox : MonoBehaviour
    {
        [SerializeField]
        private UILabel messageLabel;
        [SerializeField]
        private GameObject okButton;
        [SerializeField]
        private GameObject yesButton;
        [SerializeField]
        private GameObject noButton;
        [SerializeField]
        private GameObject anotherButton;
        [SerializeField]
        private UILabel okLabel;
        [SerializeField]
        private UILabel yesLabel;
        [SerializeField]
        private UILabel noLabel;
        [SerializeField]
        private UILabel anotherLabel;

        private Action<MessageBoxAction> _callback;

        /// <summary>
        /// What the device back key does while the box is open: the Ok or No button by default.
        /// </summary>
        public Action backBtnAction;

        public bool isOpen
        {
            get
            {
                return gameObject.activeSelf;
            }
        }

        public void showOk(string message, Action<MessageBoxAction> callback = null)
        {
            show(message, callback);
            setButton(okButton, okLabel, L10n.getText("txt_ui_ok"));
            backBtnAction = gevOk;
        }

        public void showYesNo(string message, Action<MessageBoxAction> callback)
        {
            showYesNo(message, null, null, callback);
        }

        /// <summary>
        /// A null or empty button text keeps the default Yes or No text.
        /// </summary>
        public void showYesNo(string message, string yesText, string noText, Action<MessageBoxAction> callback)
        {
            show(message, callback);
            setButton(yesButton, yesLabel, string.IsNullOrEmpty(yesText) ? L10n.getText("txt_ui_yes") : yesText);
            setButton(noButton, noLabel, string.IsNullOrEmpty(noText) ? L10n.getText("txt_ui_no") : noText);
            backBtnAction = gevNo;
        }

        /// <summary>
        /// backButtonIndex picks the button the back key presses: 0 Yes, 1 No, 2 Another.
        /// </summary>
        public void showYesNoAnother(int backButtonIndex, string message, string yesText, string noText, string anotherText, Action<MessageBoxAction> callback)
        {
            showYesNo(message, yesText, noText, callback);
            setButton(anotherButton, anotherLabel, anotherText);
            if (backButtonIndex == 0)
            {
                backBtnAction = gevYes;
            }
            else if (backButtonIndex == 2)
            {
                backBtnAction = gevAnother;
            }
        }

        public void hide()
        {
            _callback = null;
            gameObject.SetActive(false);
        }

        public void gevOk()
        {
            close(MessageBoxAction.Ok);
        }

        public void gevYes()
        {
            close(MessageBoxAction.Yes);
        }

        public void gevNo()
        {
            close(MessageBoxAction.No);
        }

        public void gevAnother()
        {
            close(MessageBoxAction.Another);
        }

        private void show(string message, Action<MessageBoxAction> callback)
        {
            _callback = callback;
            messageLabel.text = message;
            okButton.SetActive(false);
            yesButton.SetActive(false);
            noButton.SetActive(false);
            if (anotherButton != null)
            {
                anotherButton.SetActive(false);
            }
            gameObject.SetActive(true);
        }

        private void setButton(GameObject button, UILabel label, string text)
        {
            button.SetActive(true);
            label.text = text;
        }

        /// <summary>
        /// The box is hidden before the callback, so a callback may show the box again.
        /// </summary>
        private void close(MessageBoxAction action)
        {
            Action<MessageBoxAction> callback = _callback;
            hide();
            if (callback != null)
            {
                callback(action);
            }
        }
    }
}
