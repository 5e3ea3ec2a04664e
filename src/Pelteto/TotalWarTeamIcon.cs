/*
 * Displays one team as a row of mini avatar cards, one per stand. setAvatars shows the player's
 * own party and turns the background and collider on, so a tap opens the editor for that party
 * type. setOtherUserAvatars shows another user's list with both turned off. The stored party type
 * drives both the team label and which edit dialog opens.
 */
using UnityEngine;
using System.Collections.Generic;

using Pelteto;

namespace Pelteto
{
	public class TotalWarTeamIcon : MonoBehaviour {
		[SerializeField]
		private UILabel _teamName;
		[SerializeField]
		private Transform[] _avatarCardStand;
		[SerializeField]
		private UISprite _baseBG;
		[SerializeField]
		private BoxCollider _collider;

		private GameObject[] _avatarCardObjects;
		private AvatarCard[] _avatarCards;
		private PartyType _partyType;

		void Awake()
		{
			// Card arrays are sized to the stand count, so each stand index maps to one card slot.
			int count = _avatarCardStand.Length;
			_avatarCardObjects = new GameObject[count];
			_avatarCards = new AvatarCard[count];
		}

		public void setAvatars(PartyType partyType, RaidParty totalWarParty)
		{
			_partyType = partyType;

			setAvatarCards (totalWarParty);
			setTeamLabel ();
			_baseBG.enabled = true;
			_collider.enabled = true;
		}

		public void setOtherUserAvatars(PartyType partyType, List<Protocol.BaseSupporterInfo> supporterInfos)
		{
			_partyType = partyType;

			for (int i = 0, imax = _avatarCardStand.Length; i < imax; ++i) {
				// supporterInfos is indexed by stand, so it must hold at least as many entries as
				// there are stands.
				Supporter supporter = new Supporter (supporterInfos [i]);

				if (supporter == null) {
					if (null != _avatarCardObjects [i]) {
						_avatarCardObjects [i].SetActive (false);
					}
					continue;
				}

				_avatarCards [i] = GUIObject.activate<AvatarCard> (ref _avatarCardObjects[i], "AvatarCardMini", _avatarCardStand [i]);
				_avatarCards[i].setAvatarCard (supporter, false, _partyType, false);
			}

			setTeamLabel();
			_baseBG.enabled = false;
			_collider.enabled = false;
		}

		private void setTeamLabel()
		{
			// Party types 1, 2 and 3, normal or guild, give keys ending in first, second and
			// third; any other type looks up the bare prefix.
			string guiTagName = "txt_ui_totalwar_team_";
			switch (_partyType) {
			case PartyType.TotalWarParty1:
			case PartyType.GuildTotalWarParty1:
				guiTagName += "first";
				break;
			case PartyType.TotalWarParty2:
			case PartyType.GuildTotalWarParty2:
				guiTagName += "second";
				break;
			case PartyType.TotalWarParty3:
			case PartyType.GuildTotalWarParty3:
				guiTagName += "third";
				break;
			}

			_teamName.text = L10n.getText (guiTagName);
		}

		private void setAvatarCards(RaidParty totalWarParty)
		{
			for (int i = 0, imax = _avatarCardStand.Length; i < imax; ++i) {
				Supporter supporter = totalWarParty.getMember (i);

				// An empty slot hides any card already created there instead of destroying it.
				if (supporter == null) {
					if (null != _avatarCardObjects [i]) {
						_avatarCardObjects [i].SetActive (false);
					}
					continue;
				}

				_avatarCards [i] = GUIObject.activate<AvatarCard> (ref _avatarCardObjects[i], "AvatarCardMini", _avatarCardStand [i]);
				_avatarCards[i].setAvatarCard (supporter, false, _partyType, true);
			}
		}

		public void gevEditTeam()
		{
			if (!MonoSingleton<DialogMenuManager>.hasInstance ()) {
				return;
			}
			// Does nothing without a menu manager, or for a party type that is neither total war
			// nor guild total war.
			if (PartyDef.isTotalWarParty (_partyType)) {
				MonoSingleton<DialogMenuManager>.instance.openTotalWarEditParty (_partyType);
			} else if (PartyDef.isGuildTotalWarParty (_partyType)) {
				MonoSingleton<DialogMenuManager>.instance.openGuildTotalWarEditParty (_partyType);
			}
		}
	}
}
