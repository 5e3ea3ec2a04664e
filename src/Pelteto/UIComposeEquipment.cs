/*
 * Drives the equipment composition screen: Awake writes each composable grade's title and, if the
 * popup has no close callback yet, sets it to updateContents so shard counts refresh when the
 * popup closes. updateContents reads the account inventory for each mana shard type. The three gev
 * handlers each open the compose popup for one fixed item grade.
 */
using UnityEngine;

namespace Pelteto
{
	public class UIComposeEquipment : MonoBehaviour
	{
		/// <summary>
		/// Groups the title entries, the shard counters and the popup in one inspector-assigned
		/// structure.
		/// </summary>
		[SerializeField]
		private UIEquipment guiLink;
		//---------------------------------------------------
		// Methods.
		//---------------------------------------------------
		private void Awake()
		{
			int composableItemCount = guiLink.composableItems.Length;
			for(int i = 0; i < composableItemCount; ++i) {
				guiLink.composableItems[i].updateContents();
			}

			// Leaves an existing callback in place rather than overwriting it.
			if(null == guiLink.composeEquipPopup.onCloseTimeCallback) {
				// Initialize OnCloseTimeCallback.
				guiLink.composeEquipPopup.onCloseTimeCallback = updateContents;
			}
		}

		public void updateContents()
		{
			int materialItemCount = guiLink.materialItems.Length;
			for(int i = 0; i < materialItemCount; ++i) {
				guiLink.materialItems[i].updateAmount();
			}
		}

		private void tryCompose(ItemGrade.Value itemGrade)
		{
			guiLink.composeEquipPopup.setComposeGrade(itemGrade);
		}

		//---------------------------------------------------
		// GameEvent.
		//---------------------------------------------------
		public void gevComposeLegend()
		{
			tryCompose(ItemGrade.Value.Legend);
		}

		public void gevComposeArtifact()
		{
			tryCompose(ItemGrade.Value.Artifact);
		}

		public void gevComposeMasterpiece()
		{
			tryCompose(ItemGrade.Value.Masterpiece);
		}


        //===================================================
        // Internal Classes.
        //===================================================
        [System.Serializable]
        private struct UIComposableItem
		{
			public ItemGrade.Value grade;
			public UILabel title;

			public void updateContents()
			{
				// Builds the title as the grade name coloured with that grade's colour, followed
				// by the localized compose text.
				title.text = string.Format("{0} {1}",
						Colors.makeColorNGUIText(ItemGrade.getText(grade), Colors.getGradeColor(grade)),
						L10n.getText("txt_ui_compose_equipment"));
			}

		}
        /// <summary>
        /// Maps one mana shard type to its shard item code and shows the amount held.
        /// </summary>
        [System.Serializable]
        public struct UIMaterialItem
		{
			public ConsumableItemType.ManaShardType shardType;
			public UILabel amount;

			public void updateAmount()
			{
				// Weapon shards are the default, so any shard type other than armor or accessory
				// is counted as weapon shards.
				DataCode.Value shardCode = PropertyTable.weaponShardCode;
				if(ConsumableItemType.ManaShardType.ArmorManaShard == shardType) {
					shardCode = PropertyTable.armorShardCode;
				}
				else if(ConsumableItemType.ManaShardType.AccessoryManaShard == shardType) {
					shardCode = PropertyTable.accessoryShardCode;
				}

				int amountValue = Singleton<Account>.instance.inventory.getConsumeItemAmount(shardCode);
				amount.text = L10n.toIntString(amountValue);
			}
		}
        [System.Serializable]
        private struct UIEquipment
		{
			public UIComposableItem[] composableItems;
			public UIMaterialItem[] materialItems;
			public UIComposeEquipmentPopup composeEquipPopup;
		}

    }
}
