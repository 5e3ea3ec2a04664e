using System;
using UnityEngine;

namespace Pelteto
{
	/// <summary>
	/// The day's sales popups, one at a time: the offered shop item's banner, name and text. A
	/// closed popup counts as seen for the day and the next slot shows, until none is left.
	/// </summary>
	public class DialogSalesPopup : DialogBase
	{
		[Serializable]
		public struct GUISalesPopup
		{
			public UITexture banner;
			public UILabel itemName;
			public UILabel itemDesc;
		}

		public GUISalesPopup guiLinker;

		private DataCode.Value _shopItemCode = DataCode.Value.Invalid;

		public override void onActivateDialogMenu()
		{
			base.onActivateDialogMenu();
			showNext();
		}

		public void gevBuy()
		{
			ShopItemTemplate template = BaseDataTable<ShopItemTable, ShopItemTemplate, DataCode.Value>.instance.getTemplate(_shopItemCode);
			if (template.isRealMoneyItem)
			{
				Singleton<InAppPurchaseManager>.instance.purchase(template);
				return;
			}
			MonoSingleton<DialogMenuManager>.instance.openShopMenu(ShopCategory.Event);
		}

		public void gevClose()
		{
			Settings.setSeenSalesPopupToday(_shopItemCode, TimeManager.serverTime.Date.ToShortDateString());
			showNext();
		}

		private void showNext()
		{
			Account account = Singleton<Account>.instance;
			int count = (int)Math.Min(PropertyTable.maxSalesPopup, (uint)account.getSalesPopupsCount());
			for (int i = 0; i < count; i++)
			{
				DataCode.Value shopItemCode = account.getSalesPopup(i);
				if (!DataCode.isValid(shopItemCode))
				{
					continue;
				}

				_shopItemCode = shopItemCode;
				ShopItemTemplate template = BaseDataTable<ShopItemTable, ShopItemTemplate, DataCode.Value>.instance.getTemplate(shopItemCode);
				guiLinker.banner.mainTexture = MonoSingleton<ResourceManager>.instance.loadSalesPopupBgTexture(template.iconName);
				guiLinker.itemName.text = L10n.getDataCodeName(shopItemCode);
				guiLinker.itemDesc.text = L10n.getDataCodeDesc(shopItemCode);
				return;
			}

			closeDialogMenu();
		}
	}
}
