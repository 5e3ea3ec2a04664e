/*
 * Manages one pending raid or friendly-duel invitation and the clickable mark that announces it.
 * All state is static: invitedTime holds the expiry (DateTime.MinValue means none), invitationInfo
 * holds the message, _instance the lazily loaded mark and _checkCoroutine the timeout poller,
 * which runs on GameManager. invited and dualInvited either send a rejection through ChatManager
 * or store the invitation, start the poller and announce it. The poller shows or hides the mark to
 * suit the current menu until about a minute has passed. Clicking the mark opens an accept/reject
 * box whose callbacks lead to the raid lobby or the duel matcher, with a prompt to exit fishing
 * first when needed.
 */
using System;
using System.Collections;
using UnityEngine;
using Pelteto.Protocol;

namespace Pelteto
{
	public class InvitationMark : MonoBehaviour
	{
		[SerializeField] private UISprite	icon;
		[SerializeField] private UILabel	labelRaid;
		[SerializeField] private UILabel	labelFriendlyDual;

		/// <summary>
		/// Lifetime in seconds for both raid and duel invitations, used for invitedTime and for the
		/// poller's deadline.
		/// </summary>
		const float							SECOND_TO_INVITE_RAID = 60f;

		static DateTime						invitedTime;
		static InvitationMessageInfo		invitationInfo;
		static InvitationMark				_instance;
		static Coroutine					_checkCoroutine;

		public static void invited(InvitationMessageInfo info)
		{
			// Raid invitations are taken outside multiplay, or inside it once the PlayManager's
			// play has finished.
			bool query = (MonoSingleton<SceneManager>.instance.isMultiPlay == false) ||
						 (MonoSingleton<PlayManager>.hasInstance() && MonoSingleton<PlayManager>.instance.isFinished);
			if (query == false)
			{
				rejectRaid(info, InvitationRejectReason.MultiPlaying);
				return;
			}
			if (MonoSingleton<MatchingManager>.instance.isConnected())
			{
				rejectRaid(info, InvitationRejectReason.AlreadyEntered);
				return;
			}
			// A second invitation during a live one is rejected with AlreadyInviting, which leaves
			// the existing invitedTime untouched.
			if (isInviting())
			{
				rejectRaid(info, InvitationRejectReason.AlreadyInviting);
				return;
			}
			int level = (int)Singleton<Account>.instance.activeAvatar.currentLevel;
			// isRaidableLevel sends the LowLevel rejection itself, so this branch only returns.
			if (isRaidableLevel(info, level) == false)
			{
				return;
			}

			// Clears any earlier expiry and poller before the new invitation replaces them.
			hideMark(true);

			invitedTime = DateTime.Now.AddSeconds(SECOND_TO_INVITE_RAID);
			invitationInfo = info;
			_checkCoroutine = MonoSingleton<GameManager>.instance.StartCoroutine(doCheckTimeout());

			if (canShow())
			{
				showMark();
			}

			DataCode.Value	raidCode	= invitationInfo.asRaidCode;

			string	raidTextCode	= L10n.getDataCodeName(raidCode);
			string	nickName		= string.Format(Colors.accountNameColor, invitationInfo.fromNickname);
			string	message			= string.Format(L10n.getText(L10n.Key.txt_msg_raid_invitation), nickName, raidTextCode);

			AlertMessage.showBottomMessage(message, Color.white, 1f);
			MonoSingleton<ChatManager>.instance.addUserMessage(message, true);
		}

		public static void inviteCancelled(String fromNickname)
		{
			hideMark(true);

			if (MonoSingleton<CommonMessageBox>.hasInstance())
			{
				MonoSingleton<CommonMessageBox>.instance.hide(1);
			}
		}

		public static void inviteRejected(RejectMessageInfo info)
		{
			MonoSingleton<MultiPlayRaidManager>.instance.invitationRejected(info);
		}

		public static void dualInvited(InvitationMessageInfo info)
		{
			// Unlike raids, duels are refused in any multiplay scene whether or not play has
			// finished, and no level check is made.
			bool query = (MonoSingleton<SceneManager>.instance.isMultiPlay == false);
			if (query == false)
			{
				rejectDual(info, InvitationRejectReason.MultiPlaying);
				return;
			}
			if (MonoSingleton<MatchingManager>.instance.isConnected())
			{
				rejectDual(info, InvitationRejectReason.AlreadyEntered);
				return;
			}
			if (isInviting())
			{
				rejectDual(info, InvitationRejectReason.AlreadyInviting);
				return;
			}

			hideMark(true);

			invitedTime = DateTime.Now.AddSeconds(SECOND_TO_INVITE_RAID);
			invitationInfo = info;
			_checkCoroutine = MonoSingleton<GameManager>.instance.StartCoroutine(doCheckTimeout());

			if (canShow())
			{
				showMark();
			}

			string	nickName		= string.Format(Colors.accountNameColor, invitationInfo.fromNickname);
			string	message			= string.Format(L10n.getText(L10n.Key.txt_msg_friendlydual_invitation_1), nickName);
			
			AlertMessage.showBottomMessage(message, Color.white, 1f);
			MonoSingleton<ChatManager>.instance.addUserMessage(message, true);
		}

		public static void dualInviteCancelled(String fromNickname)
		{
			hideMark(true);

			if (MonoSingleton<CommonMessageBox>.hasInstance())
			{
				MonoSingleton<CommonMessageBox>.instance.hide(1);
			}
		}

		/// <summary>
		/// Does nothing without a pending invitation or a GUI parent; the prefab is loaded once and
		/// reused on later calls.
		/// </summary>
		public static void showMark()
		{
			if (isInviting() == false)
			{
				return;
			}

			Transform guiParent = getGuiParent();
			if (guiParent == null)
			{
				return;
			}

			if (_instance == null)
			{
				_instance = loadPrefab(guiParent);
			}
			
			_instance.show();
		}

		/// <summary>
		/// With true, ends the invitation by resetting invitedTime and stopping the poller; with
		/// false, only hides the mark, so the poller can show it again later.
		/// </summary>
		public static void hideMark(bool resetInvitedTime = true)
		{
			if (resetInvitedTime == true)
			{
				invitedTime = DateTime.MinValue;
				if (_checkCoroutine != null)
				{
					MonoSingleton<GameManager>.instance.StopCoroutine(_checkCoroutine);
					_checkCoroutine = null;
				}
			}

			if (_instance != null)
			{
				_instance.show(false);
			}
		}

		static InvitationMark loadPrefab(Transform parent)
		{
			GameObject prefab = MonoSingleton<ResourceManager>.instance.loadGuiPrefab("invitation_mark");
			GameObject newObject = parent.gameObject.AddChild(prefab);
			return newObject.GetComponent<InvitationMark>();
		}

		/// <summary>
		/// True until the expiry; DateTime.MinValue makes it false at any current time.
		/// </summary>
		static bool isInviting()
		{
			return DateTime.Now < invitedTime;
		}

		/// <summary>
		/// The mark may appear only in these menus, and in the lobby only when the scene is the
		/// square.
		/// </summary>
		static bool canShow()
		{
			SceneSubType	t = MonoSingleton<DialogMenuManager>.instance.currnetMenu;
			return ( (t == SceneSubType.Lobby 				&& MonoSingleton<SceneManager>.instance.isSquare )	||
					(t == SceneSubType.FishingMenu ) 										||
					(t == SceneSubType.WorldMapMenu ) 										||
					(t == SceneSubType.DailyWorldMapMenu ) 									||
					(t == SceneSubType.DailyDungeonsMenu ) 									||
					(t == SceneSubType.BattleMenu) ) ;
		}

		/// <summary>
		/// Prefers the HUD's invitation parent, then the lobby dialog's, and otherwise returns
		/// null.
		/// </summary>
		static Transform getGuiParent()
		{
			if (MonoSingleton<HudController>.hasInstance())
			{
				return MonoSingleton<HudController>.instance.invitationParent;
			}
			if (DialogLobby.instance != null)
			{
				return DialogLobby.instance.invitationParent;
			}
			return null;
		}

		static IEnumerator doCheckTimeout()
		{
			// The deadline is measured in level-load time and is half a second short of the
			// lifetime: started at 10 s, it ends at 69.5 s, so the mark goes away just before
			// invitedTime runs out.
			float							deadline	= Time.timeSinceLevelLoad + SECOND_TO_INVITE_RAID - 0.5f;
			WaitForSeconds					waiting		= new WaitForSeconds(0.1f);
			// Every 0.1 s the mark follows the current menu; hideMark(false) keeps the invitation
			// alive while the mark is hidden.
			while (Time.timeSinceLevelLoad < deadline)
			{
				if (canShow())
				{
					showMark();
				}
				else
				{
					hideMark(false);
				}
				yield return waiting;
			}
			// The field is cleared first so that hideMark(true) does not stop the coroutine that
			// is running this code.
			_checkCoroutine = null;
			hideMark(true);
		}

		//----------------------------
		// instance members
		//----------------------------

		void show(bool on = true)
		{
			// Both labels are hidden first so only the one for this invitation's kind shows; if
			// the invitation is neither kind, no label shows and the icon keeps its previous
			// sprite.
			this.gameObject.SetActive(on);
			if (on)
			{
				this.labelRaid.gameObject.SetActive(false);
				this.labelFriendlyDual.gameObject.SetActive(false);
				if (invitationInfo.isForRaid)
				{
					this.icon.spriteName = "BTM_Raid";
					this.labelRaid.gameObject.SetActive(true);
				}
				else if (invitationInfo.isForDual)
				{
					this.icon.spriteName = "BTM_PVP";
					this.labelFriendlyDual.gameObject.SetActive(true);
				}
			}
		}

		/// <summary>
		/// Returns true when the account holds at least the raid's ticketCount; otherwise shows a
		/// yes/no box that opens the item shop on Yes, and returns false.
		/// </summary>
		bool checkRaidTicket(DataCode.Value raidCode)
		{
			Pelteto.RaidTemplate raidTemplate = RaidTable.instance.getTemplate(raidCode);
            if (Singleton<Account>.instance.raidTicket >= raidTemplate.ticketCount)
			{
				return true;
			}

            MonoSingleton<CommonMessageBox>.instance.showYesNo(L10n.getText(L10n.Key.txt_msg_not_enough_raid_ticket),
				(actionType) =>
				{
					if (actionType == MessageBoxAction.Yes)
					{
						MonoSingleton<DialogMenuManager>.instance.openShopMenu(ShopCategory.Item);
					}
				});
			return false;
		}

		/// <summary>
		/// With AlreadyInviting the stored invitation stays pending, so invitedTime is kept; any
		/// other reason ends it.
		/// </summary>
		static void rejectRaid(InvitationMessageInfo info, InvitationRejectReason reason)
		{
			MonoSingleton<ChatManager>.instance.sendRaidPartyRejectMessage(info.asRaidCode, info.asFromAccountId, reason);
			if (reason != InvitationRejectReason.AlreadyInviting)
			{
				invitedTime = DateTime.MinValue;
			}
		}

		static void rejectDual(InvitationMessageInfo info, InvitationRejectReason reason)
		{
			MonoSingleton<ChatManager>.instance.sendFriendlyDualRejectMessage(info.asFromAccountId, reason);
			if (reason != InvitationRejectReason.AlreadyInviting)
			{
				invitedTime = DateTime.MinValue;
			}
		}

		void acceptRaid()
		{
			// With too few tickets only the shop prompt appears; invitationAccepted has already
			// hidden the mark and reset the expiry.
			bool done = checkRaidTicket(invitationInfo.asRaidCode);
			if ( done == true )
			{
				hideMark(true);
				MonoSingleton<MultiPlayRaidManager>.instance.enterRaidLobby(invitationInfo.asRaidCode, invitationInfo.asFromAccountId, invitationInfo.lobbyKey);
				invitedTime = DateTime.MinValue;
			}
		}

		void acceptFriendlyDual()
		{
			// Sends the acceptance first, then opens the matcher under the UIRoot that contains
			// this mark.
			MonoSingleton<ChatManager>.instance.sendFriendyDualAcceptMessage(invitationInfo.asFromAccountId);

			UIRoot uiRoot = NGUITools.FindInParents<UIRoot>(this.gameObject);
			FriendlyDualMatcher.show(uiRoot, invitationInfo.asFromAccountId, invitationInfo.fromNickname, invitationInfo.asFromAvatarId);			
		}

		/// <summary>
		/// For a raid below the required level, an OK box appears and the invitation ends without
		/// calling either callback, and isRaidableLevel also sends a LowLevel rejection; an
		/// invitation of neither kind opens no box.
		/// </summary>
		void queryIfAccept(System.Action yesCallback, System.Action rejectCallback)
		{
			string message	= null;
			string nickName	= string.Format(Colors.accountNameColor, invitationInfo.fromNickname);
			if (invitationInfo.isForRaid)
			{
				var raidCode = invitationInfo.asRaidCode;
				string	raidTextCode	= L10n.getDataCodeName(raidCode);

				if (isRaidableLevel(invitationInfo, (int)Singleton<Account>.instance.activeAvatar.currentLevel) == false)
				{
					MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText(L10n.Key.txt_msg_raid_level_low_active_player),
																	null);
					hideMark(true);
					return;
				}
				message = string.Format(L10n.getText(L10n.Key.txt_msg_raid_invitation), nickName, raidTextCode);
			}
			else if (invitationInfo.isForDual)
			{
				message = string.Format(L10n.getText(L10n.Key.txt_query_friendlydual_invitation_1), nickName);
			}
			else
			{
				return;

			}

			string	buttonYes		= L10n.getText(L10n.Key.txt_ui_accept);
			string	buttonNo		= L10n.getText(L10n.Key.txt_ui_reject);
			// Yes runs yesCallback; the third button, labelled reject, returns Another and runs
			// rejectCallback; the middle No button does nothing and leaves the invitation pending.
			// The 1 matches the value passed to hide in both cancel handlers.
			MonoSingleton<CommonMessageBox>.instance.showYesNoAnother(1, message,
					buttonYes, L10n.getText(L10n.Key.txt_ui_no), buttonNo,
					(action) =>
					{
						if (action == MessageBoxAction.Yes)
						{
							yesCallback();
						}
						else if (action == MessageBoxAction.Another)
						{
							rejectCallback();
						}
					});
		}

		void invitationAccepted()
		{
			// invitedTime is reset before acceptance, so a failed ticket check still ends the
			// invitation.
			hideMark(true);
			if (invitationInfo.isForRaid)
			{
				this.acceptRaid();
			}
			else if (invitationInfo.isForDual)
			{
				// For duels, the pet active-point warning comes first and acceptance continues in
				// its callback.
				MonoSingleton<ContentManager>.instance.petActivePointWarningPopup(false, () =>
														{
															this.acceptFriendlyDual();
														});
			}
		}

		void queryToCancelFishing(System.Action yesCallback)
		{
			string message = L10n.getText(L10n.Key.txt_msg_fishing_exit);

			MonoSingleton<CommonMessageBox>.instance.showYesNo(message,
				(action) =>
				{
					if (action == MessageBoxAction.Yes)
					{
						yesCallback();
					}
				});
		}

		/// <summary>
		/// Compares the level against the template's level_min; below it, sends a LowLevel
		/// rejection as a side effect and returns false.
		/// </summary>
		static bool isRaidableLevel(InvitationMessageInfo info, int level)
		{
			Pelteto.RaidTemplate		raidTemplate	= RaidTable.instance.getTemplate(info.asRaidCode);
			if (level < raidTemplate.level_min)
			{
				rejectRaid(info, InvitationRejectReason.LowLevel);
				return false;
			}
			return true;
		}

#region GUI callbacks
		public void gevClicked()
		{
			this.queryIfAccept(
								() =>
								{
									// Accepting while in the fishing menu first asks to exit
									// fishing, and acceptance goes ahead only after closeFishing
									// runs on Yes.
									bool query = (SceneSubType.FishingMenu != MonoSingleton<DialogMenuManager>.instance.currnetMenu);
									if (query)
									{
										invitationAccepted();
									}
									else
									{
										this.queryToCancelFishing(
										   () =>
										   {
											   MonoSingleton<FishingController>.instance.closeFishing();
											   invitationAccepted();
										   });
									}
								},
								() =>
								{
									// Rejecting ends the invitation locally, then tells the
									// inviter through the chat message that matches the invitation
									// kind.
									hideMark(true);
									if (invitationInfo.isForRaid)
									{
										rejectRaid(invitationInfo, InvitationRejectReason.Reject);
									}
									else if (invitationInfo.isForDual)
									{
										rejectDual(invitationInfo, InvitationRejectReason.Reject);
									}
								});
		}
#endregion
	}
}
