using System;
using System.Collections.Generic;
using UnityEngine;
using Pelteto.Protocol;

namespace Pelteto
{
	/// <summary>
	/// Summon shop; its pet panel sells pet summons from the pet shop category. A bought summon
	/// reveals the new pet with the summon effect.
	/// </summary>
	public class DialogSummonShop : DialogBase
	{
		public GUISummonPet summonPet;
		public SummonPet summonEffect;

		public void open(SummonShopType type)
		{
			base.init(L10n.getText("txt_ui_summon_shop"), gameObject);
			Singleton<Account>.instance.reqGetShopItemsEnterShopMenu(updatePetShop);
		}

		private void updatePetShop()
		{
			base.uiUpdate();

			DateTime utcNow = TimeManager.serverTimeUTC;
			List<ShopItemInfo> items = Singleton<Account>.instance.shopItemList[ShopCategory.Pet];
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
			if (Singleton<Account>.instance.petInventory.isFull())
			{
				MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_msg_pet_inventory_full"), null);
				return;
			}

			MonoSingleton<CommonPayBox>.instance.purchaseItem(template.targetItemCode, template.paymentMethod, template.itemCost,
				L10n.getDataCodeName(shopItemCode), L10n.getDataCodeDesc(shopItemCode), (PaymentMessageBoxAction action) => {
					if (action == PaymentMessageBoxAction.UsePaymentType1)
					{
						buyPet(shopItemCode, template.paymentMethod, template.itemCost);
					}
				});
		}

		private void buyPet(DataCode.Value shopItemCode, PaymentMethod paymentMethod, uint cost)
		{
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
					if (account.petInventory.hasPet((PetId)value.pet_list[i].petId))
					{
						continue;
					}
					PetData petData = new PetData(value.pet_list[i]);
					account.petInventory.addPet(petData, true);
					summonEffect.update(petData);
				}
				base.uiUpdate();
			});
		}
	}
}
