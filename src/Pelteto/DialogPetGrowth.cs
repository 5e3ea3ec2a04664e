/*
 * Runs a pet growth dialog with three tabs: evolution, mixing and skill level-up. Awake connects
 * the tab panels, the pet tooltip and the card grid to this class's handlers, and the handlers
 * share the base pet, the material pet, a staged selection and the current tab. Tapping a card
 * opens a registration tooltip. Evolution puts that pet straight into the base slot, while mixing
 * and skill stage it until the panel reports which slot was picked. An action first checks its
 * cost and limits locally, then sends a server request and plays the panel's effect on success.
 * When the effect animation ends, completeEffectAnimtion applies the stored reply to the local
 * inventory and rebuilds the filtered, sorted card list.
 */
namespace Pelteto
{
	using System.Collections.Generic;
	using UnityEngine;

	public class DialogPetGrowth : DialogBase
	{
		[SerializeField]
		private GUIPetGrowth guiLink;

		/// <summary>
		/// Each value is also a tab index: updateContents switches on tab i when i equals
		/// (int)_currTabType, so this order must match guiLink.tabs.
		/// </summary>
		public enum PetGrowthType
		{
			Evolution = 0,				// 진화
			Mixing,						// 합성
			Skill,						// 스킬 레벨업
			Boundary,
		}

		/// <summary>
		/// Picks which panel is shown, how updatePetList filters the cards and which branch each
		/// handler takes.
		/// </summary>
		private PetGrowthType	_currTabType;
		private PetGrowthType	_prevTabType;
		private List<PetData>	_petList = new List<PetData>();
		/// <summary>
		/// The base slot survives tab changes because syncPetInfos clears only the material slot
		/// and the staged selection.
		/// </summary>
		private PetData			_basePet; 
		private PetData			_materialPet; 
		/// <summary>
		/// Holds the material pet's id from the skill level-up reply until displayResultSkill
		/// removes that pet, because reqSkillLevelUp clears _materialPet as soon as the reply
		/// arrives.
		/// </summary>
		private PetId			_shouldRemovePetId;

		/// <summary>
		/// False sorts higher grades first; gevToggleSortOrder flips it, and updatePetScrollList
		/// rotates the sort sprite 180 degrees when it is true.
		/// </summary>
		private bool			_ascendingGrade;
		private GameObject		_petTooltipObject;
		private PetToolTip		_petTooltip;
		/// <summary>
		/// Cached equipped ids, refreshed by updateEquipedPetIds; 0 stands for an empty main or sub
		/// slot.
		/// </summary>
		private PetId			mainPetId;
		private PetId			subPetId;

		/// <summary>
		/// Cards currently in the grid, rebuilt together with _petList, so refreshPetLockState can
		/// update a card without rebuilding the list.
		/// </summary>
		private List<PetCardGridItem> _petCards = new List<PetCardGridItem>();
		/// <summary>
		/// A pet chosen from the tooltip in the mixing or skill tab, waiting until the panel
		/// reports whether it goes to the base slot or the material slot.
		/// </summary>
		private PetData temporarySelectedPetData;

		/// <summary>
		/// Server replies are kept here from the successful request until completeEffectAnimtion
		/// applies them after the effect finishes.
		/// </summary>
		private Protocol.EvolutionPetResult				_evolResult;
		private Protocol.CombineSkillPetResult			_mixingResult;

		private bool _isLvUpSuccess;

		/// <summary>
		/// Each panel's item taps go to showPetTooltip. The evolution panel has only a base slot,
		/// so it gets no material or select-to-slot callbacks.
		/// </summary>
		void Awake()
		{
			guiLink.petEvolution.OnSelectBasePetItem		= showPetTooltip;
			guiLink.petEvolution.OnRemoveBasePet			= removeBasePet;
			guiLink.petEvolution.OnEvolution				= tryPetEvolution;
			guiLink.petEvolution.OnCompleteEffectAnimation	= completeEffectAnimtion;

			guiLink.petMixing.OnSelectBasePetItem			= showPetTooltip;
			guiLink.petMixing.OnSelectedPetToBasePet		= selectedPetToBasePet;
			guiLink.petMixing.OnRemoveBasePet				= removeBasePet;
			guiLink.petMixing.OnSelectMaterialPetItem		= showPetTooltip;
			guiLink.petMixing.OnSelectedPetToMaterialPet	= selectedPetToMaterialPet;
			guiLink.petMixing.OnRemoveMaterialPet			= removeMaterialPet;
			guiLink.petMixing.OnMix							= tryPetMixing;
			guiLink.petMixing.OnCompleteEffectAnimation		= completeEffectAnimtion;

			guiLink.petSkill.OnSelectBasePetItem			= showPetTooltip;
			guiLink.petSkill.OnSelectedPetToBasePet			= selectedPetToBasePet;
			guiLink.petSkill.OnRemoveBasePet				= removeBasePet;
			guiLink.petSkill.OnSelectMaterialPetItem		= showPetTooltip;
			guiLink.petSkill.OnSelectedPetToMaterialPet		= selectedPetToMaterialPet;
			guiLink.petSkill.OnRemoveMaterialPet			= removeMaterialPet;
			guiLink.petSkill.OnSkillLevelUp					= tryPetSkillLevelUp;
			guiLink.petSkill.OnShowEffectResult				= showSkillLevelUpEffectResult;
			guiLink.petSkill.OnCompleteEffectAnimation		= completeEffectAnimtion;	
		}

		public override void backFromOtherDialogMenu()
		{
			// Rebuilds the cards from the inventory on return and keeps the scroll position
			// (reposition is false).
			base.backFromOtherDialogMenu();

			updatePetScrollList(false);
		}


		public override void closeDialogMenu()
		{
			// Clears the inventory's new-pet markers before the base close runs.
			Account.instance.petInventory.removeNewPetKeys();
			
			base.closeDialogMenu();
		}

		public override void onActivateDialogMenu()
		{
			base.onActivateDialogMenu();

			init(L10n.getText("txt_ui_pet_growth"), gameObject);

			// The shared dialog UI's buttons stay hidden while this dialog is active;
			// onDeactivateDialogMenu shows them again before the base deactivation.
			if (null != getDialogUI())
			{
				getDialogUI().showButtons(false);
			}
		}

		public override void onDeactivateDialogMenu()
		{
			if (null != getDialogUI())
			{
				getDialogUI().showButtons(true);
			}

			base.onDeactivateDialogMenu();
		}

		/// <summary>
		/// Entry point. syncPetInfos must run before updateContents so that no leftover material or
		/// staged pet is drawn, and displayHelpPage then shows the tab's help once.
		/// </summary>
		public void open(PetGrowthType type, PetData petData)
		{
			_basePet = petData;
			_prevTabType = type;
			_currTabType = type;
			syncPetInfos();
			updateContents();
			displayHelpPage();
		}

		void syncPetInfos()
		{
			temporarySelectedPetData		= null;
			// Passing null clears any staged pet that both panels show as selectable.
			guiLink.petMixing.setSelectable(temporarySelectedPetData);
			guiLink.petSkill.setSelectable(temporarySelectedPetData);			
			_materialPet					= null;
			_prevTabType					= _currTabType;
		}

		void changeTab(PetGrowthType type)
		{
			// Pressing the active tab again returns here, so its material slot and staged
			// selection are kept.
			if (_currTabType == type)
				return;

			_currTabType			= type;
			syncPetInfos();

			updateContents();
			displayHelpPage();
		}

		void updateEquipedPetIds()
		{
			Account account		= Account.instance;
			// A missing main or sub pet becomes id 0, which isEquiped never treats as equipped.
			mainPetId			= (PetId)(account.mainPet == null ? 0UL : (ulong)account.mainPet.petId);
			subPetId			= (PetId)(account.subPet == null ? 0UL : (ulong)account.subPet.petId);
		}

		void updateContents()
		{
			for (int i = 0, count = guiLink.tabs.Length; i < count; i++)
			{
				guiLink.tabs[i].Set(i == (int)_currTabType);
			}

			// Equipped ids are refreshed before the panels and cards call isEquiped.
			updateEquipedPetIds();
			
			switch (_currTabType)
			{
				case PetGrowthType.Evolution:
					updateEvolution();
					break;

				case PetGrowthType.Mixing:
					updateMixing();
					break;

				case PetGrowthType.Skill:
					updateSkill();
					break;
			}
			
			updatePetScrollList(true);			
		}

		void updatePetList()
		{
			// The list is rebuilt from the full inventory each time, so filters always reflect the
			// current slots.
			_petList.Clear();
			PetData[] pets = Account.instance.petInventory.getPets();
			for (int i = 0, count = pets.Length; i < count; i++)
			{				
				PetData pet = pets[i];
				// Evolution hides only the pet already in the base slot.
				if (_currTabType == PetGrowthType.Evolution)
				{					
					if (_basePet != null && pet != null && _basePet.petId == pet.petId)
					{
						continue;
					}
				}
				else if (_currTabType == PetGrowthType.Mixing)
				{
					// In mixing, a filled slot limits the list to pets of that slot's grade, minus
					// the slotted pet itself. With a grade 3 base, only other grade 3 pets remain.
					if (_basePet != null && (_basePet.grade != pet.grade || _basePet.petId == pet.petId))
					{
						continue;
					}
					 
					if (_materialPet != null && (_materialPet.grade != pet.grade || _materialPet.petId == pet.petId))
					{
						continue;
					}
				}
				else if (_currTabType == PetGrowthType.Skill)
				{
					// In skill, a filled slot limits the list to the same pet group code, again
					// without the slotted pet.
					if (_basePet != null && (_basePet.petGroupCode != pet.petGroupCode || _basePet.petId == pet.petId))
					{
						continue;
					}

					if (_materialPet != null && (_materialPet.petGroupCode != pet.petGroupCode || _materialPet.petId == pet.petId))
					{
						continue;
					}					
				}

				_petList.Add(pet);
			}

			_petList.Sort(sortOrder);
		}

		bool isEquiped(PetData petData)
		{
			// A null pet or id 0 returns false, so empty slots never match an empty equip slot
			// that is also 0.
			if (petData == null || (ulong)petData.petId == 0)
			{
				return false;
			}

			return mainPetId == petData.petId || subPetId == petData.petId;
		}

		void updatePetScrollList(bool reposition)
		{
			// The count label shows the whole inventory, not the filtered list.
			guiLink.guiPetList.petAmount.text = Account.instance.petInventory.petCount.ToString();

			// The grid and _petCards are cleared together so card order stays aligned with
			// _petList.
			guiLink.guiPetList.grid.removeAllItem();
			_petCards.Clear();

			updatePetList();

			for (int i = 0, count = _petList.Count; i < count; i++)
			{
				PetData petData	= _petList[i];

				GameObject scrollCell = guiLink.guiPetList.grid.addItem();
				PetCardGridItem cardItem = scrollCell.GetComponent<PetCardGridItem>();
				PetData petList		= _petList[i];
				cardItem.setPetData(petList, isEquiped(petList));
				cardItem.OnCardPressed = scrollItem_OnSelected;
				_petCards.Add(cardItem);
			}

			// Only the scroll offset depends on reposition; the grid layout is always redone.
			if (reposition)
			{
				guiLink.guiPetList.scrollView.ResetPosition();
			}

			guiLink.guiPetList.grid.reposition();
			guiLink.guiPetList.spriteSortOrder.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, _ascendingGrade ? 180 : 0));
		}

		void updateEvolution()
		{
			// Each update method activates only its own panel; evolution sets only a base slot.
			guiLink.petEvolution.gameObject.SetActive(true);
			guiLink.petMixing.gameObject.SetActive(false);
			guiLink.petSkill.gameObject.SetActive(false);
			
			guiLink.petEvolution.setBasePet(_basePet, isEquiped(_basePet));
		}

		void updateMixing()
		{
			guiLink.petEvolution.gameObject.SetActive(false);
			guiLink.petMixing.gameObject.SetActive(true);
			guiLink.petSkill.gameObject.SetActive(false);

			guiLink.petMixing.setBasePet(_basePet, isEquiped(_basePet));
			guiLink.petMixing.setMaterialPet(_materialPet, isEquiped(_materialPet));
		}

		void updateSkill()
		{
			guiLink.petEvolution.gameObject.SetActive(false);
			guiLink.petMixing.gameObject.SetActive(false);
			guiLink.petSkill.gameObject.SetActive(true);

			guiLink.petSkill.setBasePet(_basePet, isEquiped(_basePet));
			guiLink.petSkill.setMaterialPet(_materialPet, isEquiped(_materialPet));
		}

		/// <summary>
		/// Equipped pets come first in either direction. Then grade decides: descending by default,
		/// so for grades 4 and 2 the result is 4 - 2 = 2 &gt; 0 and the grade 4 pet comes first.
		/// Ties are broken by ascending petGroupCode in both directions.
		/// </summary>
		int sortOrder(PetData lhv, PetData rhv)
		{
			bool lhvIsEquiped = isEquiped(lhv);
			bool rhvIsEquiped = isEquiped(rhv);
			if (lhvIsEquiped != rhvIsEquiped)
			{
				if(lhvIsEquiped)
					return -1;
				
				if(!lhvIsEquiped)
					return 1;
			}

			if (_ascendingGrade)
			{
				if (lhv.grade != rhv.grade)
				{
					return (int)(lhv.grade - rhv.grade);
				}

				return (int)lhv.petGroupCode - (int)rhv.petGroupCode;
			}

			if (lhv.grade != rhv.grade)
			{
				return (int)(rhv.grade - lhv.grade);
			}

			return (int)lhv.petGroupCode - (int)rhv.petGroupCode;
		}

		/// <summary>
		/// The tooltip is created on the first call, and its callbacks and parent are set only
		/// then, when _petTooltip was still null.
		/// </summary>
		void showPetTooltip(PetData petData, PetToolTipType tooltipType)
		{
			bool isActivatedThisDialog = false;
			if(null == _petTooltip)
			{
				isActivatedThisDialog = true;
			}
			
			_petTooltip = GUIObject.activate<PetToolTip>(ref _petTooltipObject, "PetToolTip", this.transform);
			_petTooltip.openTooltip(petData, tooltipType);
			
			if(isActivatedThisDialog)
			{
				_petTooltipObject.transform.parent				= gameObject.transform;
				_petTooltip.OnRegistration						= setPetFromTooltip;
				_petTooltip.OnRelease							= removePetFromTooltip;
				_petTooltip.OnRefreshLockState					= refreshPetLockState;
			}
		}

		void scrollItem_OnSelected(PetData petData)
		{
			if (petData == null)
			{
				return;
			}

			// A card tap always opens the registration tooltip.
			showPetTooltip(petData, PetToolTipType.Registeration);

			// The first tap on a new pet clears its flag in the data and the inventory, then
			// rebuilds the list to drop the marker while keeping the scroll position.
			if (petData.isNew)
			{
				petData.isNew = false;
				Account.instance.petInventory.removeNewId(petData.petId);
				updatePetScrollList(false);
			}
		}

		void setPetFromTooltip(PetData petData)
		{
			if (petData == null)
			{
				return;
			}

			// Locked pets are refused for every tab.
			if (petData.isLock)
			{
				MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_msg_cant_insert_locked_pet"), null);
				return;
			}

			// Evolution fills the base slot at once. Mixing and skill only stage the pet, and the
			// panel later calls selectedPetToBasePet or selectedPetToMaterialPet.
			if (_currTabType == PetGrowthType.Evolution)
			{
				_basePet = petData;
				guiLink.petEvolution.setBasePet(_basePet, isEquiped(_basePet));
				updatePetScrollList(false);
			}
			else if (_currTabType == PetGrowthType.Mixing)
			{
				temporarySelectedPetData = petData;
				guiLink.petMixing.setSelectable(temporarySelectedPetData);
			}
			else if (_currTabType == PetGrowthType.Skill)
			{
				temporarySelectedPetData = petData;
				guiLink.petSkill.setSelectable(temporarySelectedPetData);
			}
		}

		void removePetFromTooltip(PetData petData)
		{
			if (petData == null)
			{
				return;
			}

			// A release only acts when the tooltip's pet is in a slot; in mixing and skill, both
			// slots are checked.
			if (_currTabType == PetGrowthType.Evolution)
			{
				if (_basePet != null && _basePet.petId == petData.petId)
				{
					removeBasePet();
				}
			}
			else if (_currTabType == PetGrowthType.Mixing|| _currTabType == PetGrowthType.Skill)
			{
				if (_basePet != null && _basePet.petId == petData.petId)
				{
					removeBasePet();
				}

				if (_materialPet != null && _materialPet.petId == petData.petId)
				{
					removeMaterialPet();
				}
			}
		}

		/// <summary>
		/// Updates only the matching cards in place, without rebuilding the grid.
		/// </summary>
		void refreshPetLockState(PetId targetPetId, byte lockState)
		{
			for (int i = 0, count = _petCards.Count; i < count; i++)
			{
				if (_petCards[i].petId == targetPetId)
				{
					_petCards[i].refreshLockState(lockState);
				}
			}
		}

		void displayHelpPage()
		{
			// A tab with no mapped category keeps None.
			Protocol.TutorialCategory tutoCategory = Protocol.TutorialCategory.None;
			
			if (_currTabType ==	PetGrowthType.Evolution)
			{
				tutoCategory	= Protocol.TutorialCategory.petGrowthEvolution;
			}
			else if (_currTabType == PetGrowthType.Mixing)
			{
				tutoCategory	= Protocol.TutorialCategory.petGrowthMixing;
			}
			else if (_currTabType == PetGrowthType.Skill)
			{
				tutoCategory	= Protocol.TutorialCategory.petGrowthSkill;
			}

			// Help opens only the first time per category, and the flag is saved before the page
			// opens.
			if (Settings.isDisplayedHelpPage(tutoCategory))
			{
				return;
			}

			Settings.setDisplayedHelpPage(tutoCategory, true);
			gevHelp();
		}

		/// <summary>
		/// The one-argument overload opens a release tooltip for a slot and ignores empty slots.
		/// </summary>
		void showPetTooltip(PetData petData)
		{
			if (petData == null)
			{
				return;
			}
			
			showPetTooltip(petData, PetToolTipType.Release);
		}
		
		/// <summary>
		/// Moves the staged pet into the base slot and clears the panel's selectable highlight.
		/// updateContents then rebuilds the panel and the list so the filter uses the new slot.
		/// </summary>
		void selectedPetToBasePet()
		{
			if (_currTabType == PetGrowthType.Mixing)
			{
				_basePet = temporarySelectedPetData;
				guiLink.petMixing.setSelectable(null);
			}
			else if (_currTabType == PetGrowthType.Skill)
			{
				_basePet = temporarySelectedPetData;
				guiLink.petSkill.setSelectable(null);
			}
			
			updateContents();
		}
		
		/// <summary>
		/// The evolution panel clears through removeBasePet, the others through resetBasePet.
		/// Emptying a slot widens the filter, so the list is rebuilt and scrolled back to the top.
		/// </summary>
		void removeBasePet()
		{
			if (_currTabType == PetGrowthType.Evolution)
			{
				_basePet = null;
				guiLink.petEvolution.removeBasePet();
			}
			else if (_currTabType == PetGrowthType.Mixing)
			{
				_basePet = null;
				guiLink.petMixing.resetBasePet();
			}
			else if (_currTabType == PetGrowthType.Skill)
			{
				_basePet = null;
				guiLink.petSkill.resetBasePet();
			}
			updatePetScrollList(true);
		}
		
		/// <summary>
		/// Same flow as selectedPetToBasePet, but for the material slot.
		/// </summary>
		void selectedPetToMaterialPet()
		{
			if (_currTabType == PetGrowthType.Mixing)
			{
				_materialPet = temporarySelectedPetData;
				guiLink.petMixing.setSelectable(null);
			}
			else if (_currTabType == PetGrowthType.Skill)
			{
				_materialPet = temporarySelectedPetData;
				guiLink.petSkill.setSelectable(null);
			}
			
			updateContents();
		}
		
		void removeMaterialPet()
		{
			if (_currTabType == PetGrowthType.Mixing)
			{
				_materialPet = null;
				guiLink.petMixing.resetMaterialPet();
			}
			else if (_currTabType == PetGrowthType.Skill)
			{
				_materialPet = null;
				guiLink.petSkill.resetMaterialPet();
			}
			
			updatePetScrollList(true);
		}
		
		void showSkillLevelUpEffectResult()
		{
			// Called by the skill panel during its effect, with the outcome stored by
			// reqSkillLevelUp.
			guiLink.petSkill.setShowEffectResult(_isLvUpSuccess);
		}
		
		void completeEffectAnimtion()
		{
			// Re-enables back navigation that the successful request blocked. The result is then
			// applied for whichever tab is current.
			preventBackButton(false);
			
			Account account		= Account.instance;
			if (_currTabType == PetGrowthType.Evolution)
			{
				displayResultEvolution();
			}
			else if (_currTabType == PetGrowthType.Mixing)
			{
				displayResultMixing();
			}			
			else if (_currTabType == PetGrowthType.Skill)
			{
				displayResultSkill();
			}
		}
		
		void displayResultEvolution()
		{
			Account account			= Account.instance;
			PetId evolutionBasePetId	= _basePet.petId;
			// The light stone cost is looked up from _basePet.grade before the inventory update,
			// the same lookup tryPetEvolution checked.
			account.decreaseLightStone((int)PropertyTable.getRequiredLightStone((ItemGrade.Value)_basePet.grade));
			account.petInventory.updateEvolvedPetData(evolutionBasePetId, _evolResult.skillCode);
			// The evolved pet is marked new so its card shows the marker until it is tapped.
			account.petInventory.addNewId(evolutionBasePetId);
			showPetTooltip(_basePet, PetToolTipType.Result);

			guiLink.petEvolution.setBasePet(_basePet, isEquiped(_basePet));
			_evolResult = null;
		}
		
		void displayResultMixing()
		{
			// Builds a copy of the base pet before its passive skills are overwritten, so the
			// result panel can show before, material and after together. Moving this below
			// resetPassiveSkills would lose the old skills.
			DataCode.Value			preMixingPetDataCode	= _basePet.getDataCode();
			Protocol.PetInfo		preMixingPetInfo		= new Protocol.PetInfo();
			preMixingPetInfo.petDataCode					= preMixingPetDataCode;
			preMixingPetInfo.petGroupCode					= (DataCode.Value)PetCode.getPetGroupCode(preMixingPetDataCode);
			preMixingPetInfo.petId							= (ulong)_basePet.petId;
			preMixingPetInfo.grade							= _basePet.grade;
			preMixingPetInfo.lockState						= _basePet.lockState;
			preMixingPetInfo.skillLevel						= _basePet.skillLevel;
			preMixingPetInfo.activeSkill					= _basePet.activeSkill;
			
			PetData preMixingPetData						= new PetData(preMixingPetInfo);
			preMixingPetData.setPassiveSkills(_basePet.passiveSkill);
			
			_basePet.resetPassiveSkills();
			_basePet.setPassiveSkills(_mixingResult.skills);

			guiLink.petMixingResult.setResult(preMixingPetData, isEquiped(preMixingPetData),
				_materialPet, isEquiped(_materialPet),
				_basePet, isEquiped(_basePet),
				guiLink.petMixing.optionLocks);
			// Account gold is set to the reply's gold value rather than reduced locally.
			Account.instance.setGold((uint)_mixingResult.gold);
			uiUpdate();
			guiLink.petMixing.setBasePet(_basePet, isEquiped(_basePet));
			guiLink.petMixing.relocateOptionLocks();
			
			// The material pet is removed from the inventory and its slot is cleared, while the
			// base pet stays in place.
			Account.instance.petInventory.removePet(_materialPet.petId);
			_materialPet				= null;
			guiLink.petMixing.resetMaterialPet();
			
			updatePetScrollList(true);
		}
		
		void displayResultSkill()
		{							
			// The skill level rises by 1 only on success. The material id saved in
			// _shouldRemovePetId is removed either way.
			guiLink.petSkill.resetEffectResult();
			if (_isLvUpSuccess)
			{
				_basePet.activeSkillLevelUp(1);
				_isLvUpSuccess	= false;
			}
			
			guiLink.petSkill.setBasePet(_basePet, isEquiped(_basePet));
			
			Account.instance.petInventory.removePet(_shouldRemovePetId);
			
			guiLink.petSkill.resetMaterialPet();
			updatePetScrollList(true);
		}

		void tryPetEvolution()
		{
			if (_basePet == null)
			{
				return;
			}
			
			// A base pet of grade 5 or higher is refused with the no-more-evolution message.
			if (5 <= _basePet.grade)
			{
				MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_msg_pet_no_more_evolution"), null);
				return;
			}

			uint requireLightStone = PropertyTable.getRequiredLightStone((ItemGrade.Value)_basePet.grade);
			// The cost depends on the current grade. If it is 30 and the account has 29, the
			// message is shown and no request is sent.
			if (requireLightStone > Account.instance.lightStoneAmount)
			{
				MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_msg_not_enough_lightstone"), null);
				return;
			}

			reqEvolution();
		}
		
		void tryPetMixing()
		{
			if (_basePet == null || _materialPet == null)
			{
				return;
			}
			
			// The gold cost depends on how many option locks are set and on the base pet's grade.
			uint requireGold = BaseDataTable<PetSkillCombineTable, PetSkillCombineTemplate, string>.instance.getCombineCost(
				(uint)guiLink.petMixing.getLockedOptionCount(), _basePet.grade);
			if (!Account.instance.hasEnoughGold(requireGold))
			{
				MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_msg_not_enough_gold"), null);
				return;
			}

			reqMixing();
		}

		void tryPetSkillLevelUp()
		{
			if (_basePet == null || _materialPet == null)
			{
				return;
			}
			
			// A skill level of 20 or higher is refused before any request.
			if (20 <= _basePet.skillLevel)
			{
				MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_msg_limit_lv"), null);
				return;
			}

			reqSkillLevelUp();
		}

		#region =========["평가 및 조합 및 스킬 레벨업"]

		public void reqEvolution()
		{
			// On success, back navigation is blocked until the effect completes. Failures go to
			// the session manager with its retry callback.
			MonoSingleton<SessionManager>.instance.evolution(Account.instance.id, _basePet.petId, _basePet.grade,
				(requestResultCode, value, retryCallback) =>
				{
					if (SessionManager.isOK(requestResultCode))
					{
						preventBackButton(true);
						_evolResult						= value;				
						guiLink.petEvolution.playEffect();
					}
					else
					{
						MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback);
					}
				}
			);
		}

		public void reqMixing()
		{
			// Scans the locks in order: the first locked slot's passive skill is sent as original
			// and the second as appended, and the scan stops once both are found. Locks [false,
			// true, false, true] send passiveSkill[1] and passiveSkill[3]; with no locks, both
			// stay Invalid. passiveSkill must be at least as long as optionLocks.
			bool[]			optionLocks		= guiLink.petMixing.optionLocks;
			DataCode.Value	original		= DataCode.Value.Invalid;
			DataCode.Value	appended		= DataCode.Value.Invalid;
			for (int i = 0, count = optionLocks.Length; i < count; i++)
			{
				if (optionLocks[i])
				{
					if (original == DataCode.Value.Invalid)
					{
						original				= _basePet.passiveSkill[i];
					}
					else
					{
						appended				= _basePet.passiveSkill[i];
					}
				}

				if (original != DataCode.Value.Invalid && appended != DataCode.Value.Invalid)
				{
					break;
				}
			}			
			
			MonoSingleton<SessionManager>.instance.combineSkillPet(
				Account.instance.id, _basePet.petId, _materialPet.petId,
				(uint)original, (uint)appended, _basePet.grade,
				(requestResultCode, value, retryCallback) =>
				{
					if (SessionManager.isOK(requestResultCode))
					{
						preventBackButton(true);
						_mixingResult					= value;												
						guiLink.petMixing.playEffect();
					}
					else
					{
						MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback);
					}
				}
			);
		}

		public void reqSkillLevelUp()
		{
			// Sends the current skill level and the material pet's grade.
			MonoSingleton<SessionManager>.instance.levelUpSkillPet(Account.instance.id, _basePet.petId, _materialPet.petId,
				_basePet.skillLevel, _materialPet.grade,
				(requestResultCode, value, retryCallback) =>
				{
					if (SessionManager.isOK(requestResultCode))
					{
						preventBackButton(true);
						// The material slot is cleared as soon as the reply arrives, so its id is
						// kept for displayResultSkill. A result of 1 counts as success.
						_shouldRemovePetId					= _materialPet.petId;
						_materialPet						= null;

						_isLvUpSuccess						= (value.result == 1);

						guiLink.petSkill.playEffect();
					}
					else
					{
						MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback);
					}
				}
			); 
		}

		#endregion

		/// <summary>
		/// Tab buttons go through changeTab, so pressing the active tab does nothing.
		/// </summary>
		public void gevTabEvolution()
		{
			changeTab(PetGrowthType.Evolution);
		}

		public void gevTabMixing()
		{
			changeTab(PetGrowthType.Mixing);
		}

		public void gevTabSkill()
		{
			changeTab(PetGrowthType.Skill);
		}
		
		/// <summary>
		/// Opens the help page for the current tab; other tab values open nothing.
		/// </summary>
		public void gevHelp()
		{
			if (_currTabType == PetGrowthType.Evolution)
			{
				openHelpPage(Protocol.TutorialCategory.petGrowthEvolution);
			}
			
			if (_currTabType == PetGrowthType.Mixing)
			{
				openHelpPage(Protocol.TutorialCategory.petGrowthMixing);
			}
			
			if (_currTabType == PetGrowthType.Skill)
			{
				openHelpPage(Protocol.TutorialCategory.petGrowthSkill);
			}
		}

		public void gevToggleSortOrder()
		{
			// Flips the direction and rebuilds the list with the scroll reset to the top.
			_ascendingGrade					= !_ascendingGrade;
			updatePetScrollList(true);
		}

		#region =========["DialogPetGrowth Inspector Class"]

		/// <summary>
		/// Inspector-assigned references; tabs must follow the order of PetGrowthType.
		/// </summary>
		[System.Serializable]
		public struct GUIPetGrowth
		{
			public UIPetEvolution			petEvolution;
			public UIPetMixing				petMixing;
			public UIPetMixingResult		petMixingResult;
			public UIPetSkill				petSkill;
			public GUIPetList				guiPetList;
			public UIToggle[]				tabs;
			public GameObject[]				newFlags;
			public string					tooltipPrefab;
		}
		
		/// <summary>
		/// Parts of the shared card list that updatePetScrollList rebuilds.
		/// </summary>
		[System.Serializable]
		public struct GUIPetList
		{
			public UILabel					petAmount;
			public UISprite					spriteSortOrder;
			public UIScrollView				scrollView;
			public GridController			grid;
		}
		
		#endregion
	}
}
