/*
 * Shows one raid result row: an avatar card plus labels for level, name, EXP gained, raid rank
 * score and coins, with an EXP bar that animates on request.
 */
using Pelteto;
using UnityEngine;

namespace Pelteto
{
	[System.Serializable]
	public class RaidExpGainGUI
	{
		public UILabel levelLabel;
		public UILabel nameLabel;
		public UILabel expLabel;
		public AvatarExpProgressBar progresbar;
		public UILabel raidPoint;
		public UILabel coinAmount;
	}

	public class RaidExpGain : MonoBehaviour
	{
		[SerializeField] RaidExpGainGUI guiLinker;
		[SerializeField] Transform avatarCardRoot;

		GameObject _avatarCardObject;
		AvatarCard _avatarCard;

		AvatarBase _curAvatar = null;

		/// <summary>
		/// The card is created in Awake so that setAvatar can use it.
		/// </summary>
		private void Awake()
		{
			createAvatarCard();
		}

		public void setAvatar(AvatarBase avatar, Pelteto.Multi.RaidReward.PersonalReward reward)
		{
			_curAvatar = avatar;

			_avatarCard.setAvatarCard(avatar, false, PartyType.None, true);
			_avatarCard.enableLevelLabel(false);
			guiLinker.progresbar.initialize(avatar, false);

			guiLinker.expLabel.text = L10n.toIntString(reward.addExp);
			guiLinker.levelLabel.text = string.Format("Lv{0}", avatar.currentLevel);
			guiLinker.nameLabel.text = avatar.name;
            guiLinker.raidPoint.text = string.Format(L10n.getText("txt_ui_raid_rank_score") + ":{0}", L10n.toIntString(reward.point));
			guiLinker.coinAmount.text = L10n.toIntString(reward.coin);
		}

		public void setExpProgressbar()
		{
			// Runs the bar's gain animation as a coroutine on this object, with a callback that
			// re-applies the card for the same avatar. setAvatar must have run first.
			StartCoroutine(guiLinker.progresbar.gainExpProgressBar(_curAvatar, delegate { _avatarCard.setAvatarCard(_curAvatar, false, PartyType.None, true); }, null));
		}

		void createAvatarCard()
		{
			_avatarCard = GUIObject.activate<AvatarCard>(ref _avatarCardObject, "AvatarCardMini", avatarCardRoot);
		}
	}
}
