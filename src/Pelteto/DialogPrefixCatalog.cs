using System.Collections.Generic;
using UnityEngine;

namespace Pelteto
{
	/// <summary>
	/// The prefix catalog: one scroll a prefix of the prefix table, named without its level, since one entry covers
	/// every level of a prefix.
	/// </summary>
	public class DialogPrefixCatalog : DialogBase
	{
		[SerializeField]
		private GridController gridController;
		[SerializeField]
		private UIScrollView scrollView;

		public override void onActivateDialogMenu()
		{
			base.onActivateDialogMenu();

			init(L10n.getText("txt_ui_prefix_catalog"), this.gameObject);

			base.uiUpdate();

			updateContents();
		}

		private void updateContents()
		{
			gridController.removeAllItem();

			HashSet<string> shown = new HashSet<string>();
			foreach (PrefixTemplate template in BaseDataTable<PrefixTable, PrefixTemplate, DataCode.Value>.instance.templates)
			{
				DataCode.Value code = (DataCode.Value)template.entry.prefix_code;
				if (!shown.Add(L10n.getDataCodeName(code)))
					continue;

				GameObject item = gridController.addItem(false);
				item.GetComponent<PrefixItemSlot>().updataDataInCatalog(new PrefixData(code, PrefixId.invalid, 0));
			}

			gridController.reposition();
			scrollView.ResetPosition();
		}
	}
}
