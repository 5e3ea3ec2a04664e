/*
 * open picks a panel and asks Account to fetch the shop items, then fills that panel's fixed slots
 * from Account.supporterList or petItemList. Tapping a slot opens the pay box. A supporter is
 * bought through buyCoupon, deducted locally with DialogShop.usePayment and shown in a
 * DialogSummonSupporter child. A pet is bought through DialogShop.buyItem, then reqNewPets fetches
 * the pet list and reveals each pet the inventory does not hold yet.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Pelteto.Protocol;

namespace Pelteto
{
	/// <summary>
	/// Summon shop; its pet panel sells pet summons from the pet shop category, its supporter panel
	/// supporter summons from the supporter category. A bought summon reveals the new pet with the
	/// summon effect, a new supporter with the supporter summon.
	/// </summary>
	public class DialogSummonShop : DialogBase
	{
		public GUISummonPet summonPet;
		public SummonPet summonEffect;
		public GUISupporterShop summonSupporter;

		/// <summary>
		/// Created or reused through GUIObject.activate on the first supporter purchase, and kept
		/// for later ones.
		/// </summary>
		private GameObject _summonSupporterObject;
		private DialogSummonSupporter _dialogSummonSupporter;

		public void open(SummonShopType type)
		{
			base.init(L10n.getText("txt_ui_summon_shop"), gameObject);
			// Any type other than Supporter opens the pet panel.
			if (type == SummonShopType.Supporter)
			{
				Singleton<Account>.instance.reqGetShopItemsEnterShopMenu(updateSupporterShop);
				return;
			}
			Singleton<Account>.instance.reqGetShopItemsEnterShopMenu(updatePetShop);
		}

		private void updateSupporterShop()
		{
			base.uiUpdate();

			DateTime utcNow = TimeManager.serverTimeUTC;
			List<ShopItemInfo> items = Singleton<Account>.instance.supporterList;
			for (int i = 0; i < summonSupporter.shopItemList.Length; i++)
			{
				// Slots past the end of the list are hidden. Items past the number of slots are
				// never shown.
				bool used = i < items.Count;
				summonSupporter.shopItemList[i].SetActive(used);
				if (!used)
				{
					continue;
				}

				ShopItemIcon item = summonSupporter.shopItemList[i].GetComponent<ShopItemIcon>();
				item.setIndex(i);
				item.updateShopItem(items[i], utcNow);
				// The slots are reused, so the handler is removed before it is added. Without
				// this, each refresh would stack another popup on the same tap.
				item.eventPurchasePopup -= purchaseSupporterPopup;
				item.eventPurchasePopup += purchaseSupporterPopup;
			}
		}

		/// <summary>
		/// A supporter summon is paid with its first payment (gold) or its second (cash).
		/// </summary>
		private void purchaseSupporterPopup(DataCode.Value shopItemCode, bool hasDiscount, int ratio)
		{
			ShopItemTemplate template = BaseDataTable<ShopItemTable, ShopItemTemplate, DataCode.Value>.instance.getTemplate(shopItemCode);
			// hasDiscount and ratio are not used: both buttons show the full itemCost and
			// itemCost2.
			MonoSingleton<CommonPayBox>.instance.multiplePurchaseItem(template.targetItemCode, template.paymentMethod, template.itemCost,
				template.paymentMethod2, template.itemCost2, L10n.getDataCodeName(shopItemCode), L10n.getDataCodeDesc(shopItemCode), (PaymentMessageBoxAction action) => {
					if (action == PaymentMessageBoxAction.UsePaymentType1)
					{
						buySupporter(shopItemCode, template.paymentMethod, template.itemCost);
					}
					else if (action == PaymentMessageBoxAction.UsePaymentType2)
					{
						buySupporter(shopItemCode, template.paymentMethod2, template.itemCost2);
					}
				});
		}

		private void buySupporter(DataCode.Value shopItemCode, PaymentMethod paymentMethod, uint cost)
		{
			Account account = Singleton<Account>.instance;
			// This is the same balance check as DialogShop.buyItem, but the purchase goes through
			// buyCoupon.
			if (!account.hasEnoughPayment(paymentMethod, cost))
			{
				account.notEnoughPaymentMessage(paymentMethod);
				return;
			}

			MonoSingleton<SessionManager>.instance.buyCoupon(account.id, shopItemCode, paymentMethod, cost, (RequestResultCode requestResultCode, ShopItemResult value, Action retryCallback) => {
				if (!SessionManager.isOK(requestResultCode))
				{
					MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback);
					return;
				}

				DialogShop.usePayment(paymentMethod, cost);
				// Creates the SummonSupporter object under this dialog on first use, and reuses it
				// after that.
				_dialogSummonSupporter = GUIObject.activate<DialogSummonSupporter>(ref _summonSupporterObject, "SummonSupporter", transform);
				_dialogSummonSupporter.setShopcode(shopItemCode);
				// Any payment other than gold marks the summon as premium.
				_dialogSummonSupporter.setPremium(paymentMethod != PaymentMethod.Gold);
				_dialogSummonSupporter.update(value.item.itemDataCode, false, false, true);
				base.uiUpdate();
			});
		}

		private void updatePetShop()
		{
			base.uiUpdate();

			DateTime utcNow = TimeManager.serverTimeUTC;
			List<ShopItemInfo> items = Singleton<Account>.instance.petItemList;
			for (int i = 0; i < summonPet.petItems.Length; i++)
			{
				bool used = i < items.Count;
				summonPet.petItems[i].SetActive(used);
				if (!used)
				{
					continue;
				}

				ShopPetItem item = summonPet.petItems[i].GetComponent<ShopPetItem>();
				item.setIndex(i);
				item.updateShopItem(items[i], utcNow);
				item.eventPurchasePopup -= purchasePopup;
				item.eventPurchasePopup += purchasePopup;
			}
		}

		private void purchasePopup(DataCode.Value shopItemCode, bool hasDiscount, int ratio)
		{
			ShopItemTemplate template = BaseDataTable<ShopItemTable, ShopItemTemplate, DataCode.Value>.instance.getTemplate(shopItemCode);
			// A full pet inventory stops the purchase before the pay box opens.
			if (Singleton<Account>.instance.petInventory.isFull())
			{
				MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_msg_pet_inventory_full"), null);
				return;
			}

			MonoSingleton<CommonPayBox>.instance.purchaseItem(template.targetItemCode, template.paymentMethod, template.itemCost,
				L10n.getDataCodeName(shopItemCode), L10n.getDataCodeDesc(shopItemCode), (PaymentMessageBoxAction action) => {
					// A single pay button is shown, so only UsePaymentType1 buys.
					if (action == PaymentMessageBoxAction.UsePaymentType1)
					{
						buyPet(shopItemCode, template.paymentMethod, template.itemCost);
					}
				});
		}

		private void buyPet(DataCode.Value shopItemCode, PaymentMethod paymentMethod, uint cost)
		{
			// The purchase result is not used; the new pet is found by fetching the pet list
			// again.
			DialogShop.buyItem(shopItemCode, paymentMethod, cost, (ShopItemResult value) => reqNewPets());
		}

		/// <summary>
		/// The bought pet is the one the server lists that the inventory does not hold yet.
		/// </summary>
		private void reqNewPets()
		{
			Account account = Singleton<Account>.instance;
			MonoSingleton<SessionManager>.instance.getPetInfo(account.id, (RequestResultCode requestResultCode, PetResult value, Action retryCallback) => {
				if (!SessionManager.isOK(requestResultCode))
				{
					MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback);
					return;
				}

				for (int i = 0; i < value.pet_list.Count; i++)
				{
					// Every listed pet the inventory lacks is added and passed to summonEffect in
					// list order. If none is new, no effect plays.
					if (account.petInventory.hasPet((PetId)value.pet_list[i].petId))
					{
						continue;
					}
					PetData petData = new PetData(value.pet_list[i]);
					account.petInventory.addPet(petData, true);
					summonEffect.update(petData);
				}
				// Runs after every new pet has been added, so the counts include them.
				base.uiUpdate();
			});
		}
	}
}
