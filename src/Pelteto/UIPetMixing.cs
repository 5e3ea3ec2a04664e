/*
 * Drives a panel for combining a base pet's passive skills with a material pet. Setting the base
 * pet fills its option slots, and setting the material pet fills its description labels. A
 * per-slot lock array is shared by the slot visuals, the price label and the remaining-lock label,
 * so every lock change refreshes all three. The public gev methods either toggle one slot or
 * invoke an assigned callback. A base pet must be set before toggling, because the price lookup
 * reads its grade.
 */
using UnityEngine;

namespace Pelteto {
	public class UIPetMixing : UIPetBase {
		[System.Serializable]
		public struct GUIMixBase {
			public PetCardGridItem petIcon;
			public GameObject releaseButton;
			public GUIMixOptions[] options;
		}
		[System.Serializable]
		public struct GUIMixMaterial {
			public PetCardGridItem petIcon;
			public GameObject releaseButton;
			public GameObject preventSelect;			// 재료 석판 선택 방지 창

			public UILabel[] descs;
		}
		[System.Serializable]
		public struct GUIMixOptions {
			public GameObject locks;
			public GameObject unlocks;
			public GameObject dims;
			public UILabel desc;
			public UIButton button;
		}
		[System.Serializable]
		public struct GUIMixing {
			public UILabel restLockCount;
			public GUIMixBase uiBase;
			public GUIMixMaterial uiMaterial;
			public UISprite paymentType;
			public UILabel price;
		}

		[SerializeField] private GUIMixing guiLink;

		public delegate void onMix();
		public onMix OnMix;

        /// <summary>
        /// One flag per option slot, five in all, matching the five gevSelectOption handlers
        /// (indices 0 to 4).
        /// </summary>
        private bool[] _optionLocks = new bool[5];
		public bool[] optionLocks { get { return _optionLocks; } }

		private void Awake()
		{
			this.guiLink.uiBase.petIcon.OnCardPressed = showBasePetTooltip;
			this.guiLink.uiBase.petIcon.OnSelected = selectToBase;
			this.guiLink.uiMaterial.petIcon.OnCardPressed = showMaterialPetTooltip;
			this.guiLink.uiMaterial.petIcon.OnSelected = selectToMaterial;

			// With no base pet set yet, this also writes the remaining-lock label, which shows "-"
			// because the maximum is zero.
			clearUnlock();
		}

		public void resetBasePet()
		{
			// Cleared before clearUnlock so the remaining-lock label is computed with no pet and
			// shows "-".
			_basePet = null;
			clearUnlock();

			guiLink.uiBase.petIcon.reset();
			this.guiLink.uiBase.releaseButton.SetActive(false);
			resetPetOptions(this.guiLink.uiBase.options);

			// Written directly because updateMixingPrice would read the grade of the now null base
			// pet.
			this.guiLink.price.text = "0";
			updateRestLockedCount();
		}
		public void setBasePet(PetData petData, bool isEquiped)
		{
			if (petData == null) {
				resetBasePet();
				return;
			}

			// Locks survive only when the same pet id is set again; choosing a different pet
			// starts with no locks.
			if (_basePet == null || (_basePet != null && _basePet.petId != petData.petId)) {
				clearUnlock();
			}

			_basePet = petData;
			this.guiLink.uiBase.releaseButton.SetActive(null != _basePet);

			guiLink.uiBase.petIcon.setPetData(_basePet, isEquiped);
			updatePetOptions(this.guiLink.uiBase.options);
			updateMixingPrice();
			updateRestLockedCount();
		}

		public void resetMaterialPet()
		{
			_materialPet = null;
			guiLink.uiMaterial.petIcon.reset();
			this.guiLink.uiMaterial.releaseButton.SetActive(false);

			foreach (var desc in guiLink.uiMaterial.descs) {
				desc.text = string.Empty;
			}
		}
		public void setMaterialPet(PetData petData, bool isEquiped)
		{
			if (petData == null) {
				resetMaterialPet();
				return;
			}
			_materialPet = petData;
			guiLink.uiMaterial.petIcon.setPetData(_materialPet, isEquiped);
			this.guiLink.uiMaterial.releaseButton.SetActive(true);

			// Label i shows passive skill i; labels past the end of the skill array, or with an
			// invalid code, are blanked.
			for (int i = 0; i < guiLink.uiMaterial.descs.Length; i++) {
				var desc = guiLink.uiMaterial.descs[i];

				var opts = _materialPet.passiveSkill;
				if (opts.Length > i && DataCode.isValid(opts[i])) {
					EquipOptionTemplate option = EquipOptionTable.instance.getTemplate(opts[i]);
					DataCode.Value optCode = option.getBuffCode();
					desc.text = Colors.makeColorNGUIText(L10n.parseDescText(optCode, 0, Colors.getOptionGradeColor(option.equipOptionGrade)),
															Colors.getOptionGradeColor(option.equipOptionGrade));
				} else {
					desc.text = string.Empty;
				}
			}
		}
		/// <summary>
		/// The base icon always receives the pet. The material icon receives null when the pet is
		/// the account's main or sub pet, and the blocking overlay is shown then.
		/// </summary>
		public void setSelectable(PetData petData)
		{
			guiLink.uiBase.petIcon.setSelectable(petData);

			bool preventSelect = false;
			if (petData != null) {
				Account acc = Account.instance;
				if (acc.mainPet != null && acc.mainPet.petId == petData.petId) {
					preventSelect = true;
				}
				else if (acc.subPet != null && acc.subPet.petId == petData.petId) {
					preventSelect = true;
				}
				if (preventSelect) {
					guiLink.uiMaterial.petIcon.setSelectable(null);
				}
				else {
					guiLink.uiMaterial.petIcon.setSelectable(petData);
				}
			}
			else {
				guiLink.uiMaterial.petIcon.setSelectable(null);
				preventSelect = false;
			}
			// The overlay is optional; without it only the material icon's selectable state
			// changes.
			if (null != guiLink.uiMaterial.preventSelect) {
				guiLink.uiMaterial.preventSelect.SetActive(preventSelect);
			}

		}

		public int getLockedOptionCount()
		{
			int count = 0;
			int i;
			for (i = 0; i < _optionLocks.Length; i++) {
				if (_optionLocks[i]) ++count;
			}
			return count;
		}

		/// <summary>
		/// Keeps the number of locks but moves them to the first slots. For example, locks on slots
		/// 1 and 3 give a count of 2, are cleared, and are then re-applied to slots 0 and 1.
		/// Toggles refused by toggleLockOption, such as for a Normal-grade pet, are not re-applied.
		/// </summary>
		public void relocateOptionLocks()
		{
			var cnt = getLockedOptionCount();
			clearUnlock();

			for (int i = 0; i < cnt; i++) {
				toggleLockOption(i);
			}
		}

		private void clearUnlock()
		{
			int i;
			for (i=0; i<_optionLocks.Length; i++) 
				_optionLocks[i] = false;
			updateRestLockedCount();
		}

		private void updateRestLockedCount()
		{
			int lockCount = 0;
			for (int i = 0; i < _optionLocks.Length; i++) {
				if (_optionLocks[i]) ++lockCount;
			}

			// Masterpiece is tested first, so it gets 1 even if it also passes the Unique
			// comparison. Other grades at or above Unique get 2, and all remaining grades or no
			// pet get 0.
			int maxLockCount = 0;
			if (_basePet != null) {
				ItemGrade.Value grade = (ItemGrade.Value)_basePet.grade;
				if (grade == ItemGrade.Value.Masterpiece) {
					maxLockCount = 1;
				}
				else if (grade >= ItemGrade.Value.Unique) {
					maxLockCount = 2;
				}
			}

			int restLockCount = maxLockCount - lockCount;
			// Zero or less shows "-". For a Unique pet with one lock, 2 - 1 = 1 shows "1"; with
			// two locks it shows "-".
			guiLink.restLockCount.text = string.Format("{0} : {1}", L10n.getText("txt_ui_lockable_count"), restLockCount>0?restLockCount.ToString():"-");
		}

		private void resetPetOptions(GUIMixOptions[] uiOptions)
		{
			foreach (var opt in uiOptions) {
				if (null != opt.locks) opt.locks.SetActive(false);
				if (null != opt.unlocks) opt.unlocks.SetActive(false);
				if (null != opt.desc) opt.desc.text = string.Empty;
				// A reset slot is dimmed and its button is disabled, so it cannot be toggled.
				if (null != opt.dims) opt.dims.SetActive(true);
				if (null != opt.button) opt.button.enabled = false;
			}
		}
		private void updatePetOptions(GUIMixOptions[] uiOptions)
		{
			// Needs a base pet; both callers run only after one is set.
			var opts = _basePet.passiveSkill;
			for (int i = 0; i < uiOptions.Length; i++) {
				var ui = uiOptions[i];
				bool isLocked = false;
				if (i < _optionLocks.Length) {
					isLocked = _optionLocks[i];
				}

				bool isValidOpt = false;
				// A slot with no description label is never counted as valid, so it stays dimmed
				// and disabled even if the pet has that skill.
				if (null != ui.desc) {
					if (opts.Length > i && DataCode.isValid(opts[i])) {
						EquipOptionTemplate option = EquipOptionTable.instance.getTemplate(opts[i]);
						DataCode.Value optCode = option.getBuffCode();
						ui.desc.text = Colors.makeColorNGUIText(L10n.parseDescText(optCode, 0, Colors.getOptionGradeColor(option.equipOptionGrade)),
																Colors.getOptionGradeColor(option.equipOptionGrade));
						isValidOpt = true;
					} else {
						ui.desc.text = string.Empty;
					}
				}
				if (null != ui.locks) ui.locks.SetActive(isValidOpt && isLocked);
				if (null != ui.unlocks) ui.unlocks.SetActive(isValidOpt && !isLocked);
				if (null != ui.dims) ui.dims.SetActive(!isValidOpt);
				if (null != ui.button) ui.button.enabled = isValidOpt;
			}
		}
		private void toggleLockOption(int optionIndex)
		{
            if (_basePet == null) return;
			// 일반 등급 체크
			if (_basePet.grade == (int)ItemGrade.Value.Normal) {//일반등급하고 언락~ 금지, 일반등급이 출시되었을경우에 대비해서 조작 안하는 조건으로 변경
				MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_msg_normal_pet_skill_mixing_warning"), null);
				return;
			}
			// Indices outside the lock array are ignored silently.
			if (0 > optionIndex || optionIndex >= _optionLocks.Length) return;

			int lockCnt = getLockedOptionCount();
			int limit = 2;
			if (_basePet.grade == (int)ItemGrade.Value.Masterpiece) {
				limit = 1;
			}
			// The limits apply only when locking. Unlocking a locked slot always goes through.
			if (!_optionLocks[optionIndex]) {// 락 할때
				// A Masterpiece stops at one lock, with a message showing that limit.
				if (_basePet.grade == (int)ItemGrade.Value.Masterpiece && lockCnt >= limit) {
					MonoSingleton<CommonMessageBox>.instance.showOk(string.Format(L10n.getText("txt_msg_masterpiece_pet_skill_mixing_warning"), limit), null);
					return;
				}
				// Every other grade stops at two locks.
				if (lockCnt >= 2) {
					MonoSingleton<CommonMessageBox>.instance.showOk(string.Format(L10n.getText("txt_msg_pet_skill_mixing_lock_max_warning"), 2), null);
					return;
				}
			}

			// The flip is applied first, and the slot visuals, price and remaining count are then
			// rebuilt from the new lock state.
			_optionLocks[optionIndex] = !_optionLocks[optionIndex];

			updatePetOptions(this.guiLink.uiBase.options);
			updateMixingPrice();
			updateRestLockedCount();
		}

		private void updateMixingPrice()
		{
			// The cost is looked up by the current lock count and the base pet's grade.
			guiLink.price.text = L10n.toIntString(PetSkillCombineTable.instance.getCombineCost((uint)getLockedOptionCount(), _basePet.grade));
		}

		/// <summary>
		/// Forwards to the assigned callback and does nothing when none is assigned.
		/// </summary>
		public void gevRemoveBasePet()
		{
			if (null == OnRemoveBasePet) return;
			OnRemoveBasePet();
		}
		public void gevRemoveMaterialPet()
		{
			if (null == OnRemoveMaterialPet) return;
			OnRemoveMaterialPet();
		}

		/// <summary>
		/// Option n toggles lock index n - 1.
		/// </summary>
		public void gevSelectOption_1()
		{
			toggleLockOption(0);
		}
		public void gevSelectOption_2()
		{
			toggleLockOption(1);
		}
		public void gevSelectOption_3()
		{
			toggleLockOption(2);
		}
		public void gevSelectOption_4()
		{
			toggleLockOption(3);
        }
		public void gevSelectOption_5()
		{
			toggleLockOption(4);
        }
		/// <summary>
		/// Only raises the OnMix callback.
		/// </summary>
		public void gevMix()
		{
			if (null == OnMix) return;
			OnMix();
		}
    }
}
