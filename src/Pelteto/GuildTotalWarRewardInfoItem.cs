/*
 * Renders one reward table row for either the cooperation or the competition rewards. Each update
 * method first fills a header: an icon with the reward's name, or a rank range text. It then calls
 * setRewarUI to place the slots for two or three rewards and showRewards to fill them from
 * ConsumableItemTable. The third slot appears only when the caller asks for the extra layout and
 * the row's template has a valid third reward.
 */
using System;

namespace Pelteto
{
	public class GuildTotalWarRewardInfoItem : UnityEngine.MonoBehaviour
	{
		[UnityEngine.SerializeField]
		private UISprite _itemIconSprite;
		[UnityEngine.SerializeField]
		private UILabel _itemIconLabel;
		[UnityEngine.SerializeField]
		private UILabel _rankLabel;
		[UnityEngine.SerializeField]
		private UISprite _reward1TypeSprite;
		[UnityEngine.SerializeField]
		private UILabel _reward1AmountLabel;
		[UnityEngine.SerializeField]
		private UISprite _reward2TypeSprite;
		[UnityEngine.SerializeField]
		private UILabel _reward2AmountLabel;
		[UnityEngine.SerializeField]
		private UISprite _reward3TypeSprite;
		[UnityEngine.SerializeField]
		private UILabel _reward3AmountLabel;

		public void updateCoopReward(GuildTotalWarCoopRewardTemplate template, bool showExtraReward)
		{
			this._itemIconSprite.gameObject.SetActive(true);
			this._rankLabel.gameObject.SetActive(false);
			this._itemIconSprite.spriteName = template.idleIconName;
			this._itemIconLabel.text = L10n.getDataCodeName(template.rewardCode);

			this.setRewarUI(showExtraReward);
			showRewards(template, showExtraReward);
		}

		public void updateCompeteReward(GuildTotalWarCompeteRewardTemplate template, bool showExtraReward)
		{
			this._itemIconSprite.gameObject.SetActive(false);
			this._rankLabel.gameObject.SetActive(true);
			var oneRankText = L10n.getText("txt_ui_guild_totalwar_rank_1");
			var toRank2Text = L10n.getText("txt_ui_guild_totalwar_rank_to_rank_2");
			var toEndText = L10n.getText("txt_ui_guild_totalwar_rank_to_end_1");
			var text = string.Empty;
			// Equality is checked first: min 5 and max 5 gives the single-rank text with 5. Min 11
			// with max UInt32.MaxValue gives the open-ended text from 11. Min 4 and max 10 gives
			// the range text with 4 and 10.
			if (template.rankMin == template.rankMax)
			{
				text = string.Format(oneRankText, L10n.toIntString<System.UInt32>(template.rankMin));
			}
			else if (template.rankMax == UInt32.MaxValue)
			{
				text = string.Format(toEndText, L10n.toIntString<System.UInt32>(template.rankMin));
			}
			else
			{
				text = string.Format(toRank2Text, L10n.toIntString<System.UInt32>(template.rankMin), L10n.toIntString<System.UInt32>(template.rankMax));
			}
			this._rankLabel.text = text;

			this.setRewarUI(showExtraReward);
			showRewards(template, showExtraReward);
		}

		/// <summary>
		/// Reward amounts are strings in the template. Slots 1 and 2 change only their sprite names
		/// and keep the atlas they already have.
		/// </summary>
		private void showRewards(GuildTotalWarCoopRewardTemplate template, bool showExtraReward)
		{
			var reward1Template = BaseDataTable<ConsumableItemTable, ConsumableItemTemplate, DataCode.Value>.instance.getTemplate(template.rewrd1Type);
			this._reward1TypeSprite.spriteName = reward1Template.entry.icon_name;
			this._reward1AmountLabel.text = L10n.toIntString<string>(template.reward1Amount);

			var reward2Template = BaseDataTable<ConsumableItemTable, ConsumableItemTemplate, DataCode.Value>.instance.getTemplate(template.rewrd2Type);
			this._reward2TypeSprite.spriteName = reward2Template.entry.icon_name;
			this._reward2AmountLabel.text = L10n.toIntString<string>(template.reward2Amount);

			// If the three-slot layout is requested but this template has no valid third reward,
			// the third slot that setRewarUI just showed is hidden again. The first two slots keep
			// their three-slot positions.
			if (showExtraReward && DataCode.isValid(template.rewrd3Type))
			{
				shouldShowExtraReward(template.rewrd3Type, template.reward3Amount);
			}
			else
			{
				this._reward3TypeSprite.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Same steps as the coop overload, applied to a competition template.
		/// </summary>
		private void showRewards(GuildTotalWarCompeteRewardTemplate template, bool showExtraReward)
		{

			var reward1Template = BaseDataTable<ConsumableItemTable, ConsumableItemTemplate, DataCode.Value>.instance.getTemplate(template.rewrd1Type);
			this._reward1TypeSprite.spriteName = reward1Template.entry.icon_name;
			this._reward1AmountLabel.text = L10n.toIntString<string>(template.reward1Amount);

			var reward2Template = BaseDataTable<ConsumableItemTable, ConsumableItemTemplate, DataCode.Value>.instance.getTemplate(template.rewrd2Type);
			this._reward2TypeSprite.spriteName = reward2Template.entry.icon_name;
			this._reward2AmountLabel.text = L10n.toIntString<string>(template.reward2Amount);

			if (showExtraReward && DataCode.isValid(template.rewrd3Type))
			{
				shouldShowExtraReward(template.rewrd3Type, template.reward3Amount);
			}
			else
			{
				this._reward3TypeSprite.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Both branches set the slot positions, so a reused row always takes the layout asked for.
		/// With the extra reward the first two slots sit at x -148 and 23; otherwise they sit at
		/// -128 and 114 and the third slot is hidden.
		/// </summary>
		private void setRewarUI(bool showExtraReward)
		{
			if (showExtraReward)
			{
				this._reward1TypeSprite.gameObject.transform.localPosition = new UnityEngine.Vector3(-148.0f, 0.0f, 0.0f);
				this._reward2TypeSprite.gameObject.transform.localPosition = new UnityEngine.Vector3(23.0f, 0.0f, 0.0f);
				this._reward3TypeSprite.gameObject.SetActive(true);
			}
			else
			{
				this._reward1TypeSprite.gameObject.transform.localPosition = new UnityEngine.Vector3(-128.0f, 0.0f, 0.0f);
				this._reward2TypeSprite.gameObject.transform.localPosition = new UnityEngine.Vector3(114.0f, 0.0f, 0.0f);
				this._reward3TypeSprite.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Unlike slots 1 and 2, the third slot loads its atlas from the item template's atlasName
		/// before setting the sprite. It shows the amount string as given, without passing it
		/// through L10n.toIntString.
		/// </summary>
		private void shouldShowExtraReward(DataCode.Value rewardCode, string amount)
		{
			this._reward3TypeSprite.gameObject.SetActive(true);
			var template = BaseDataTable<ConsumableItemTable, ConsumableItemTemplate, DataCode.Value>.instance.getTemplate(rewardCode);
			this._reward3TypeSprite.atlas = MonoSingleton<ResourceManager>.instance.loadAtlas(template.atlasName);
			this._reward3TypeSprite.spriteName = template.entry.icon_name;
			this._reward3AmountLabel.text = amount;
		}
	}
}
