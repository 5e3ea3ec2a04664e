using System;
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// Stage info button for the friend supporter: shows the chosen friend's supporter, or an
    /// empty slot; a click runs the action set by the stage info.
    /// </summary>
    public class AddFriendSupporterButton : MonoBehaviour
    {
        [SerializeField] private UILabel supporterName;
        [SerializeField] private UILabel battlePower;
        [SerializeField] private GameObject emptyMark;

        private Action _clickAction;

        public void setButtonUI()
        {
            FriendSupporterData data = Singleton<Account>.instance.friendSupporterData;
            emptyMark.SetActive(data == null);
            if (data == null)
            {
                supporterName.text = string.Empty;
                battlePower.text = string.Empty;
                return;
            }
            supporterName.text = L10n.getDataCodeName(data.info.representSupporterId);
            battlePower.text = L10n.toIntString(data.info.representBattlePower);
        }

        public void setClickAction(Action clickAction)
        {
            _clickAction = clickAction;
        }

        public void gevClicked()
        {
            if (_clickAction != null)
            {
                _clickAction();
            }
        }
    }
}
