namespace Pelteto
{
    using System;
    using UnityEngine;

    /// <summary>
    /// Notice that a reward was sent to the post box: a title, a text, the reward item, and an Ok
    /// button or a button that goes to the menu. A button press closes the box and reports its
    /// action.
    /// </summary>
    public class DialogPostRewardNoticeBox : MonoBehaviour
    {
        [SerializeField]
        private UILabel titleLabel;
        [SerializeField]
        private UILabel bodyLabel;
        [SerializeField]
        private DialogPostRewardItem rewardItem;
        [SerializeField]
        private GameObject okButton;
        [SerializeField]
        private UILabel okLabel;
        [SerializeField]
        private GameObject gotoMenuButton;
        [SerializeField]
        private UILabel gotoMenuLabel;

        private Action<PostRewardNoticeAction> _callback;

        /// <summary>
        /// What the device back key does while the box is open: it closes the box.
        /// </summary>
        public Action backBtnAction;

        public bool isOpen
        {
            get
            {
                return gameObject.activeSelf;
            }
        }

        public void showOk(string title, string body, DataCode.Value itemCode, Action<PostRewardNoticeAction> callback, int amount = 0)
        {
            showOk(title, body, L10n.getText("txt_ui_ok"), itemCode, callback, amount);
        }

        public void showOk(string title, string body, string ok, DataCode.Value itemCode, Action<PostRewardNoticeAction> callback, int amount = 0)
        {
            show(title, body, itemCode, callback, amount);
            okButton.SetActive(true);
            okLabel.text = ok;
            backBtnAction = gevOk;
        }

        /// <summary>
        /// The Ok button stays beside the go-to-menu button; back closes without either action.
        /// </summary>
        public void gotoMenu(string title, string body, string gotoMenuText, DataCode.Value itemCode, Action<PostRewardNoticeAction> callback, int amount = 0)
        {
            show(title, body, itemCode, callback, amount);
            okButton.SetActive(true);
            okLabel.text = L10n.getText("txt_ui_ok");
            gotoMenuButton.SetActive(true);
            gotoMenuLabel.text = gotoMenuText;
            backBtnAction = gevClose;
        }

        public void hide()
        {
            _callback = null;
            gameObject.SetActive(false);
        }

        public void gevOk()
        {
            close(PostRewardNoticeAction.Ok);
        }

        public void gevGotoMenu()
        {
            close(PostRewardNoticeAction.GotoMenu);
        }

        public void gevClose()
        {
            close(PostRewardNoticeAction.Close);
        }

        private void show(string title, string body, DataCode.Value itemCode, Action<PostRewardNoticeAction> callback, int amount)
        {
            _callback = callback;
            titleLabel.text = title;
            bodyLabel.text = body;
            // Without an amount the reward shows as one item.
            rewardItem.setData(itemCode, 0 < amount ? amount : 1, true);
            okButton.SetActive(false);
            gotoMenuButton.SetActive(false);
            gameObject.SetActive(true);
        }

        /// <summary>
        /// The box is hidden before the callback, so a callback may show the box again.
        /// </summary>
        private void close(PostRewardNoticeAction action)
        {
            Action<PostRewardNoticeAction> callback = _callback;
            hide();
            if (callback != null)
            {
                callback(action);
            }
        }
    }
}
