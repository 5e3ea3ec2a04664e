using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pelteto
{
	/// <summary>
	/// The account's pets as cards, the pets worn by the avatar marked. A card opens the pet's
	/// tooltip, which calls back here when the pet changes.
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
		}

		public GUIPetManagement guiLinker;

		private List<PetCardGridItem> _cards = new List<PetCardGridItem>();
		private GameObject _tooltipObject;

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
		}

		private bool isEquiped(PetData petData)
		{
			Account account = Singleton<Account>.instance;
			return (null != account.mainPet && account.mainPet.petId == petData.petId)
				|| (null != account.subPet && account.subPet.petId == petData.petId);
		}

		private void openTooltip(PetData petData)
		{
			PetToolTip tooltip = GUIObject.activate<PetToolTip>(ref _tooltipObject, "PetToolTip", guiLinker.tooltipRoot);
			tooltip.openTooltip(petData, PetToolTipType.PetInventory);
		}
	}
}
