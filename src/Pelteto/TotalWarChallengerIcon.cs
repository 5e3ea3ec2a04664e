/*
 * One selectable challenger slot. setChallengerInfo stores the slot index and shows the win reward
 * and difficulty from the target table entry for that index. The name comes either from a player's
 * nickname or from a localized bot team name looked up by difficulty. Tapping the slot passes the
 * stored index to selectChallenger when one is assigned.
 */
using UnityEngine;

using Pelteto;

namespace Pelteto
{
	public class TotalWarChallengerIcon : MonoBehaviour {

		[SerializeField]
		private TotalWarChallengerInfo guiLinker;
		public dSelectChallenger selectChallenger;
		public delegate void dSelectChallenger (int index);

		private int _index;

		public void setChallengerInfo(int index)
		{
			_index = index;

			DataCode.Value targetCode = TotalWarTargetCode.makeCode (_index);
			TotalWarTargetTemplate targetTemplate = TotalWarTargetTable.instance.getTemplate (targetCode);

			// The reward item's atlas and icon come from the consumable item entry named by the
			// target's win reward.
			ConsumableItemTemplate itemTemplate = ConsumableItemTable.instance.getTemplate (targetTemplate.winRewardItem);
			guiLinker.rewardIcon.atlas = MonoSingleton<ResourceManager>.instance.loadAtlas (itemTemplate.atlasName);
			guiLinker.rewardIcon.spriteName = itemTemplate.entry.icon_name;
			guiLinker.rewardAmount.text = targetTemplate.winRewardAmount.ToString ();

			guiLinker.difficultyIcon.spriteName = targetTemplate.targetDifficultyIcon;
			guiLinker.difficultyLabel.text = targetTemplate.targetDifficultyLabel;
		}

		public void setChallengerName(Protocol.TotalwarAccountInfo accountInfo)
		{
			guiLinker.name.text = accountInfo.nickname;
		}

		public void setChallengerBotName(byte difficulty)
		{
			uint groupIndex = TotalWarBotGroupTable.instance.getGroupIndexByDiffuculty (difficulty);
			// The bot name is that of member 1 of the group found for the difficulty.
			DataCode.Value teamCode = TotalWarBotGroupCode.getTotalWarBotGroupCode (groupIndex, 1);

			guiLinker.name.text = L10n.getDataCodeName (teamCode);
		}

		public void gevOpenChallengerPopup()
		{
			if (null != selectChallenger) {
				selectChallenger (_index);
			}
		}
	}
}
