/*
 * Fills one reward row with an item icon, a grade sprite, a count and a text, taken from an
 * attendance template or from a consumable template with a preformatted amount.
 */
using UnityEngine;

using Schemas;

namespace Pelteto
{
	public class AttendanceAndPvPRewardItem : MonoBehaviour
	{
		[SerializeField]
		private GUIAttandanceAndPvPRewardItem guiLinker;

		public void updateContents(AttendanceRewardTemplate template)
		{
			// The icon comes from the consumable item entry of the template's item code, while the
			// count comes from the attendance template.
			Schemas.consumable_item_t itemInfo = ConsumableItemTable.instance.getTemplate(template.itemCode).entry;
			
			guiLinker.icon.atlas = ResourceManager.instance.loadAtlas(itemInfo.atlas_name);
			guiLinker.icon.spriteName = itemInfo.icon_name;

			guiLinker.grade.spriteName = ContentHelper.Item.getGradeSpriteName(template.itemCode);
			guiLinker.count.text = L10n.toIntString(template.itemCount);
			guiLinker.message.text = L10n.getDataCodeName(template.itemCode);
		}

		public void updateContents(ConsumableItemTemplate itemTemp, string amount)
		{
			guiLinker.icon.atlas = ResourceManager.instance.loadAtlas(itemTemp.entry.atlas_name);
			guiLinker.icon.spriteName = itemTemp.entry.icon_name;

			guiLinker.grade.spriteName = ContentHelper.Item.getGradeSpriteName( itemTemp.consumableItemCode);
			guiLinker.count.text = amount;
			guiLinker.message.text = L10n.getDataCodeName( itemTemp.consumableItemCode);
		}

		/// <summary>
		/// The raid variant leaves the count label empty and shows the whole amount text in the
		/// message label instead of the item name.
		/// </summary>
		public void updateContentsRaidRankReward(ConsumableItemTemplate itemTemp, string amount)
		{
			guiLinker.icon.atlas = ResourceManager.instance.loadAtlas(itemTemp.entry.atlas_name);
			guiLinker.icon.spriteName = itemTemp.entry.icon_name;

			guiLinker.grade.spriteName = ContentHelper.Item.getGradeSpriteName(itemTemp.consumableItemCode);
			guiLinker.count.text = string.Empty;
			guiLinker.message.text = amount;
		}
	}
}
