using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pelteto
{
	/// <summary>
	/// The account's pets as cards, the pets worn by the avatar marked and named in its two pet
	/// slots. A card opens the pet's tooltip, which calls back here when the pet changes; that pet
	/// can be put into a slot, and a slot's pet taken off.
	/// </summary>
	public class DialogPetManagement : DialogBase
	{
		[Serializable]
		public struct GUIPetManagement
		{
			public GridController petGrid;
			public UIScrollView scrollView;
			public UILabel petCount;
			public Transform tooltipRoot;
			public UILabel mainPetName;
			public UILabel subPetName;
		}

		public GUIPetManagement guiLinker;

		private List<PetCardGridItem> _cards = new List<PetCardGridItem>();
		private GameObject _tooltipObject;
		private PetData _selectedPet;

		/// <summary>
		/// With a pet given, its tooltip opens over the list.
		/// </summary>
		public void open(PetData petData = null)
		{
			base.init(L10n.getText("txt_ui_pet"), gameObject);
			updateContents();
			if (null != petData)
			{
				openTooltip(petData);
			}
		}

		public void updateListPetInfo(PetData petData)
		{
			for (int i = 0; i < _cards.Count; i++)
			{
				if (_cards[i].petId == petData.petId)
				{
					_cards[i].setPetData(petData, isEquiped(petData));
					return;
				}
			}
		}

		private void updateContents()
		{
			base.uiUpdate();

			PetInventory inventory = Singleton<Account>.instance.petInventory;
			PetData[] pets = inventory.getPets();
			_cards.Clear();
			guiLinker.petGrid.removeAllItem();
			for (int i = 0; i < pets.Length; i++)
			{
				PetCardGridItem card = guiLinker.petGrid.addItem(false).GetComponent<PetCardGridItem>();
				card.setPetData(pets[i], isEquiped(pets[i]));
				card.OnCardPressed = openTooltip;
				_cards.Add(card);
			}
			guiLinker.petGrid.reposition();
			guiLinker.scrollView.ResetPosition();
			guiLinker.petCount.text = string.Format("{0}/{1}", inventory.petCount, inventory.getMaxInvenSlotCount());
			Account account = Singleton<Account>.instance;
			guiLinker.mainPetName.text = null == account.mainPet ? "" : ContentHelper.Pet.getPetName(account.mainPet);
			guiLinker.subPetName.text = null == account.subPet ? "" : ContentHelper.Pet.getPetName(account.subPet);
		}

		private bool isEquiped(PetData petData)
		{
			Account account = Singleton<Account>.instance;
			return (null != account.mainPet && account.mainPet.petId == petData.petId)
				|| (null != account.subPet && account.subPet.petId == petData.petId);
		}

		private void openTooltip(PetData petData)
		{
			_selectedPet = petData;
			PetToolTip tooltip = GUIObject.activate<PetToolTip>(ref _tooltipObject, "PetToolTip", guiLinker.tooltipRoot);
			tooltip.openTooltip(petData, PetToolTipType.PetInventory);
		}

		/// <summary>
		/// Slot 1 (the main pet) or 2 (the sub pet) of pet party 1, the party the game plays with
		/// (DialogPVP's petPartyNo). The server answers; the pet that was in the slot leaves it.
		/// </summary>
		private void reqEquipPet(PetData petData, sbyte slot)
		{
			Account account = Singleton<Account>.instance;
			MonoSingleton<SessionManager>.instance.equipPet(account.id, petData.petId, 1, slot, (RequestResultCode requestResultCode, Pelteto.Protocol.PublicResult value, System.Action retryCallback) =>
			{
				if (!SessionManager.isOK(requestResultCode))
				{
					MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback);
					return;
				}
				if (account.mainPet == petData)
				{
					account.mainPet = null;
				}
				if (account.subPet == petData)
				{
					account.subPet = null;
				}
				petData.slot = -1;
				if (1 == slot)
				{
					account.setMainPet(petData);
				}
				else if (2 == slot)
				{
					account.setSubPet(petData);
				}
				Debug.Log(string.Format("Pet {0} {1}", petData.petId, slot < 0 ? "taken off" : "equipped in slot " + slot));
				updateContents();
				if (null != _tooltipObject)
				{
					_tooltipObject.GetComponent<PetToolTip>().gevClose();
				}
				if (MonoSingleton<SquareManager>.hasInstance())
				{
					MonoSingleton<SquareManager>.instance.respawnPets(false);
				}
			});
		}

		// The pet of the tooltip last opened into slot 1 (main) or 2 (sub); the tooltip closes.
		public void gevEquip(int slot)
		{
			if (null != _selectedPet)
			{
				reqEquipPet(_selectedPet, (sbyte)slot);
			}
		}

		// The pet of slot 1 (main) or 2 (sub) taken off.
		public void gevRelease(int slot)
		{
			PetData petData = 1 == slot ? Singleton<Account>.instance.mainPet : Singleton<Account>.instance.subPet;
			if (null != petData)
			{
				reqEquipPet(petData, -1);
			}
		}
	}
}
