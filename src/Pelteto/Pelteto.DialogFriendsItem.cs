/*
 * Renders one entry of a friends list and turns its button presses into events for the owning list
 * to handle. setData fills the shared portrait, name, login time and job labels from a
 * FriendAccountInfo, and keeps the ids and nickname for the button handlers. The serialized
 * itemType decides which button group initButtons shows and whether the gift cooldown countdown
 * runs. Every gev handler except gevFriendDetail asks for Yes/No confirmation first and raises its
 * event only on Yes. The send-gift flow passes setFatigueButtonRestTime along with its event, so
 * the receiver can report the new send time and restart the countdown coroutine.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Pelteto
{
    public class DialogFriendsItem : MonoBehaviour
    {
        // common
        [SerializeField]
        private GUIFriendCommon guiCommon;
        
        // recommend
        [SerializeField]
        private GUIFriendItemRecommend guiRecommend;
        
        // game friend
        [SerializeField]
        private GUIFriendItemGame guiGameFriend;

        // ACCEPT friend
        [SerializeField]
        private GUIFriendItemAccept guiAcceptFriend;

        // REQUEST friend
        [SerializeField]
        private GUIFriendItemRequest guiRequestFriend;


        /// <summary>
        /// Set per prefab in the inspector. It picks the visible button group and which branches of
        /// the gev handlers do anything. The default Boundary matches no group, so every button
        /// stays hidden.
        /// </summary>
        [SerializeField]
        private FriendsItemType itemType = FriendsItemType.Boundary;
        
        /// <summary>
        /// Backing storage for the accountId and avatarId properties, which cast to and from these
        /// raw ulong values.
        /// </summary>
        private ulong _accountId;
        private ulong _avatarId;
        /// <summary>
        /// The running countdown from updateRestTime. It is kept so a restart can stop the previous
        /// one, leaving a single countdown writing to the button and label.
        /// </summary>
        private Coroutine restTimeRoutine;
                
        public enum FriendsItemType
        {
            Recommend, //친구 추천
            GameFriend, // 게임 내 친구
            MessengerFriend, // 메신저 친구
            AcceptFriend, // 요청받은 친구
            RequestFriend, // 요청한 친구
            Boundary, // Boundary
        }

        // events
        public event Action<AccountId> eventProposeFriend = delegate { };
        /// <summary>
        /// Like eventProposeFriend above, each event starts with an empty delegate, so raising it
        /// with no subscriber does not throw a NullReferenceException.
        /// </summary>
        public event Action<AvatarId> eventFriendDetail = delegate { };
        public event Action<AccountId> eventFriendlyMatch = delegate { };
        public event Action<AccountId> eventDeleteFriend = delegate { };
        /// <summary>
        /// Besides the target account, the handler receives a callback that takes the new send
        /// time; gevSendFatigue passes setFatigueButtonRestTime here.
        /// </summary>
        public event Action<AccountId, Action<DateTime>> eventSendFatigue = delegate { };
        public event Action<AccountId> eventAcceptFriend = delegate { };
        public event Action<AccountId> eventRejectFriend = delegate { };
		public event Action<AccountId> eventWithdrawFriend = delegate { };
		
        #region Properties

        AccountId accountId
        {
            get { return (AccountId)this._accountId; }
            set { this._accountId = (ulong) value; }
        }
        
        AvatarId avatarId
        {
            get { return (AvatarId)this._avatarId; }
            set { this._avatarId = (ulong) value; }
        }

        private string nickName
        {
            get;
            set;
        }

        private DateTime sendTime
        {
            get;
            set;
        }

        #endregion

        #region Methods

        public void setData(Pelteto.Protocol.FriendAccountInfo info)
        {
            // Buttons are reset before the null check, so a null info still leaves the right
            // button group showing while the labels keep their old values.
            this.initButtons();

            if (info == null)
            {
                return;
            }
            
            this.accountId = info.accountId;
            this.avatarId = info.avatarId;
            this.nickName = info.nickname;

            // A missing template or an empty portrait name leaves the previous portrait texture in
            // place rather than clearing it.
            PlayerTemplate template = PlayerTable.instance.getTemplate(info.playerCode);
            if (template != null && string.IsNullOrEmpty(template.portraitName) == false)
            {
                this.guiCommon.portrait.mainTexture = MonoSingleton<ResourceManager>.instance.loadCardIconTexture(template.portraitName);
            }

            this.guiCommon.levelAndName.text = info.nickname;

            this.guiCommon.lastLoginTime.text = info.updateTime.ToString("yyyy-MM-dd HH:mm:ss");

			// Without a template the job label is cleared, so a reused item does not keep showing
			// the previous friend's job.
			if(template != null)
			{
				DataCode.Value jobCategory = PlayerCode.make(template.jobType, template.jobStepType);
				this.guiCommon.jobName.text = L10n.getDataCodeName(jobCategory);
			}
			else
			{
				this.guiCommon.jobName.text = string.Empty;
			}

            // Only game friends have a gift cooldown; setFatigueButtonRestTime restarts its timer.
            if(this.itemType == FriendsItemType.GameFriend)
            {
                this.setFatigueButtonRestTime(info.sendTime);
            }
        }

        /// <summary>
        /// Passed to eventSendFatigue as a callback; it restarts updateRestTime so the cooldown is
        /// shown for the new value.
        /// </summary>
        public void setFatigueButtonRestTime(DateTime newSendTime)
        {
            // The time is stored before the activity check because Unity cannot start a coroutine
            // on an inactive GameObject; in that case this call starts no countdown.
            this.sendTime = newSendTime;
            if (!this.gameObject.activeInHierarchy)
            {
                return;
            }
            // Stopping the old countdown keeps two coroutines from writing the button and label at
            // once.
            if (this.restTimeRoutine != null)
            {
                this.StopCoroutine(this.restTimeRoutine);
            }
            this.restTimeRoutine = this.StartCoroutine(this.updateRestTime());
        }

        private void initButtons()
        {
            // Each of the four groups is shown only when itemType matches it; MessengerFriend and
            // Boundary match none, so they show no buttons.
            for (int i = 0; i < this.guiRecommend.buttons.Length; ++i)
            {
                this.guiRecommend.buttons[i].SetActive(this.itemType == FriendsItemType.Recommend);
            }

            for (int i = 0; i < this.guiGameFriend.buttons.Length; ++i)
            {
                this.guiGameFriend.buttons[i].SetActive(this.itemType == FriendsItemType.GameFriend);
            }

            for (int i = 0; i < this.guiAcceptFriend.buttons.Length; ++i)
            {
                this.guiAcceptFriend.buttons[i].SetActive(this.itemType == FriendsItemType.AcceptFriend);
            }
            for (int i = 0; i < this.guiRequestFriend.buttons.Length; ++i)
            {
                this.guiRequestFriend.buttons[i].SetActive(this.itemType == FriendsItemType.RequestFriend);
            }
        }

        private IEnumerator updateRestTime()
        {
            while (true)
            {
                // The cooldown ends one day after the last send. sendTime is converted to UTC so
                // it can be compared with the server clock.
                DateTime nextDay = this.sendTime.AddDays(1);
                TimeSpan restTime = nextDay.ToUniversalTime() - TimeManager.serverTimeUTC;
                
                // A negative remainder means the cooldown is over: the button is enabled, the
                // label hidden and cleared, and the coroutine ends instead of polling further.
                if (restTime.TotalMilliseconds < 0)
                {
                    this.guiGameFriend.sendFatigueButton.enabled = true;
                    this.guiGameFriend.timeLabel.gameObject.SetActive(false);
                    this.guiGameFriend.timeLabel.enabled = false;
                    this.guiGameFriend.timeLabel.text = string.Empty;
                    yield break;
                }

                this.guiGameFriend.sendFatigueButton.enabled = false;
                this.guiGameFriend.timeLabel.gameObject.SetActive(true);
                this.guiGameFriend.timeLabel.enabled = true;
                // Only the Hours and Minutes components are shown. For example, 5 h 7 min 30 s
                // remaining reads 05:07, and the last minute reads 00:00 until the remainder turns
                // negative.
                this.guiGameFriend.timeLabel.text = string.Format("{0:D2}:{1:D2}", restTime.Hours, restTime.Minutes);
                // Rechecked twice a second, so the displayed minutes lag the real value by at most
                // half a second.
                yield return new WaitForSeconds(0.5f);
            }
        }

        #endregion

        #region GUI Events

        public void gevSendFatigue()
        {
            // Fills the localized message with the amount 1, the cash-point label and this
            // friend's nickname, in that argument order.
            string message = string.Format(L10n.getText("txt_msg_friends_send_fatigue"), 1, L10n.getText("txt_ui_cash_points"), this.nickName);

            MonoSingleton<CommonMessageBox>.instance.showYesNo(message,
                (MessageBoxAction clickedType) =>
                {
                    if (clickedType == MessageBoxAction.Yes)
                    {
                        // The callback lets the handler report the new send time after the gift,
                        // which restarts the cooldown display.
                        this.eventSendFatigue(this.accountId, this.setFatigueButtonRestTime);
                    }
                }
            );
        }

        public void gevDeleteOrReject()
        {
            // One button serves three item types with different outcomes: deleting a game friend,
            // rejecting a received request, or withdrawing a sent request. Other types do nothing.
            if (this.itemType == FriendsItemType.GameFriend)
            {
                MonoSingleton<CommonMessageBox>.instance.showYesNo(string.Format(L10n.getText("txt_msg_friends_delete"), this.nickName),
                (MessageBoxAction clickedType) =>
                {
                    if (clickedType == MessageBoxAction.Yes)
                    {
                        this.eventDeleteFriend(this.accountId);
                    }
                }
                );
            }
            else if (this.itemType == FriendsItemType.AcceptFriend)
            {
                MonoSingleton<CommonMessageBox>.instance.showYesNo(string.Format(L10n.getText("txt_msg_friends_reject"), this.nickName),
                    (MessageBoxAction clickedType) =>
                    {
                        if (clickedType == MessageBoxAction.Yes)
                        {
                            this.eventRejectFriend(this.accountId);
                        }
                    }
                );
            }
            else if (this.itemType == FriendsItemType.RequestFriend)
			{
				MonoSingleton<CommonMessageBox>.instance.showYesNo(string.Format(L10n.getText("txt_msg_friends_give_up"), this.nickName),
					(MessageBoxAction clickedType) =>
					{
						if (clickedType == MessageBoxAction.Yes)
						{
                            this.eventWithdrawFriend(this.accountId);
						}
					}
				);
			}

        }

        public void gevProposeFriend()
        {
            // If the two accounts are already friends, the flow ends with an OK notice and raises
            // no event.
            if (Account.instance.isFriend(this.accountId))
            {
                MonoSingleton<CommonMessageBox>.instance.showOk(this.nickName + "\n" + L10n.getText("txt_msg_friends_already"), null);
                return;
            }

            // The cap on outstanding requests comes from the property table. If the number this
            // account has already sent is at or above it, for example 10 sent with a cap of 10,
            // the request is refused before any confirmation.
            int maxProposeFriendCount = (int)PropertyTable.getUint32("count.max.propose.friend.count");

            // 요청 친구가 최대치에 이르면
            if (maxProposeFriendCount <= Account.instance.requestFriendsByMe.Count)
            {
                MonoSingleton<CommonMessageBox>.instance.showOk(string.Format(L10n.getText("txt_msg_friends_full_request"), maxProposeFriendCount), null);
                return;
            }

            MonoSingleton<CommonMessageBox>.instance.showYesNo(string.Format(L10n.getText("txt_msg_friends_request"), this.nickName),
                (MessageBoxAction clickedType) =>
                {
                    if (clickedType == MessageBoxAction.Yes)
                    {
                        this.eventProposeFriend(this.accountId);
                    }
                }
            );
        }

        public void gevFriendDetail()
        {
            // Unlike the other handlers, this passes the avatar id rather than the account id, and
            // it needs no confirmation.
            this.eventFriendDetail(this.avatarId);
        }

        public void gevFriendlyMatch()
        {
            MonoSingleton<CommonMessageBox>.instance.showYesNo(string.Format(L10n.getText("txt_msg_friends_match"), this.nickName), (MessageBoxAction clickedType) =>
            {
                if (clickedType == MessageBoxAction.Yes)
                {
                    this.eventFriendlyMatch(this.accountId);
                }
            }

                );
        }

        public void gevAcceptFriend()
        {
            MonoSingleton<CommonMessageBox>.instance.showYesNo(string.Format(L10n.getText("txt_msg_friends_accept"), this.nickName),
                (MessageBoxAction clickedType) =>
                    {
                        if (clickedType == MessageBoxAction.Yes)
                        {
                            this.eventAcceptFriend(this.accountId);
                        }
                    }
                );
        }

#endregion

    }
}
