/*
 * On activation it titles the info bar and asks Account for costume info, with updateCostumeItem
 * as the callback. The rebuild clears the grid and adds an icon for each costume whose job matches
 * the active avatar. Clicking an icon opens the tooltip, and the tooltip's callback rebuilds the
 * list again.
 */
using System;
using UnityEngine;

namespace Pelteto
{
	/// <summary>
	/// Costume screen: the account's costumes for the active avatar's job, new ones marked.
	/// </summary>
	public class DialogCostume : DialogBase
	{
		[Serializable]
		public struct GUICostume
		{
			public GridController gridCtrl;
			public UIScrollView scrollView;
			public GameObject emptyLabel;
			public ToolTipController toolTipController;
		}

		public GUICostume guiLinker;

		public override void onActivateDialogMenu()
		{
			base.onActivateDialogMenu();
			base.init(L10n.getText("txt_ui_costume"), gameObject);
			Singleton<Account>.instance.reqCostumeInfo(updateCostumeItem);
		}

		public void updateCostumeItem()
		{
			base.uiUpdate();

			Account account = Singleton<Account>.instance;
			// Updates which costumes count as new before the icons are made, so the markers
			// reflect the latest state.
			account.costumeInventory.updateNewCostumes();
			JobType.Value jobType = PlayerCode.getJobType(account.activeAvatar.dataCode);

			guiLinker.gridCtrl.removeAllItem();
			int count = 0;
			CostumeItem[] costumes = account.costumeInventory.getCostumes();
			for (int i = 0; i < costumes.Length; i++)
			{
				if (costumes[i].costumeTemplate.jobType != jobType)
				{
					continue;
				}

				GameObject go = guiLinker.gridCtrl.addItem(false);
				go.GetComponent<InventoryItemIcon>().setItemInfo(costumes[i], false);
				// Copies the element to a local variable so that each click delegate captures its
				// own costume instead of the loop's shared index.
				CostumeItem costume = costumes[i];
				UIEventListener.Get(go).onClick = delegate
				{
					// The tooltip's callback ignores its flag and always rebuilds the whole list.
					guiLinker.toolTipController.displayCostume(costume, TooltipSource.Inventory, null, account.activeAvatar, shouldUpdateAvatar => updateCostumeItem());
				};
				count++;
			}
			// The empty label appears only when no costume matched the job, even if the inventory
			// itself is not empty.
			guiLinker.emptyLabel.SetActive(0 == count);
			guiLinker.gridCtrl.reposition();
			guiLinker.scrollView.ResetPosition();
		}
	}
}
