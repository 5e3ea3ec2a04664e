using System.Collections.Generic;
using UnityEngine;

namespace Pelteto
{
	/// <summary>
	/// The supporter catalog: a card for each supporter group of the npc table, at its first grade step in the table, marked by the
	/// account's catalog (a group not had yet shows its question mark); a card touched opens the group's detail view.
	/// </summary>
	public class DialogSupporterCatalog : DialogBase
	{
		[SerializeField]
		private GridController gridController;
		[SerializeField]
		private UIScrollView scrollView;

		public override void onActivateDialogMenu()
		{
			base.onActivateDialogMenu();

			init(L10n.getText("txt_ui_supporter_catalog"), this.gameObject);

			base.uiUpdate();

			updateContents();
		}

		private void updateContents()
		{
			gridController.removeAllItem();

			Account account = Singleton<Account>.instance;
			HashSet<int> shown = new HashSet<int>();
			foreach (NpcTemplate template in BaseDataTable<NpcTable, NpcTemplate, DataCode.Value>.instance.templates)
			{
				if (template.npcType != NpcType.Value.Supporter || !shown.Add(template.npcGroupCode))
					continue;

				Protocol.CatalogData data = account.getSupporterCatalogData(template.npcGroupCode);
				GameObject item = gridController.addItem(false);
				item.GetComponent<SupporterCardItem>().updateCatalogContents(template, data != null, data != null && data.hasReward != 0);
				UIEventListener.Get(item).onClick = delegate
				{
					MonoSingleton<DialogMenuManager>.instance.openSupporterCatalogView(template, template.npcOriginGrade, template.roleType);
				};
			}

			gridController.reposition();
			scrollView.ResetPosition();
		}
	}
}
