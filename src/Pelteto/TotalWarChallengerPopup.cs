/*
 * Popup for starting a total war fight against the target held by the supporter manager.
 * setChallenger shows the charge and ticket counts and builds one team icon per stand from the
 * target's teams. The go button first checks that the player's own party is full and saves it if
 * changed. It then spends either a free charge or, after a purchase prompt, a ticket before asking
 * the server to start and launching the battle.
 */
using UnityEngine;
using System.Collections.Generic;

using Pelteto;

namespace Pelteto
{
	public class TotalWarChallengerPopup : MonoBehaviour {

		[SerializeField]
		private UILabel _challengerName;
		[SerializeField]
		private Transform[] _teamStand;
		[SerializeField]
		private UILabel _totalWarChargeCount;
		[SerializeField]
		private UILabel _totalWarTicketCount;

		private Account _account;
		private GameObject[] _teamIconObjects;
		private TotalWarTeamIcon[] _teamIcons;
		private SupporterManager _supporterManager;

		void Awake()
		{
			_account = Singleton<Account>.instance;

			// Both icon arrays are sized to the stand count, so they can be indexed by stand.
			int count = _teamStand.Length;
			_teamIconObjects = new GameObject[count];
			_teamIcons = new TotalWarTeamIcon[count];

			_supporterManager = Singleton<SupporterManager>.instance;

			GUIDepthObject depth = gameObject.GetComponent<GUIDepthObject>();
			depth.closeEvent = gevClose;
		}

		public void setTotalWarLobby(DialogTotalWarLobby lobby)
		{
		}

		public void setChallenger(int index)
		{
			// The charge count is shown against a fixed maximum of 10.
			_totalWarChargeCount.text = string.Format ("{0}/{1}", _account.totalwarTicketChargeCount, 10);
			_totalWarTicketCount.text = _account.totalwarTicket.ToString ();

			setTeamIcons (index);
		}

		private void setTeamIcons(int index)
		{
			for (int i = 0, imax = _teamStand.Length; i < imax; ++i) {
				_teamIcons [i] = GUIObject.activate<TotalWarTeamIcon> (ref _teamIconObjects[i], "TotalWarTeamIcon", _teamStand [i]); 
			}

			setTotalWarGroup (_supporterManager.targetTotalWarInfo);
		}

		private void setTotalWarGroup(Protocol.TotalWarUserInfo totalWarInfo)
		{	
			_challengerName.text = totalWarInfo.nickname;

			// Covers each party type from TotalWarParty1 up to but not including TotalWarParty4,
			// with index 0 to 2 picking teamMembers1 to 3, so at least three stands are needed.
			for (PartyType type = PartyType.TotalWarParty1; type < PartyType.TotalWarParty4; ++type) {
				int index = (int)type - (int)PartyType.TotalWarParty1;

				List<Protocol.BaseSupporterInfo> members = null;

				switch (index) {
				case 0:
					members = totalWarInfo.teamMembers1;
					break;
				case 1:
					members = totalWarInfo.teamMembers2;
					break;
				case 2:
					members = totalWarInfo.teamMembers3;
					break;
				}

				_teamIcons [index].setOtherUserAvatars (type, members);
			}
		}

		private void goToTotalWar()
		{
			// With no free charge left a ticket is required, and starting proceeds only if the
			// user chooses buy in the pay box.
			if (_account.hasEnoughTotalWarChargeCount () == false) {
				if (_account.hasEnoughTotalWarTicket () == false) {
					MonoSingleton<CommonMessageBox>.instance.showOk (L10n.getText ("txt_msg_totalwar_empty_ticket"));
					return;
				}

				MonoSingleton<CommonPayBox>.instance.purchaseTextOnly (PaymentMethod.TotalTicket, 1
					, L10n.getText("txt_ui_totalwar_use_ticket")
					, L10n.getText("txt_msg_totalwar_use_ticket")
					, action => {
						if(action == PaymentMessageBoxAction.buy) startTotalWar ();
					});
			}
			else {
				startTotalWar ();
			}
		}

		private void startTotalWar()
		{
			MonoSingleton<SessionManager>.instance.startTotalwar (Singleton<Account>.instance.id, (AccountId)_supporterManager.targetTotalWarInfo.accountId, (requestResultCode, value, retryCallback) => {
				// Only on success is the local group set to fight, the ticket use and its local
				// time recorded, and the game started; failures go to the session manager's error
				// handling with the retry callback.
				if (SessionManager.isOK (requestResultCode)) {
					_supporterManager.setLocalTotalWarGroupToFight();

					_account.useTotalWarTicket ();
					_account.totalwarTicketUseTime = TimeManager.serverTimeUTC.ToLocalTime ();

					DataCode.Value townCode = (DataCode.Value)852623633;
					MonoSingleton<GameManager>.instance.playGame (townCode, false, TeamType.none);
				}
				else {
					MonoSingleton<SessionManager>.instance.requestErrorAction (requestResultCode, retryCallback);
				}
			});
		}


		public void gevGoTotalWar()
		{
			// If the party isn't full, confirming the message closes this popup and opens the
			// editor on the party that is not full.
			if (_supporterManager.isTotalWarPartyFull () == false) {
				MonoSingleton<CommonMessageBox>.instance.showOk (L10n.getText ("txt_msg_totalwar_check_member_count"), action => {
					if (action == MessageBoxAction.confirm) {
						gevClose ();
						MonoSingleton<DialogMenuManager>.instance.openTotalWarEditParty (_supporterManager.getTotalWarPartyIsNotFull ());
					}
				});
				return;
			}

			if (_supporterManager.isTotalWarPartyChanged () == true) {
				// Unsaved party changes are saved first, and the flow continues in the save
				// callback.
				_supporterManager.reqSaveTotalWarParty (() => {
					goToTotalWar ();
				});
			}
			else {
				goToTotalWar ();
			}
		}

		public void gevClose()
		{
			gameObject.SetActive (false);
		}
	}
}
