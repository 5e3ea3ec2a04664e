/*
 * openShop records the category and asks Account to fetch the shop items, and refreshShopMenu then
 * rebuilds the tab grid from Account.shopMenuList and the item grid from shopItemList for the
 * category. Tapping an item calls purchaseItemPopup. Store items go to InAppPurchaseManager; the
 * others open the pay box with discounted costs. A chosen payment goes through purchaseItem to
 * buyItem, which checks the balance, sends the request and, only on success, deducts locally with
 * usePayment and then runs the caller's callback. buyItem and usePayment are static so
 * DialogSummonShop uses the same path.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Pelteto.Protocol;

namespace Pelteto
{
	/// <summary>
	/// The shop: one tab per category and the category's items. Store items go to the in-app
	/// purchase; the others are paid in game currency after the pay box, and the price is taken
	/// off once the server confirms.
	/// </summary>
	public class DialogShop : DialogBase
	{
		[Serializable]
		public struct GUIShop
		{
			/// <summary>
			/// One ShopMenuIcon (with its tab toggle) per category of Account.shopMenuList.
			/// </summary>
			public GridController menuGrid;
			public GridController itemGrid;
			public UIScrollView scrollView;
		}

		public GUIShop guiLinker;

		/// <summary>
		/// Stays Default until openShop sets a category.
		/// </summary>
		private ShopCategory _category = ShopCategory.Default;

		public override void onActivateDialogMenu()
		{
			base.onActivateDialogMenu();
			base.init(L10n.getText("txt_ui_shop"), gameObject);
		}

		public void openShop(ShopCategory category)
		{
			_category = category;
			Singleton<Account>.instance.reqGetShopItemsEnterShopMenu(refreshShopMenu);
		}

		/// <summary>
		/// Fetches only the buy infos, not the item list, then redraws.
		/// </summary>
		public void refreshBuyItemCountAfterPurchasePackage()
		{
			Singleton<Account>.instance.reqGetShopBuyInfos(refreshShopMenu);
		}

		public void refreshShopMenu()
		{
			base.uiUpdate();

			List<ShopCategory> categories = Singleton<Account>.instance.shopMenuList;
			guiLinker.menuGrid.removeAllItem();
			for (int i = 0; i < categories.Count; i++)
			{
				ShopMenuIcon menuIcon = guiLinker.menuGrid.addItem(false).GetComponent<ShopMenuIcon>();
				// Both the icon's selected look and its toggle are set, so the picture and the
				// toggle state gevTab reads agree.
				menuIcon.updateContent(categories[i]);
				menuIcon.select(categories[i] == _category);
				menuIcon.GetComponent<UIToggle>().value = categories[i] == _category;
			}
			guiLinker.menuGrid.reposition();

			// One server-time snapshot is shared by every row in this rebuild.
			DateTime utcNow = TimeManager.serverTimeUTC;
			List<ShopItemInfo> items = Singleton<Account>.instance.shopItemList[_category];
			guiLinker.itemGrid.removeAllItem();
			for (int i = 0; i < items.Count; i++)
			{
				ShopItemIcon icon = guiLinker.itemGrid.addItem(false).GetComponent<ShopItemIcon>();
				icon.setIndex(i);
				icon.updateShopItem(items[i], utcNow);
				// The grid is emptied first, so each new icon gets this handler once per rebuild.
				icon.eventPurchasePopup += purchaseItemPopup;
			}
			guiLinker.itemGrid.reposition();
			guiLinker.scrollView.ResetPosition();
		}

		/// <summary>
		/// Each tab toggle calls this; the toggle that is on picks the category.
		/// </summary>
		public void gevTab()
		{
			for (int i = 0; i < guiLinker.menuGrid.getItemCount(); i++)
			{
				ShopMenuIcon menuIcon = guiLinker.menuGrid.getItemObject(i).GetComponent<ShopMenuIcon>();
				// Only an on toggle whose category differs from the current one acts, so tapping
				// the open tab triggers no fetch. The return stops the loop because openShop leads
				// to a rebuild of the grid.
				if (menuIcon.GetComponent<UIToggle>().value && menuIcon.shopCategory != _category)
				{
					openShop(menuIcon.shopCategory);
					return;
				}
			}
		}

		/// <summary>
		/// A discount ratio is in percent and the price is floored.
		/// </summary>
		private void purchaseItemPopup(DataCode.Value shopItemCode, bool hasDiscount, int ratio)
		{
			ShopItemTemplate template = BaseDataTable<ShopItemTable, ShopItemTemplate, DataCode.Value>.instance.getTemplate(shopItemCode);
			if (template.isRealMoneyItem)
			{
				Singleton<InAppPurchaseManager>.instance.purchase(template);
				return;
			}

			// The multiply comes before the divide and the division floors. For example, cost 999
			// with ratio 10 gives 999 × 90 = 89910, then 89910 / 100 = 899.
			uint cost1 = hasDiscount ? template.itemCost * (uint)(100 - ratio) / 100u : template.itemCost;
			uint cost2 = hasDiscount ? template.itemCost2 * (uint)(100 - ratio) / 100u : template.itemCost2;
			string name = L10n.getDataCodeName(shopItemCode);
			string desc = L10n.getDataCodeDesc(shopItemCode);
			// Exit and any other action are ignored, so closing the box buys nothing.
			Action<PaymentMessageBoxAction> callback = (PaymentMessageBoxAction action) => {
				if (action == PaymentMessageBoxAction.UsePaymentType1)
				{
					purchaseItem(shopItemCode, template.paymentMethod, cost1);
				}
				else if (action == PaymentMessageBoxAction.UsePaymentType2)
				{
					purchaseItem(shopItemCode, template.paymentMethod2, cost2);
				}
			};

			// Items with a second payment method get two buttons, and the others get one.
			if (template.hasSubPaymentMethod)
			{
				MonoSingleton<CommonPayBox>.instance.multiplePurchaseItem(template.targetItemCode, template.paymentMethod, cost1, template.paymentMethod2, cost2, name, desc, callback);
			}
			else
			{
				MonoSingleton<CommonPayBox>.instance.purchaseItem(template.targetItemCode, template.paymentMethod, cost1, name, desc, callback);
			}
		}

		private void purchaseItem(DataCode.Value shopItemCode, PaymentMethod paymentMethod, uint cost)
		{
			buyItem(shopItemCode, paymentMethod, cost, (ShopItemResult value) => {
				Account account = Singleton<Account>.instance;
				// The purchased item goes to the inventory first, then the buy infos are fetched
				// again and the shop is redrawn.
				account.addPurchasedItemToInventory(value.item);
				account.reqGetShopBuyInfos(refreshShopMenu);
			});
		}

		/// <summary>
		/// Buys a shop item in game currency; the price is taken off once the server confirms, then
		/// bought runs.
		/// </summary>
		static public void buyItem(DataCode.Value shopItemCode, PaymentMethod paymentMethod, uint cost, Action<ShopItemResult> bought)
		{
			Account account = Singleton<Account>.instance;
			// The balance is checked before any request. On a shortfall the account shows its
			// message and bought never runs.
			if (!account.hasEnoughPayment(paymentMethod, cost))
			{
				account.notEnoughPaymentMessage(paymentMethod);
				return;
			}

			MonoSingleton<SessionManager>.instance.buyItem(account.id, account.activeAvatar.id, shopItemCode, paymentMethod, cost, (RequestResultCode requestResultCode, ShopItemResult value, Action retryCallback) => {
				if (!SessionManager.isOK(requestResultCode))
				{
					MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback);
					return;
				}

				// The local deduction happens only after the server confirms, and bought runs
				// after it.
				usePayment(paymentMethod, cost);
				bought(value);
			});
		}

		static public void usePayment(PaymentMethod paymentMethod, uint cost)
		{
			// Shards are deducted on the account, and gold, cash and sub-cash through
			// ContentManager. Any other payment method deducts nothing here.
			switch (paymentMethod)
			{
				case PaymentMethod.WeaponShard:
					Singleton<Account>.instance.decreaseWeaponShard(cost);
					break;
				case PaymentMethod.ArmorShard:
					Singleton<Account>.instance.decreaseArmorShard(cost);
					break;
				case PaymentMethod.AccessoryShard:
					Singleton<Account>.instance.decreaseAccessoryShard(cost);
					break;
				case PaymentMethod.Gold:
					MonoSingleton<ContentManager>.instance.pushGameConfigToUse(ConsumableItemType.Value.Gold, cost);
					break;
				case PaymentMethod.Cash:
					MonoSingleton<ContentManager>.instance.pushGameConfigToUse(ConsumableItemType.Value.Cash, cost);
					break;
				case PaymentMethod.SubCash:
					MonoSingleton<ContentManager>.instance.pushGameConfigToUse(ConsumableItemType.Value.SubCash, cost);
					break;
			}
		}
	}
}
