using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// Lists friends' representative supporters; choosing one makes it the friend supporter and
    /// closes the popup, which runs the close action.
    /// </summary>
    public class FriendSupporterPopup : MonoBehaviour
    {
        [SerializeField] private GridController gridCtrlr;

        private Action _closeAction;

        /// <summary>
        /// Asks the server for the representative supporters of the account's friends (a friend accepted since the last
        /// opening among them); then lists them (those taken into a stage keep the rest the server tells).
        /// </summary>
        public void open()
        {
            gameObject.SetActive(true);
            Account account = Singleton<Account>.instance;
            account.getFriendSupporterList(new List<AccountId>(account.friends.Keys), fill);
        }

        void fill()
        {
            gridCtrlr.removeAllItem();

            List<FriendSupporterData> friendSupporters = Singleton<Account>.instance.friendSupporterList;
            if (friendSupporters != null)
            {
                for (int i = 0; i < friendSupporters.Count; ++i)
                {
                    FriendSupporterData data = friendSupporters[i];
                    GameObject row = gridCtrlr.addItem(false);
                    row.GetComponentInChildren<UILabel>().text = L10n.getDataCodeName(data.info.representSupporterId);
                    UIButton button = row.GetComponentInChildren<UIButton>();
                    button.isEnabled = !data.hasCoolTime;
                    button.onClick.Add(new EventDelegate(() => select(data)));
                }
            }
            gridCtrlr.reposition();
        }

        public void setCloseAction(Action closeAction)
        {
            _closeAction = closeAction;
        }

        void select(FriendSupporterData data)
        {
            Singleton<Account>.instance.setFriendSupporterData(data);
            gevClose();
        }

        public void gevClose()
        {
            gameObject.SetActive(false);
            if (_closeAction != null)
            {
                _closeAction();
            }
        }
    }
}
