/*
 * Shows one pet's details in a popup and runs the actions on it. openTooltip stores the pet and
 * tooltip type, picks the visible button groups and background height, fills name, grade, lock,
 * icon, skill, options and active points, then starts a coroutine that refreshes active points
 * every 30 seconds until the object is disabled. The gev handlers are bound to buttons: farewell,
 * lock and brightener use send requests through SessionManager or ContentManager and, on success,
 * update Account data, this tooltip and any open pet management or equipment dialog. Registration
 * and release are passed to subscribers through the delegates.
 */
using UnityEngine;
using System.Collections;

namespace Pelteto {
public class PetToolTip : MonoBehaviour {
	#region Nested class
	[System.Serializable]
	public class GUIPetTooltip {
		public GameObject equiped;
		public GameObject lockObject;
		
		public UILabel		name;
		public UILabel		skillName;
		public UILabel		skillInfo;
		public UILabel		energy;
		public UILabel		grade;
		
		/// <summary>
		/// option and optionScale are indexed by passive skill slot, so both need at least as many
		/// entries as _petData.passiveSkill.
		/// </summary>
		public UILabel[]	option;
		public TweenScale[] optionScale;


		public GameObject farewell;
		public GameObject growth;
		public GameObject management;
		
		public Transform itemIconTransform;
		public GameObject RegisterationButton;
		public GameObject ReleaseButton;

		public UISprite baseBG;
		/// <summary>
		/// Height given to baseBG only for Result tooltips; setButtonUI swaps between this and
		/// originBaseBGSize.
		/// </summary>
		public int	 baseBGSizeForResult;
	}
	
	[System.Serializable]
	public class GUIPetFarewell {
		public UILabel		itemAmount;
		public UILabel		itemName;
		public UILabel		farewellInfo;
	}
	#endregion
	
	#region Event
	public delegate void onRegistration(PetData petData);
	public delegate void onRelease(PetData petData);
	/// <summary>
	/// Raised with the pet id and its new lock state, only from Registeration tooltips after the
	/// server accepts a lock change.
	/// </summary>
	public delegate void onRefreshLockState (PetId targetPetId, byte lockState);
	#endregion

	
	#region Members
	[SerializeField]
	private GUIPetTooltip			petInfo;
	[SerializeField]
	private GUIPetFarewell 			petFarewellInfo;
	
	public GameObject		petFarewellPopup;

	// private
	private PetToolTipType	_curTooltipType;
	
	/// <summary>
	/// Passed by ref to GUIObject.activate in buyBrightener together with the prefab below.
	/// </summary>
	private GameObject				shopConsumableItemsPopupObject;
	private ShopConsumableItemsPopup	shopConsumableItemsPopup;
	public GameObject				shopConsumableItemsPrefab;

	private GameObject 				itemIconObject;
	private InventoryItemIcon 		_itemIcon;
	private PetData					_petData;
	/// <summary>
	/// Handle kept so OnDisable can stop the refresh loop.
	/// </summary>
	private Coroutine 				_petActivePointUpdate;

	// 상세 정보를 appear 하기 전에 (id:Result 처럼) 강제로 progressBG 를 보여줄 때 toolTip UI 가 원래대로 돌아오도록 origin size 를 저장한다.
	// initialize 시점에 다른 값일 수도 있지만 원상복구를 위한 값이므로 고정 상수값으로 사용
	private int originBaseBGSize;

	/// <summary>
	/// Without a subscriber the registration and release buttons do nothing and the tooltip stays
	/// open.
	/// </summary>
	public onRegistration OnRegistration;
	public onRelease OnRelease;
	public onRefreshLockState OnRefreshLockState;
	#endregion
	
	#region Property.
	public PetData getPetData
	{
		get
		{
			return _petData;
		}
	}
	#endregion
	
	#region Public method.
	/// <summary>
	/// Hooks the GUIDepthObject close event to gevClose when that component exists, and records
	/// baseBG's height before any Result tooltip changes it.
	/// </summary>
	void Awake()
	{
		GUIDepthObject depthObject = gameObject.GetComponent<GUIDepthObject>();
		if(null != depthObject)
		{
			depthObject.closeEvent = ()=>
			{
				gevClose();
			};
		}
		originBaseBGSize = petInfo.baseBG.height;
	}
	
	/// <summary>
	/// gevClose only deactivates the object, so this is where the refresh loop ends; the handle is
	/// cleared so a stale one is not stopped later.
	/// </summary>
	private void OnDisable()
	{
		if(null != _petActivePointUpdate)
		{
			StopCoroutine(_petActivePointUpdate);
			_petActivePointUpdate = null;
		}
	}
	
	// 초기 셋팅.
	public void openTooltip(PetData petData, PetToolTipType type)
	{
		petFarewellPopup.SetActive(false);
		_petData		= petData;
		_curTooltipType = type;
		
		setButtonUI();
		setPetInfo();
		
		_petActivePointUpdate = StartCoroutine(updateActivePoint());
	}
	
	/// <summary>
	/// True when the pet is the account's main or sub pet, compared with ==; null slots are
	/// skipped.
	/// </summary>
	private bool isEquipedPet()
	{
		bool ret = false;

		if(Singleton<Account>.instance.mainPet != null)
		{
			ret |= Singleton<Account>.instance.mainPet == _petData;
		}
		if(Singleton<Account>.instance.subPet != null)
		{
			ret |= Singleton<Account>.instance.subPet == _petData;
		}

		return ret;
	}
	
	// 상세 정보 설정.
	private void setPetInfo()
	{
		petInfo.lockObject.SetActive(_petData.isLock);
		petInfo.name.text 			= ContentHelper.Pet.getPetName(_petData);
		petInfo.grade.text			= ContentHelper.Pet.getPetGradeName(_petData.grade);
		petInfo.equiped.SetActive(isEquipedPet());
		
		setPetIcon();
		setPetActiveSkill();
		setPetOption();
		setActingPower();		
	}
	
	private void setPetIcon()
	{
		_itemIcon = GUIObject.activate<InventoryItemIcon>(ref itemIconObject, "InventoryItemIcon", petInfo.itemIconTransform);
		_itemIcon.setPetInfo(_petData, true, false);
		_itemIcon.setItemEquipState(ItemState.Equipable);
	}
	
	// 액티브 스킬 설정.
	private void setPetActiveSkill()
	{
		// The template's active skill group is cast through int to a DataCode.Value so it can key
		// both the skill name and its description at the pet's skill level.
		DataCode.Value forParseActiveSkillGroup = (DataCode.Value)(int)_petData.petTemplate.activeSkillGroup;
		petInfo.skillName.text = L10n.getDataCodeName(forParseActiveSkillGroup);
		petInfo.skillInfo.text = L10n.parseSubDescText(forParseActiveSkillGroup, _petData.skillLevel, Colors.normalColor, 1, 4);
	}
	
	// 서브 옵션 설정.
	private void setPetOption()
	{
		// Slot i with code 0 shows the default text for grade i+1 (slot 0 gives grade 1), with its
		// scale tween off and reset to one; otherwise the buff text is colored by option grade. A
		// slot whose buff code is invalid is skipped and keeps its previous label.
		for (int i = 0; i < _petData.passiveSkill.Length; ++i)
		{
			if(_petData.passiveSkill[i] == 0)
			{
				// 배경속성 만큼 출력해 주기 위해 빈칸 출력, 스케일 토글 끄기.
				petInfo.option[i].text = ContentHelper.Pet.petDefaltOption((ItemGrade.Value)(i+1));
				petInfo.optionScale[i].enabled = false;
				petInfo.optionScale[i].value = Vector3.one;
			}
			else
			{
				DataCode.Value forParseEquipOpt = _petData.passiveSkill[i];
				
				EquipOptionTemplate temp = BaseDataTable<EquipOptionTable, EquipOptionTemplate, DataCode.Value>.instance.getTemplate(forParseEquipOpt);
				DataCode.Value 		buffCode = temp.getBuffCode();
				if(DataCode.isValid(buffCode) == false)
				{
					continue;
				}
				
				petInfo.option[i].text = Colors.makeColorNGUIText(
					L10n.parseDescText(buffCode, 0, Colors.getOptionGradeColor(temp.equipOptionGrade)),
					Colors.getOptionGradeColor(temp.equipOptionGrade)
				);
				// Only the slot matching the pet's grade pulses in Result tooltips, e.g. a grade 3
				// pet enables index 2; every other filled slot has its tween disabled.
				petInfo.optionScale[i].enabled = (_curTooltipType == PetToolTipType.Result) && (i == _petData.grade - 1) ? true : false;
			}
		}
	}
	
	// 활성화 포인트 설정.
	private void setActingPower()
	{
		// Shows current over template maximum, e.g. "40/100".
		petInfo.energy.text = string.Format("{0}/{1}", _petData.activePoint, _petData.petTemplate.maxActivePoint);
	}
	
	// tooltip 타입에 따라 버튼 리소스 설정.
	private void setButtonUI()
	{
		// CharacterSlot shows management only, PetInventory shows farewell and growth,
		// Registeration and Release show their single button, Result shows none; any other type
		// leaves buttons as they were.
		switch (_curTooltipType) {
		case PetToolTipType.CharacterSlot :
			setButtonSlot();
			break;
		case PetToolTipType.PetInventory :
			setButtonInventory();
			break;
		case PetToolTipType.Registeration :
			// 도각 미등록펫
			setGrowthButtons(true);
			break;
		case PetToolTipType.Release :
			// 도각 등록펫
			setGrowthButtons(false);
			break;
		case PetToolTipType.Result :
			hideAllButtons();
			break;
		}
		
		if(_curTooltipType == PetToolTipType.Result)
		{
			petInfo.baseBG.height = petInfo.baseBGSizeForResult;
		}
		else
		{
			petInfo.baseBG.height = originBaseBGSize; // 모든 패널 타입에서 Result 화면에서만 height 가 늘어나기 때문에 다시 원래대로 돌려놓는다.
		}
	}
	
	private void setButtonSlot()
	{
		petInfo.farewell.SetActive(false);
		petInfo.growth.SetActive(false);
		petInfo.management.SetActive(true);
		petInfo.RegisterationButton.SetActive(false);
		petInfo.ReleaseButton.SetActive(false);
	}
	
	private void setButtonInventory()
	{
		petInfo.farewell.SetActive(true);
		petInfo.growth.SetActive(true);
		petInfo.management.SetActive(false);
		petInfo.RegisterationButton.SetActive(false);
		petInfo.ReleaseButton.SetActive(false);
	}
	
	/// <summary>
	/// Exactly one of the registration and release buttons is shown.
	/// </summary>
	private void setGrowthButtons(bool isRegistration)
	{
		petInfo.farewell.SetActive(false);
		petInfo.growth.SetActive(false);
		petInfo.management.SetActive(false);
		petInfo.RegisterationButton.SetActive(isRegistration);
		petInfo.ReleaseButton.SetActive(isRegistration == false);
	}
	
	private void hideAllButtons()
	{
		petInfo.farewell.SetActive(false);
		petInfo.growth.SetActive(false);
		petInfo.management.SetActive(false);
		petInfo.RegisterationButton.SetActive(false);
		petInfo.ReleaseButton.SetActive(false);
	}
	
	// 펫매니지먼트 정보 업데이트.
	private void updatePetManagementInfo()
	{
		// Refreshes the pet's row only when the PetMenu dialog is a DialogPetManagement.
		DialogPetManagement dialog = MonoSingleton<DialogMenuManager>.instance.getDialogBase(SceneSubType.PetMenu) as DialogPetManagement;
		if(null == dialog)
		{
			return;
		}
		dialog.updateListPetInfo(_petData);
	}
	
	private void updateCharacterSlotInfo()
	{
		DialogEquipment dialog = MonoSingleton<DialogMenuManager>.instance.getDialogBase(SceneSubType.InventoryMenu) as DialogEquipment;
		
		if(null == dialog)
		{
			return;
		}
		
		// Reloads the current avatar so the equipment view reflects the changed pet.
		dialog.reloadAvatar(dialog.currentAvatar.dataCode);
	}
	
	private void openPetManagementInfo()
	{
		DialogPetManagement dialog = MonoSingleton<DialogMenuManager>.instance.getDialogBase(SceneSubType.PetMenu) as DialogPetManagement;
		if(null == dialog)
		{
			return;
		}
		dialog.open();
	}
	
	private void buyBrightener()
	{
		// Opens the shop popup under this tooltip, listing shoes consumables with the same 101
		// used in gevBrightener's item code.
		shopConsumableItemsPopup = GUIObject.activate<ShopConsumableItemsPopup>(ref shopConsumableItemsPopupObject, shopConsumableItemsPrefab, transform);
		shopConsumableItemsPopup.gameObject.SetActive(true);
		shopConsumableItemsPopup.update(ConsumableItemType.Value.Shoes, 101);
	}
	
	private void useBrightener(InventoryItem item)
	{
		// The prompt shows the held amount; only Yes sends the request.
		MonoSingleton<CommonMessageBox>.instance.showYesNo(string.Format(L10n.getText("txt_msg_pet_usebrightener"), item.amount), (MessageBoxAction action)=>
		{
			if(action == MessageBoxAction.Yes)
			{
				MonoSingleton<ContentManager>.instance.reqUsePetItem(_petData.petId, item.itemId, ()=>
				{
					// On success one item is removed locally, the pet gains its template maximum
					// in active points, and the label, icon and other dialogs are refreshed.
					Singleton<Account>.instance.inventory.decreaseAmount(item.itemCode, 1);
					_petData.addActivePoint(_petData.petTemplate.maxActivePoint);
					setActingPower();
					_itemIcon.setPetInfo(_petData, true, false);
					updatePetManagementInfo();
					updateCharacterSlotInfo();
				});
			}
		});
	}
	
	private void openPetGrowthMenu()
	{
		// The tooltip closes before the growth dialog opens in Evolution mode.
		gevClose();
		MonoSingleton<DialogMenuManager>.instance.openPetGrowth(DialogPetGrowth.PetGrowthType.Evolution, _petData);
	}

	/// <summary>
	/// Updates once immediately, then every 30 seconds with one reused WaitForSeconds, until
	/// stopped in OnDisable.
	/// </summary>
	private IEnumerator	updateActivePoint()
	{
		WaitForSeconds wait = new WaitForSeconds(30f);
		while(true)
		{
			_petData.updateActivePoint();
			setActingPower();
			yield return wait;
		}
	}
	#endregion
	
	#region GUI EventHandler
	public void gevClose()
	{
		gameObject.SetActive(false);
	}
	
	// 방생창 띄우기.
	public void gevGotoFarewell()
	{
		petFarewellPopup.SetActive(true);
		
		// The property is a slash-separated list with one entry per grade; grade n reads entry
		// n-1, so "3/5/8" gives "x5" for grade 2, and a grade outside the list throws.
		string forParseItems = PropertyTable.getValue("count.pet.delete.get.material");
		string[] forServerOrderSplit = forParseItems.Split('/');
		int result = System.Convert.ToInt32(forServerOrderSplit[_petData.grade - 1]);
		
		petFarewellInfo.farewellInfo.text = string.Format(L10n.getText("txt_msg_farewellinfo"), ContentHelper.Pet.getPetName(_petData));
		petFarewellInfo.itemAmount.text = "x" + result.ToString();
	}
	
	// 성장창.
	public void gevGotoGrowth()
	{
		// Locked pets cannot enter growth.
		if(_petData.isLock == true)
		{
			MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_msg_cant_insert_locked_pet"));
		}
		else
		{
			openPetGrowthMenu();
		}
	}
	
	// 펫 관리 창
	public void gevGotoManagement()
	{
		gevClose();
		MonoSingleton<DialogMenuManager>.instance.openPetManagement(_petData);
	}
	
	// 펫 방생.
	public void gevFarewell()
	{	
		// Equipped pets and then locked pets are rejected before any request.
		if(Singleton<Account>.instance.mainPet == _petData || Singleton<Account>.instance.subPet ==  _petData)
		{
			MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_ui_pet_notfarewellisequiped"));
			return;
		}

		if(_petData.isLock == true)
		{
			MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_ui_pet_notfarewellislock"));
			return;
		}
		
		MonoSingleton<SessionManager>.instance.farewell(Singleton<Account>.instance.id, _petData.petId, _petData.grade, (RequestResultCode requestResultCode, Pelteto.Protocol.ItemInfo value, System.Action retryCallback)=>
		{
			if(SessionManager.isOK (requestResultCode)	)
			{
				// Zero means there is no light stone item to update, so one is created from the
				// server's item info; otherwise the existing item's amount is set to the returned
				// count.
				int lightStone = (int)Singleton<Account>.instance.lightStoneAmount;
				
				if(lightStone == 0)
				{
					Singleton<Account>.instance.inventory.createItem(value, true);
				}
				else
				{
					InventoryItem lightStoneItem = Singleton<Account>.instance.inventory.getItem((DataCode.Value)(int) value.itemCode);
					lightStoneItem.setAmount(value.itemCount);
				}

				// The pet is removed locally only after success, then the tooltip closes and the
				// management dialog opens.
				Singleton<Account>.instance.petInventory.removePet(_petData.petId);
				
				gevClose();
				openPetManagementInfo();
			}
			else
			{
				MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback);
			}
		});
	}
	
	// 펫 잠금.
	public void gevLock()
	{
		// Pets shown in a Release tooltip cannot be locked or unlocked.
		if(_curTooltipType == PetToolTipType.Release)
		{
			MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_msg_cant_lock_insertd_pet"));
			return;
		}
		
		// Toggles: lockState 1 becomes 0, any other value becomes 1; local state changes only
		// after the server accepts.
		int state = _petData.lockState == 1 ? 0 : 1;
		
		MonoSingleton<SessionManager>.instance.lockPet(Singleton<Account>.instance.id, _petData.petId, (byte)state, (RequestResultCode requestResultCode, Pelteto.Protocol.PublicResult value, System.Action retryCallback)=>
		{
			if(SessionManager.isOK(requestResultCode) == true)
			{
				_petData.setLockState((byte)state);
				petInfo.lockObject.SetActive(_petData.isLock);

				updatePetManagementInfo();
				updateCharacterSlotInfo();
				
				_itemIcon.setPetInfo(_petData, true, false);

				if(_curTooltipType == PetToolTipType.Registeration && null != OnRefreshLockState)
				{
					OnRefreshLockState(_petData.petId, _petData.lockState);
				}
			}
			else
			{
				MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback);
			}
		});
	}
	
	// 환단구 구매 페이지로 이동.
	public void gevBrightener()
	{
		// Refused when active points are already full.
		if(_petData.activePoint >= _petData.maxActivePoint)
		{
			MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_ui_pet_maxactivepoint"));
			return;
		}
		
		DataCode.Value shoesItemCode = ConsumableItemCode.getDataCode(7, 101);
		InventoryItem item = Singleton<Account>.instance.inventory.getItem(shoesItemCode);
		// With no usable item the shop opens; otherwise the item is offered for use.
		if(item == null || item.amount <= 0)
		{
			buyBrightener();
		}
		else
		{
			useBrightener(item);
		}
	}
	
	// 도각 펫 등록.
	public void gevRegistration()
	{
		// The tooltip closes only after a subscriber has handled the pet.
		if(null == OnRegistration)
		{
			return;
		}
		
		OnRegistration(_petData);
		gevClose();
	}
	
	// 도각 펫 해제.
	public void gevRelease()
	{
		// The tooltip closes only after a subscriber has handled the pet.
		if(null == OnRelease)
		{
			return;
		}
		
		OnRelease(_petData);
		gevClose();
	}
	#endregion
	}
}
