/*
 * Drives a guild-management dialog with three main tabs: the member list, the join-request list
 * and the guild mark. A notice/introduction pane sits beside them and can switch into an edit
 * mode. Each tab switch calls updateContents, which shows one panel and either reuses cached
 * Account data or asks the server first. Every server request follows the same pattern: on
 * success, update the shared Account/Guild state, post a guild history message to chat, then
 * redraw. Leader-only actions (delegation, dismissal, mark change, disbanding) check
 * isGuildManager, then open a confirmation popup before the request is sent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Pelteto.Protocol;

namespace Pelteto
{
	public class DialogGuildManagingPopup : MonoBehaviour
	{
		#region Editor Defined Variables
		/// <summary>
		/// Indexed by the integer value of MainTabType, so the array must be ordered GuildMember,
		/// AcceptMember, GuildMark.
		/// </summary>
		[SerializeField] private UIToggle[]				toggles = null;
		[SerializeField] private GUIGuildInfo			guiGuildInfo = default(GUIGuildInfo);
		[SerializeField] private GUIGuildMembersBase	guiGuildMembers = null;
		[SerializeField] private GUIAcceptMembers		guiAcceptMembers = default(GUIAcceptMembers);
		[SerializeField] private GUIGuildSelectMarkBase	guiSelectMark = null;
		[SerializeField] private GUIDelegation			guiDelegations = default(GUIDelegation);

		/// <summary>
		/// Prefab names for popups that are created on first use and then reused for the rest of
		/// this dialog's life.
		/// </summary>
		[SerializeField] private string					inputConfirmPopupName = null;
		[SerializeField] private string					confirmChangeMarkPopupName = null;

		/// <summary>
		/// Measured in minutes, because it is compared with TimeSpan.TotalMinutes in
		/// reqGetRequestedJoinList.
		/// </summary>
		[SerializeField] private float					requestUserUpdateTerm = 1f;									//길드 가입/탈퇴 신청 리스트 요청 간격
		#endregion


		#region Datas
		/// <summary>
		/// Character limits for the notice and introduction. They are applied to the input field
		/// and checked again before the change is sent.
		/// </summary>
		private const int		GUIDE_NOTICE_MAX = 48;
		private const int		GUIDE_INTRODUCTION_MAX = 24;

		private MainTabType		mainTabType = MainTabType.GuildMember;
		private SubTabType		subTabType = SubTabType.OffcialNotice;
		private bool			acceptJoinShowAccessOrder = true;											//길드 가입/탈퇴 신청 리스트 정렬 순서. true: 최근, false: 과거
		/// <summary>
		/// Chosen when the delegation panel opens. It decides the labels, the confirmation text and
		/// which request gevConfirmDelegation sends.
		/// </summary>
		private	DelegationType	currDelegationType = DelegationType.Manager;								//길드장 위임인지 부길드장 지명인지 확인용 객체

		private List<GuildMemberInfo>				myGuildMemberInfos = new List<GuildMemberInfo>();
		private List<DialogGuildMemberListItem>		requestedJoinItems = new List<DialogGuildMemberListItem>();

		/// <summary>
		/// The member picked in the delegation list. It is reset to null whenever the panel is
		/// reopened, and gevConfirmDelegation does nothing while it is null.
		/// </summary>
		private GuildMemberInfo													delegationTarget = null;
		private List<DialogGuildDelegationListItem>								delegationItems = new List<DialogGuildDelegationListItem>();

		private ConfirmByInputNamePopup											inputConfirmPopup = null;
		private ConfirmChangeGuildMarkPopup										confirmChangeMarkPopup = null;

		private bool			editMode = false;
		/// <summary>
		/// MinValue makes the elapsed time huge, so the first join-list request after enabling
		/// always goes to the server.
		/// </summary>
		private DateTime		requestUpdateTime = DateTime.MinValue;										//마지막 신청 리스트 서버 요청 시간
		#endregion


		#region Event
		/// <summary>
		/// Starts with an empty handler, so gevClose can invoke it without a null check.
		/// </summary>
		public event Action		eventClosePopup = () => {};
		#endregion


		#region Unity Event Methods
		/// <summary>
		/// Every time the dialog is shown, it resets to the member tab, the notice sub-tab and view
		/// mode, and clears both cache timers. This makes the first view fetch fresh data.
		/// </summary>
		private void OnEnable()
		{
			mainTabType = MainTabType.GuildMember;
			subTabType = SubTabType.OffcialNotice;
			editMode = false;

			Account account = Account.instance;
			account.resetGuildUpdateTime();
			requestUpdateTime = DateTime.MinValue;

			initTabButtons();
			updateGuildInfo();
			updateContents();

			setEditMode(editMode);

			// Plain assignment replaces any handler set on an earlier enable instead of stacking
			// another one.
			guiGuildMembers.eventRelayShowInfo = reqShowAvatarInfo;
			guiGuildMembers.eventRelayDeport = reqDeportGuildMember;
			guiGuildMembers.eventRelayAccept = reqAcceptToGuildMember;
			guiGuildMembers.eventRelayRefusal = reqRefuseToGuildMember;

			guiSelectMark.eventSelectedMark = changeGuildMark;
		}
		#endregion



		#region Init & Update
		private void initTabButtons()
		{
			// Exactly one main toggle is set on, namely the one matching mainTabType.
			toggles[(int)MainTabType.GuildMember].Set(MainTabType.GuildMember == mainTabType, true);
			toggles[(int)MainTabType.AcceptMember].Set(MainTabType.AcceptMember == mainTabType, true);
			toggles[(int)MainTabType.GuildMark].Set(MainTabType.GuildMark == mainTabType, true);

			guiGuildInfo.toggles[(int)SubTabType.OffcialNotice].value = SubTabType.OffcialNotice == subTabType;
			guiGuildInfo.toggles[(int)SubTabType.GuildIntroduction].value = SubTabType.GuildIntroduction == subTabType;
		}


		/// <summary>
		/// Fills the info label with the notice or the introduction, depending on subTabType. When
		/// that text is empty, a localized placeholder is shown instead. Returns without touching
		/// the UI when the account has no valid guild.
		/// </summary>
		private void updateGuildInfo()
		{
			Account account = Account.instance;
			if (null == account.guild || !account.guild.isValid)
				return;

			GuildInfo guildInfo = Account.instance.guild.guildInfo;

			if (SubTabType.OffcialNotice == subTabType)
			{
				string guildNotice = guildInfo.notice;
				if (string.IsNullOrEmpty(guildNotice))
					guiGuildInfo.guildInfoContents.text = L10n.getText("txt_ui_notice_contents_max");
				else
					guiGuildInfo.guildInfoContents.text = guildNotice;
			}
			else
			{
				string guildIntroduction = guildInfo.introduction;
				if (string.IsNullOrEmpty(guildIntroduction))
					guiGuildInfo.guildInfoContents.text = L10n.getText("txt_ui_introduction_contents_max");
				else
					guiGuildInfo.guildInfoContents.text = guildIntroduction;
			}

			// Forces view mode visually. Callers that leave edit mode rely on this to hide the
			// input field.
			guiGuildInfo.guildInfoContents.gameObject.SetActive(true);
			guiGuildInfo.editInput.gameObject.SetActive(false);
		}


		/// <summary>
		/// Shows only the panel for the current main tab, then loads its data. Member and join
		/// lists may wait on a server reply; the mark panel fills in at once.
		/// </summary>
		private void updateContents()
		{
			if (mainTabType == MainTabType.GuildMember)
			{
				guiGuildMembers.gameObject.SetActive(true);
				guiAcceptMembers.rootObject.SetActive(false);
				guiSelectMark.gameObject.SetActive(false);

				reqGetMyGuildInfo();
			}
			else if (mainTabType == MainTabType.AcceptMember)
			{
				guiGuildMembers.gameObject.SetActive(false);
				guiAcceptMembers.rootObject.SetActive(true);
				guiSelectMark.gameObject.SetActive(false);

				reqGetRequestedJoinList();
			}
			else if (mainTabType == MainTabType.GuildMark)
			{
				guiGuildMembers.gameObject.SetActive(false);
				guiAcceptMembers.rootObject.SetActive(false);
				guiSelectMark.gameObject.SetActive(true);

				updateContents_Marks();
			}
		}


		//길드원 리스트 업데이트
		private void updateContents_MyGuildInfo()
		{
			Guild guild = Account.instance.guild;

			// Refills the local copy from the guild's member list on each call, so it never holds
			// entries from an earlier update.
			myGuildMemberInfos.Clear();

			List<GuildMemberInfo> memberInfos = guild.guildMembers;
			myGuildMemberInfos.AddRange(memberInfos);

			GuildInfo myGuildInfo = guild.guildInfo;
			// Member capacity comes from the guild hall level, so raising the hall raises the
			// maximum shown here.
			int maxUserCount = ContentHelper.Guild.getGuildMaxUserCount(myGuildInfo.getGuildObjectLevel(GuildHallItemType.GuildHall));
			guiGuildMembers.updateContents(GUIGuildMembersBase.ShowType.Manager, myGuildMemberInfos, guild.guildAttendanceList, myGuildInfo.master, myGuildInfo.subMaster, maxUserCount);
		}
		#endregion



		#region Update Accept Join List
		//길드 가입 신청 리스트 업데이트
		private void updateContents_JoinRequestUserList()
		{
			// Detaches this dialog's handlers from the old items before the grid is emptied, so
			// each rebuild starts with exactly one subscription per new item.
			for (int i = 0; i < requestedJoinItems.Count; ++i)
			{
				DialogGuildMemberListItem item = requestedJoinItems[i];
				item.eventShowUserInfo -= reqShowAvatarInfo;
				item.eventAccept -= reqAcceptToGuildMember;
				item.eventRefusal -= reqRefuseToGuildMember;
			}
			requestedJoinItems.Clear();

			GridController gridCtrl = guiAcceptMembers.gridCtrl;
			gridCtrl.removeAllItem();

			List<GuildMemberInfo> memberList = Account.instance.joinRequestUserList;
			// Sorts the Account's shared list in place. With acceptJoinShowAccessOrder true, it
			// compares rhs to lhs, giving newest updateTime first; when false, oldest comes first.
			memberList.Sort(delegate(GuildMemberInfo lhs, GuildMemberInfo rhs)
			{
				if (acceptJoinShowAccessOrder)
					return rhs.updateTime.CompareTo(lhs.updateTime);
				return lhs.updateTime.CompareTo(rhs.updateTime);
			});

			GuildInfo guildInfo = Account.instance.guild.guildInfo;

			for (int i = 0; i < memberList.Count; ++i)
			{
				GameObject obj = gridCtrl.addItem(false);
				DialogGuildMemberListItem item = obj.GetComponent<DialogGuildMemberListItem>();

				item.eventShowUserInfo += reqShowAvatarInfo;
				item.eventAccept += reqAcceptToGuildMember;
				item.eventRefusal += reqRefuseToGuildMember;

				// The final false is passed for every row; the delegation list passes an
				// alternating value in the same slot.
				item.setMemberInfo(memberList[i], guildInfo.master, guildInfo.subMaster, false);
				requestedJoinItems.Add(item);
			}

			gridCtrl.reposition();
			guiAcceptMembers.scrollView.ResetPosition();
			// Shows the label, the request count and a configured maximum. With 3 pending requests
			// and a property value of 30, the text reads "<label> 3 / 30".
			guiAcceptMembers.requestCount.text = string.Format("{0} {1} / {2}",
				L10n.getText("txt_ui_request_subscription"), memberList.Count,
				PropertyTable.getUint32("count.guild.max.member"));

			// An applyType of 1 is treated as auto-accept on; any other value shows the toggle
			// off.
			guiAcceptMembers.autoAccept.Set(guildInfo.applyType == 1, false);
		}
		#endregion



		#region Update Guild Mark
		private void updateContents_Marks()
		{
			Account account = Account.instance;
			GuildInfo guildInfo = account.guild.guildInfo;
			guiSelectMark.initialize(guildInfo.guildEmblem);
		}
		#endregion



		#region Others
		/// <summary>
		/// Opens the delegation panel in Manager or SubManager mode, sets the matching labels, and
		/// rebuilds the candidate list from the current members.
		/// </summary>
		private void updateManagerDelegation(DelegationType delegationType)
		{
			currDelegationType = delegationType;
			guiDelegations.rootObject.SetActive(true);

			if (DelegationType.Manager == currDelegationType)
			{
				guiDelegations.title.text = L10n.getText("txt_ui_guild_delegation_manager");
				guiDelegations.buttonLabel.text = L10n.getText("txt_ui_delegation");
			}
			else if (DelegationType.SubManager == currDelegationType)
			{
				guiDelegations.title.text = L10n.getText("txt_ui_guild_delegation_submanager");
				guiDelegations.buttonLabel.text = L10n.getText("txt_ui_appointment");
			}

			Account account = Account.instance;
			GuildInfo guildInfo = account.guild.guildInfo;
			List<GuildMemberInfo> memberInfo = account.guild.guildMembers;

			for (int i = 0; i < delegationItems.Count; ++i)
				delegationItems[i].eventSelectDelegationTarget -= selectedDelegationTarget;
			delegationItems.Clear();
			guiDelegations.gridCtrl.removeAllItem();

			// Rows alternate their last setMemberInfo flag: the first row gets true, the second
			// false, and so on. Skipped masters do not break the pattern.
			bool colorToggle = false;
			for (int i = 0; i < memberInfo.Count; ++i)
			{
				GuildMemberInfo info = memberInfo[i];
				// The current master is never listed as a candidate.
				if (guildInfo.master == info.accountId)
					continue;

				// Items are added to the grid after it and the list were cleared above.
				GameObject obj = guiDelegations.gridCtrl.addItem(false);
				DialogGuildDelegationListItem item = obj.GetComponent<DialogGuildDelegationListItem>();

				item.eventSelectDelegationTarget += selectedDelegationTarget;
				item.setMemberInfo(memberInfo[i], guildInfo.master, guildInfo.subMaster, !colorToggle);
				delegationItems.Add(item);

				colorToggle = !colorToggle;
			}

			guiDelegations.gridCtrl.reposition();
			guiDelegations.scrollView.ResetPosition();
		}


		/// <summary>
		/// Called by a delegation row with its member id. It looks up the member by a linear search
		/// and stores it as the target. In SubManager mode, it relabels the panel as a dismissal
		/// when the target already is the sub-master, and as an appointment otherwise.
		/// </summary>
		public void			selectedDelegationTarget(AccountId targetId)
		{
			delegationTarget = null;
			GuildInfo guildInfo = Account.instance.guild.guildInfo;

			List<GuildMemberInfo> memberInfos = Account.instance.guild.guildMembers;
			for (int i = 0; i < memberInfos.Count; ++i)
			{
				if (memberInfos[i].accountId == targetId)
				{
					delegationTarget = memberInfos[i];
					break;
				}
			}

			if (DelegationType.Manager == currDelegationType)
			{
				guiDelegations.title.text = L10n.getText("txt_ui_guild_delegation_manager");
				guiDelegations.buttonLabel.text = L10n.getText("txt_ui_delegation");
			}
			else if (DelegationType.SubManager == currDelegationType)
			{
				if (guildInfo.subMaster == delegationTarget.accountId)
				{
					guiDelegations.title.text = L10n.getText("txt_ui_guild_dismissal_submanager");
					guiDelegations.buttonLabel.text = L10n.getText("txt_ui_dissmisal");
				}
				else
				{
					guiDelegations.title.text = L10n.getText("txt_ui_guild_delegation_submanager");
					guiDelegations.buttonLabel.text = L10n.getText("txt_ui_appointment");
				}
			}
		}


		/// <summary>
		/// Asks the leader to type the guild name before disbanding. The popup is instantiated from
		/// its prefab on first use and kept as a child of this dialog for later calls.
		/// </summary>
		private void showConfirmByInputGuildName()
		{
			if (null == inputConfirmPopup)
			{
				GameObject prefab = ResourceManager.instance.loadGuiPrefab(inputConfirmPopupName);
				GameObject inputConfirmObj = NGUITools.AddChild(gameObject, prefab);
				inputConfirmPopup = inputConfirmObj.GetComponent<ConfirmByInputNamePopup>();
			}

			if (null != inputConfirmPopup)
			{
				inputConfirmPopup.setPopup(	L10n.getText("txt_ui_guild_dismiss_input_guild_name"),
											L10n.getText("txt_ui_guild_dismiss_name_guide"),
											L10n.getText("txt_ui_guild_dismiss_confirm_desc"),
											L10n.getText("txt_ui_dismiss"), true,
											confirmDismissGuild, null);
			}
		}


		/// <summary>
		/// The text must match the stored guild name exactly, using string.Compare's default
		/// case-sensitive comparison. On a mismatch, the message box's callback reopens the input
		/// popup, so the user can retry without starting over.
		/// </summary>
		private void confirmDismissGuild(string value)
		{
			GuildInfo guildInfo = Account.instance.guild.guildInfo;
			if (0 != string.Compare(guildInfo.guildName, value))
			{
				CommonMessageBox.instance.showOk(L10n.getText("txt_msg_guild_invalid_guild_name"),
												(actionType) => showConfirmByInputGuildName());
				return;
			}
			reqDismissGuild();
		}


		/// <summary>
		/// Runs several checks in order, stopping at the first that fails: a valid guild and an
		/// actual change, then leader rights, then enough cash. Only after all of them pass does it
		/// open the confirmation. The cost is read once and captured, so the amount confirmed is
		/// the same amount later charged.
		/// </summary>
		private void changeGuildMark(string newMarkName)
		{
			Account account = Account.instance;
			string oldMarkName = account.guild.guildInfo.guildEmblem;

			if (!account.guild.isValid || 0 == string.Compare(newMarkName, oldMarkName))
				return;

			if (!account.isGuildManager)
			{
				CommonMessageBox.instance.showOk(L10n.getText("txt_msg_guild_manager_only"), null);
				return;
			}

			uint cost = PropertyTable.getUint32("cost.guild.change.mark.cash");
			PaymentMethod paymentType = PaymentMethod.Cash;
			if (!account.hasEnoughCash(cost))
			{
				account.notEnoughPaymentMessage(paymentType, null);
				return;
			}

			if (null == confirmChangeMarkPopup)
			{
				GameObject prefab = ResourceManager.instance.loadGuiPrefab(confirmChangeMarkPopupName);
				GameObject confirmChangeMarkObj = NGUITools.AddChild(gameObject, prefab);
				confirmChangeMarkPopup = confirmChangeMarkObj.GetComponent<ConfirmChangeGuildMarkPopup>();
			}

			if (null != confirmChangeMarkPopup)
			{
				confirmChangeMarkPopup.setPopup(oldMarkName, newMarkName, paymentType, cost,
					() => reqChangeGuildMark(newMarkName, cost));
			}
		}
		#endregion



		#region EditBox
		/// <summary>
		/// Cancels editing without saving: it leaves edit mode and redraws the stored text. Does
		/// nothing when not editing. Each tab or leader action calls this first.
		/// </summary>
		private void setDisableEditMode()
		{
			if (!editMode)
				return;

			editMode = !editMode;
			setEditMode(editMode);
			updateGuildInfo();
		}


		/// <summary>
		/// On entering edit mode, the input gets the character limit and current text of the active
		/// sub-tab, and the button reads as a confirm. Leaving edit mode only restores the button
		/// label. Either way, exactly one of the label or the input is visible.
		/// </summary>
		private void setEditMode(bool setEdit)
		{
			if (setEdit)
			{
				GuildInfo guildInfo = Account.instance.guild.guildInfo;
				if (SubTabType.OffcialNotice == subTabType)
				{
					guiGuildInfo.editInput.characterLimit = GUIDE_NOTICE_MAX;
					guiGuildInfo.editInput.value = guildInfo.notice;
				}
				else
				{
					guiGuildInfo.editInput.characterLimit = GUIDE_INTRODUCTION_MAX;
					guiGuildInfo.editInput.value = guildInfo.introduction;
				}
				guiGuildInfo.editButtonName.text = L10n.getText("txt_ui_ok");
			}
			else
			{
				guiGuildInfo.editButtonName.text = L10n.getText("txt_ui_edit");
			}

			guiGuildInfo.guildInfoContents.gameObject.SetActive(!setEdit);
			guiGuildInfo.editInput.gameObject.SetActive(setEdit);
		}
		#endregion



		#region Requests
		//길드원 리스트 요청
		public void		reqGetMyGuildInfo()
		{
			Account account = Account.instance;
			// Goes to the server only when Account reports the cached guild data as stale.
			// OnEnable resets that timer, so the first visit always refreshes.
			if (account.shouldUpdateGuildInfo())
			{
				account.reqGetMyGuildInfo(() => updateContents_MyGuildInfo(), true);
			}
			else
			{	//유효한경우, 리스트 정보 갱신
				updateContents_MyGuildInfo();
			}
		}


		//길드 가입/탈퇴 신청 리스트 요청
		public void		reqGetRequestedJoinList()
		{
			Account account = Account.instance;

			List<GuildMemberInfo> joinRequestUserList = account.joinRequestUserList;
			// The cached list is reused while it exists and is younger than requestUserUpdateTerm.
			// For example, with a term of 1 and a fetch 30 seconds ago, 0.5 < 1 keeps the cache;
			// after 2 minutes, a new request is made.
			if (null != joinRequestUserList && requestUserUpdateTerm > (TimeManager.serverTime - requestUpdateTime).TotalMinutes)
			{
				updateContents_JoinRequestUserList();
				return;
			}
			
			account.reqGetRequestJoinUserList(() =>
			{
				// The timestamp is stored only when the reply arrives, so a request that fails
				// leaves the cache marked as expired.
				requestUpdateTime = TimeManager.serverTime;
				updateContents_JoinRequestUserList();
			});
		}


		//길드원정보 확인
		public void		reqShowAvatarInfo(AvatarId avatarId)
		{
			// On failure, the retry callback is passed to the shared error handler, which is the
			// same handling every request in this class uses.
			SessionManager.instance.getOtherUserInfoByAvatarId(avatarId, (result, value, retryCallback) =>
				{
					if (SessionManager.isOK(result))
					{
						DialogMenuManager.instance.openUserInfo(value);
					}
					else
					{
						SessionManager.instance.requestErrorAction(result, retryCallback);
					}
				}
			);
		}


		//길드원 추방
		public void		reqDeportGuildMember(AccountId id)
		{
			Account account = Account.instance;
			Guild guild = account.guild;

			SessionManager.instance.banishGuild(account.id, guild.guildId, id, 
				(result, value, retryCallback) =>
				{
					if (SessionManager.isOK(result))
					{
						//채팅 서비스에 알림
						Account.instance.removeFromGuildMember(id);
						ChatManager.instance.sendGuildGUIMessage(GuildHistory.HistoryType.Deport, guild.guildId, id.ToString());
						updateContents();
					}
					else
					{
						SessionManager.instance.requestErrorAction(result, retryCallback);
					}
				}
			);
		}


		//길드 가입 승인
		public void				reqAcceptToGuildMember(GuildMemberInfo memberInfo)
		{
			Account account = Account.instance;
			Guild guild = account.guild;

			SessionManager.instance.acceptGuild(account.id, guild.guildId, memberInfo.accountId,
				(result, value, retryCallback) =>
				{
					if (SessionManager.isOK(result))
					{
						//채팅 서비스에 알림
						account.addToGuildMember(value);
						ChatManager.instance.sendGuildGUIMessage(GuildHistory.HistoryType.Join, guild.guildId, value.accountId.ToString());
						updateContents();
					}
					else
					{
						SessionManager.instance.requestErrorAction(result, retryCallback);
					}
				}
			);
		}


		//길드 가입 거절
		public void				reqRefuseToGuildMember(AccountId id)
		{
			Account account = Account.instance;
			Guild guild = account.guild;

			SessionManager.instance.refuseGuild(account.id, guild.guildId, id,
				(result, value, retryCallback) =>
				{
					if (SessionManager.isOK(result))
					{
						account.removeFromRequestUserList(id);
						updateContents();
					}
					else
					{
						SessionManager.instance.requestErrorAction(result, retryCallback);
					}
				}
			);
		}


		/// <summary>
		/// Runs only after the user confirms in the mark popup. The cash cost is booked locally,
		/// and the emblem is changed locally, only after the server accepts the change.
		/// </summary>
		public void				reqChangeGuildMark(string newMarkName, uint cost)
		{
			Account account = Account.instance;
			Guild guild = account.guild;
			SessionManager.instance.changeEmblem(account.id, guild.guildId, newMarkName, (result, value, retryCallback) =>
			{
				if (SessionManager.isOK(result))
				{
					ContentManager.instance.pushGameConfigToUse(ConsumableItemType.Value.Cash, cost);
					Account.instance.guild.setGuildMark(newMarkName);
					ChatManager.instance.sendGuildGUIMessage(GuildHistory.HistoryType.ChangeEmblem, guild.guildId, newMarkName);
					updateContents();
				}
				else
				{
					SessionManager.instance.requestErrorAction(result, retryCallback);
				}
			});
		}


		//길드장 위임
		public void				reqDelegationMaster(AccountId id, string nickName)
		{
			Account account = Account.instance;
			Guild guild = account.guild;

			SessionManager.instance.delegateMaster(account.id, guild.guildId, id, (result, value, retryCallback) =>
				{
					if (SessionManager.isOK(result))
					{
						// Only a leader handover is charged. Appointing a sub-leader through this
						// path costs nothing.
						if (DelegationType.Manager == currDelegationType)
						{
							uint cost = PropertyTable.getUint32("cost.guild.delegation.manager.cash");
							ContentManager.instance.pushGameConfigToUse(ConsumableItemType.Value.Cash, cost);
						}

						guild.delegateGuildManager(currDelegationType, id, nickName);
						ChatManager.instance.sendGuildGUIMessage(GuildHistory.HistoryType.AppointManager, guild.guildId, id.ToString());

						// After handing over leadership, the dialog closes instead of redrawing.
						gevClose();
					}
					else
					{
						SessionManager.instance.requestErrorAction(result, retryCallback);
					}
				}
			);
		}


		//부길드장 지명
		public void				reqDelegationSubMaster(AccountId id)
		{
			Account account = Account.instance;
			Guild guild = account.guild;

			// The fourth argument chooses the action: 1 here appoints, and reqDismissalSubManager
			// sends 0 to remove.
			SessionManager.instance.delegateSubMaster(account.id, guild.guildId, id, 1, (result, value, retryCallback) =>
				{
					if (SessionManager.isOK(result))
					{
						guild.delegateGuildManager(currDelegationType, id, string.Empty);
						ChatManager.instance.sendGuildGUIMessage(GuildHistory.HistoryType.AppointSubManager, guild.guildId, id.ToString());

						// Hides the delegation panel and drops its rows with their handlers, the
						// same cleanup that gevCloseDelegationPoup performs.
						for (int i = 0; i < delegationItems.Count; ++i)
							delegationItems[i].eventSelectDelegationTarget -= selectedDelegationTarget;

						guiDelegations.rootObject.SetActive(false);
						delegationItems.Clear();

						updateContents();
					}
					else
					{
						SessionManager.instance.requestErrorAction(result, retryCallback);
					}
				}
			);
		}


		//부길드장 지명 해제
		public void				reqDismissalSubManager(AccountId id)
		{
			Account account = Account.instance;
			Guild guild = account.guild;

			SessionManager.instance.delegateSubMaster(account.id, guild.guildId, id, 0, (result, value, retryCallback) =>
				{
					if (SessionManager.isOK(result))
					{
						Account.instance.guild.dismissalGuildManager(currDelegationType);
						ChatManager.instance.sendGuildGUIMessage(GuildHistory.HistoryType.ReleaseSubManager, guild.guildId, id.ToString());

						for (int i = 0; i < delegationItems.Count; ++i)
							delegationItems[i].eventSelectDelegationTarget -= selectedDelegationTarget;

						guiDelegations.rootObject.SetActive(false);
						delegationItems.Clear();

						updateContents();
					}
					else
					{
						SessionManager.instance.requestErrorAction(result, retryCallback);
					}
				}
			);
		}


		/// <summary>
		/// Sent only after the warning and the name check. On success, the dissolution message is
		/// sent before leaving the guild chat channel. Then local guild state and the saved
		/// last-guild settings are cleared.
		/// </summary>
		public void				reqDismissGuild()
		{
			Account account = Account.instance;
			Guild guild = account.guild;

			SessionManager.instance.disbandGuild(account.id, guild.guildId, (result, value, retryCallback) =>
				{
					if (SessionManager.isOK(result))
					{
						// The id is read into a local before resetGuild runs, so the message uses
						// the dissolved guild's id.
						int guildId = guild.guildId;
						ChatManager chatMgr = ChatManager.instance;
						chatMgr.sendGuildGUIMessage(GuildHistory.HistoryType.Dissolution, guildId, "Dissolution");
						chatMgr.leaveGuildChannel();
						account.resetGuild();

						if (SquareManager.hasInstance())
							SquareManager.instance.setForceLocalPlayerGuildInfo(string.Empty, string.Empty);

						AccountSettingManager accountSettingMgr = AccountSettingManager.instance;
						accountSettingMgr.setting.lastGuildId = 0;
						accountSettingMgr.setting.lastGuildName = string.Empty;
						accountSettingMgr.save(true);

						// Only the Ok action hides this dialog and opens guild creation; any other
						// action leaves the dialog as it is.
						CommonMessageBox.instance.showOk(L10n.getText("txt_msg_guild_dissmissed"), (actionType) =>
						{
							if (MessageBoxAction.Ok == actionType)
							{
								gameObject.SetActive(false);
								DialogMenuManager.instance.openGuildEstablish(true);
							}
						});
					}
					else
					{
						SessionManager.instance.requestErrorAction(result, retryCallback);
					}
				}
			);
		}


		/// <summary>
		/// Updates the local notice only after the server accepts it, then redraws the info pane
		/// with the new text.
		/// </summary>
		public void		reqChangeNotice(string newNotice)
		{
			Account account = Account.instance;
			Guild guild = account.guild;

			SessionManager.instance.changeNotice(account.id, guild.guildId, newNotice, (result, value, retryCallback) =>
				{
					if (SessionManager.isOK(result))
					{
						guild.changeNotice(newNotice);
						ChatManager.instance.sendGuildGUIMessage(GuildHistory.HistoryType.ChangeNotice, guild.guildId, newNotice);
						updateGuildInfo();
					}
					else
					{
						SessionManager.instance.requestErrorAction(result, retryCallback);
					}
				}
			);
		}


		public void		reqChangeIntroduction(string newIntroduction)
		{
			Account account = Account.instance;
			Guild guild = account.guild;

			SessionManager.instance.changeIntroduction(account.id, guild.guildId, newIntroduction, (result, value, retryCallback) =>
				{
					if (SessionManager.isOK(result))
					{
						guild.changeIntroduction(newIntroduction);
						ChatManager.instance.sendGuildGUIMessage(GuildHistory.HistoryType.ChangeIntroduction, guild.guildId, newIntroduction);
						updateGuildInfo();
					}
					else
					{
						SessionManager.instance.requestErrorAction(result, retryCallback);
					}
				}
			);
		}


		/// <summary>
		/// The toggle is changed only after the server accepts the new applyType. A failed request
		/// leaves the toggle showing the old setting.
		/// </summary>
		public void		reqToggleAutoAccept(byte currType)
		{
			Account account = Account.instance;
			SessionManager.instance.changeApplyType(account.id, account.guild.guildId, currType,
				(result, value, retryCallback) =>
				{
					if (SessionManager.isOK(result))
					{
						account.guild.setAcceptType(currType);
						guiAcceptMembers.autoAccept.Set(currType == 1, false);
					}
					else
					{
						SessionManager.instance.requestErrorAction(result, retryCallback);
					}
				}
			);
		}
		#endregion



		#region GUI Events
		/// <summary>
		/// Listeners are notified before the dialog is deactivated, which also triggers OnEnable's
		/// reset when it is shown again.
		/// </summary>
		public void		gevClose()
		{
			eventClosePopup();
			gameObject.SetActive(false);
		}


		/// <summary>
		/// Each main-tab handler first drops any unsaved edit. Clicking the tab that is already
		/// active does nothing else, so it causes no redraw or request.
		/// </summary>
		public void		gevTabGuildMember()
		{
			setDisableEditMode();

			if (MainTabType.GuildMember == mainTabType)
				return;
			mainTabType = MainTabType.GuildMember;

			updateContents();
		}


		public void		gevTabAcceptMember()
		{
			setDisableEditMode();

			if (MainTabType.AcceptMember == mainTabType)
				return;
			mainTabType = MainTabType.AcceptMember;

			// Entering the request tab always resets the order to newest first. The sort icon is
			// flipped vertically for that order.
			acceptJoinShowAccessOrder = true;
			guiAcceptMembers.sortOrder.flip = (acceptJoinShowAccessOrder ? UIBasicSprite.Flip.Vertically : UIBasicSprite.Flip.Nothing);

			updateContents();
		}


		public void		gevTabGuildMark()
		{
			setDisableEditMode();

			if (MainTabType.GuildMark == mainTabType)
				return;
			mainTabType = MainTabType.GuildMark;

			updateContents();
		}


		public void		gevSubTabNotice()
		{
			setDisableEditMode();

			if (SubTabType.OffcialNotice == subTabType)
				return;
			subTabType = SubTabType.OffcialNotice;

			updateGuildInfo();
		}


		public void		gevSubTabIntroduction()
		{
			setDisableEditMode();

			if (SubTabType.GuildIntroduction == subTabType)
				return;
			subTabType = SubTabType.GuildIntroduction;

			updateGuildInfo();
		}


		/// <summary>
		/// Toggles edit mode. When leaving edit mode, it validates the typed text and sends it. The
		/// pane is already back in view mode when checks run, so a rejected text is dropped and the
		/// stored text stays shown.
		/// </summary>
		public void		gevEditContents()
		{
			editMode = !editMode;
			setEditMode(editMode);
			if (!editMode)
			{
				string newText = guiGuildInfo.editInput.value;
				Guild guild = Account.instance.guild;
				if (SubTabType.OffcialNotice == subTabType)
				{
					// Unchanged text sends no request. For example, a 49-character notice fails
					// the 48 limit below, and text containing a prohibited word is rejected after
					// the length check.
					if (0 == newText.CompareTo(guild.guildInfo.notice))
						return;

					if (GUIDE_NOTICE_MAX < newText.Length)
					{
						CommonMessageBox.instance.showOk(L10n.getText("txt_ui_guild_notice_guide"), null);
						return;
					}
					else if (ProhibitedWordTable.isContainProhibitedWord(newText))
					{
						CommonMessageBox.instance.showOk(L10n.getText("txt_msg_name_prohibited"), null);
						return;
					}

					reqChangeNotice(guiGuildInfo.editInput.value);
				}
				else
				{
					if (0 == newText.CompareTo(guild.guildInfo.introduction))
						return;	
					
					if (GUIDE_INTRODUCTION_MAX < newText.Length)
					{
						CommonMessageBox.instance.showOk(L10n.getText("txt_ui_guild_introduction_guide"), null);
						return;
					}
					else if (ProhibitedWordTable.isContainProhibitedWord(newText))
					{
						CommonMessageBox.instance.showOk(L10n.getText("txt_msg_name_prohibited"), null);
						return;
					}

					reqChangeIntroduction(guiGuildInfo.editInput.value);
				}
			}
		}


		/// <summary>
		/// Clears any earlier target, so the confirm button stays inert until a row is picked in
		/// the new list.
		/// </summary>
		public void		gevDelegateMainManager()
		{
			setDisableEditMode();
			delegationTarget = null;

			Account account = Account.instance;
			if (!account.isGuildManager)
			{
				CommonMessageBox.instance.showOk(L10n.getText("txt_msg_guild_manager_only"), null);
				return;
			}

			updateManagerDelegation(DelegationType.Manager);
		}


		public void		gevDelegateSubManager()
		{
			setDisableEditMode();
			delegationTarget = null;

			Account account = Account.instance;
			if (!account.isGuildManager)
			{
				CommonMessageBox.instance.showOk(L10n.getText("txt_msg_guild_manager_only"), null);
				return;
			}

			updateManagerDelegation(DelegationType.SubManager);
		}


		public void		gevDismissGuild()
		{
			setDisableEditMode();

			Account account = Account.instance;
			if (!account.isGuildManager)
			{
				CommonMessageBox.instance.showOk(L10n.getText("txt_msg_guild_manager_only"), null);
				return;
			}

			CommonMessageBox.instance.showYesNo(L10n.getText("txt_msg_guild_warning_dismiss"), (clickType) =>
				{
					if (MessageBoxAction.Yes == clickType)
						showConfirmByInputGuildName();
				}
			);
		}


		public void		gevToggleAutoAccept()
		{
			GuildInfo guildInfo = Account.instance.guild.guildInfo;
			// Flips the setting: an applyType of 0 sends 1, and any other value sends 0.
			byte currType = (byte)(0 == guildInfo.applyType ? 1 : 0);
			reqToggleAutoAccept(currType);
		}


		/// <summary>
		/// Re-sorts and rebuilds from the cached list without contacting the server.
		/// </summary>
		public void		gevToggleSortOrder()
		{	//가입 신청 리스트 정렬 순서 변경
			acceptJoinShowAccessOrder = !acceptJoinShowAccessOrder;
			guiAcceptMembers.sortOrder.flip = (acceptJoinShowAccessOrder ? UIBasicSprite.Flip.Vertically : UIBasicSprite.Flip.Nothing);

			updateContents_JoinRequestUserList();
		}


		//길두장 위임 관련
		public void		gevCloseDelegationPoup()
		{
			// Detaches the rows' handlers and forgets them. The grid objects remain until the next
			// updateManagerDelegation clears them.
			guiDelegations.rootObject.SetActive(false);

			for (int i = 0; i < delegationItems.Count; ++i)
				delegationItems[i].eventSelectDelegationTarget -= selectedDelegationTarget;
			delegationItems.Clear();
		}


		/// <summary>
		/// The cost is read for both modes but is shown and charged only for a leader handover,
		/// which goes through the pay box. Sub-leader appointment and dismissal use a plain yes/no
		/// box instead.
		/// </summary>
		public void		gevConfirmDelegation()
		{
			if (null == delegationTarget)
				return;

			PaymentMethod paymentType = PaymentMethod.Cash;
			uint cost = PropertyTable.getUint32("cost.guild.delegation.manager.cash");

			string confirmTitle = string.Empty;
			string confirmContents = string.Empty;

			if (DelegationType.Manager == currDelegationType)
			{
				confirmTitle = L10n.getText("txt_ui_guild_delegation_manager");
				confirmContents = string.Format(L10n.getText("txt_msg_guild_delegation_manager"), delegationTarget.nickname, L10n.toIntString<int>((int)cost));
				CommonPayBox.instance.purchaseTextOnly(paymentType, cost, confirmTitle, confirmContents, (clickType) =>
					{
						if (PaymentMessageBoxAction.Buy == clickType)
							reqDelegationMaster(delegationTarget.accountId, delegationTarget.nickname);
					}, null
				);
			}
			else if (DelegationType.SubManager == currDelegationType)
			{
				GuildInfo guildInfo = Account.instance.guild.guildInfo;
				// The selected member's current role decides whether the action is a dismissal or
				// an appointment; this matches the label chosen in selectedDelegationTarget.
				if (guildInfo.subMaster == delegationTarget.accountId)
				{
					guiDelegations.buttonLabel.text = L10n.getText("txt_ui_dissmisal");
					confirmContents = string.Format(L10n.getText("txt_msg_guild_dismissal_submanager"), delegationTarget.nickname);
					CommonMessageBox.instance.showYesNo(confirmContents, (clickType) =>
						{
							if (MessageBoxAction.Yes == clickType)
								reqDismissalSubManager(delegationTarget.accountId);
						}
					);
				}
				else
				{
					guiDelegations.buttonLabel.text = L10n.getText("txt_ui_appointment");
					confirmContents = string.Format(L10n.getText("txt_msg_guild_delegation_submanager"), delegationTarget.nickname);
					CommonMessageBox.instance.showYesNo(confirmContents, (clickType) =>
						{
							if (MessageBoxAction.Yes == clickType)
								reqDelegationSubMaster(delegationTarget.accountId);
						}
					);
				}
			}
		}
		#endregion



		#region Inner enum & struct
		public enum DelegationType
		{
			Manager,
			SubManager,
			/// <summary>
			/// An alias with the same value as Manager, so both names compare equal.
			/// </summary>
			Master = Manager,
		}
		#endregion



		#region Inner Classes
		private enum MainTabType
		{
			GuildMember,
			AcceptMember,
			GuildMark,
		}

		private enum SubTabType
		{
			OffcialNotice,
			GuildIntroduction,
		}

		/// <summary>
		/// Its toggles are indexed by the integer value of SubTabType, with the notice first and
		/// the introduction second.
		/// </summary>
		[Serializable] private struct GUIGuildInfo
		{
			public UIToggle[] toggles;
			public UILabel guildInfoContents;
			public UIInput editInput;
			public UILabel editButtonName;
		}

		[Serializable] public struct GUIAcceptMembers
		{
			public GameObject rootObject;
			public GridController gridCtrl;
			public UIScrollView scrollView;
			public UILabel requestCount;		//신청 개수
			public UISprite sortOrder;
			public UIToggle autoAccept;			//자동수락 토글
		}

		[Serializable] public struct GUIDelegation
		{
			public GameObject rootObject;
			public UILabel title;
			public UILabel buttonLabel;
			public GridController gridCtrl;
			public UIScrollView scrollView;
		}
		#endregion
	}
}
