/*
 * Runs a popup where the player picks two equipment items one grade below a target grade and
 * combines them into one item of that grade. setComposeGrade opens it and resets state, and
 * updateContents redraws everything. Picking takes two steps: a grid click opens a tooltip,
 * OnRegisteration records a pending item id and highlights both slots, and pressing a slot moves
 * the item in. tryComposeEquipment checks locks and resources before the server request. On
 * success, inventory updates run and a coroutine redraws the popup and shows the new item.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Pelteto
{
	public class UIComposeEquipmentPopup : MonoBehaviour
	{
		#region Types
		/// <summary>
		/// Called when the popup closes, either from gevClose or from the depth object's close
		/// event.
		/// </summary>
		public delegate void OnCloseTimeCallback();
		/// <summary>
		/// Receives true while the compose effect plays and false once it ends, so a listener can
		/// block the back button during that span.
		/// </summary>
		public delegate void OnPreventBackButton(bool value);

		/// <summary>
		/// The order must match guiLink.tabs, since tab i is switched on when i equals the cast
		/// value of _tabType.
		/// </summary>
		private enum TabType
		{
			Weapon,
			Armor,
			SubWeapon,
			Accessory,
			Boundary
		}

		/// <summary>
		/// One of the two material slots, with an inventory icon, a close button and a highlight
		/// that marks the slot as a target for a pending item.
		/// </summary>
		[System.Serializable]
		private struct UIMaterialItem
		{
			public InventoryItemIcon item;
			public UIButton pressButton;
			public GameObject selected;
			public GameObject closeBtn;

			/// <summary>
			/// A null item clears the slot. Otherwise the icon is shown, the highlight turned off,
			/// and the press and close buttons enabled, so a filled slot can be pressed to open its
			/// release tooltip.
			/// </summary>
			public void setItem(InventoryItem inventoryItem)
			{
				if (null == inventoryItem)
				{
					removeItem();
					return;
				}

				item.gameObject.SetActive(true);
				item.setItemInfo(inventoryItem, true);
				setSelectable(false);
				pressButton.enabled = true;
				closeBtn.SetActive(true);
			}

			public void setSelectable(bool value)
			{
				selected.SetActive(value);
			}

			private void removeItem()
			{
				item.gameObject.SetActive(false);
				item.setEmptyIconInfo();
				setSelectable(false);
				pressButton.enabled = false;
				closeBtn.SetActive(false);
			}
		}

		/// <summary>
		/// Preview of the composed item: a grade sprite, a question mark shown while the type is
		/// unknown, a type icon and the expected level.
		/// </summary>
		[System.Serializable]
		private struct UIResultItem
		{
			public UISprite resultGrade;
			public GameObject questionMark;
			public UISprite itemType;
			public UILabel itemLevel;
		}

		/// <summary>
		/// Shows how many shards of one kind the current selection needs, against how many the
		/// inventory holds.
		/// </summary>
		[System.Serializable]
		private struct UIManaShardItem
		{
			public ConsumableItemType.ManaShardType shardType;
			public UILabel amount;

			/// <summary>
			/// Any shard type other than armor or accessory reads the weapon shard code. The text
			/// is "required/owned". When owned is lower, the text is wrapped in NGUI color tags, so
			/// needing 5 with 3 held shows a red "5/3".
			/// </summary>
			public void updateAmount(int requiredAmount)
			{
				// 재료 확인
				var code = PropertyTable.weaponShardCode;
				if (shardType == ConsumableItemType.ManaShardType.ArmorManaShard)
					code = PropertyTable.armorShardCode;
				else if (shardType == ConsumableItemType.ManaShardType.AccessoryManaShard)
					code = PropertyTable.accessoryShardCode;

				var invenShardAmount = Singleton<Account>.instance.inventory.getConsumeItemAmount(code);
				if (invenShardAmount >= requiredAmount)
					amount.text = $"{requiredAmount.toIntString()}/{invenShardAmount.toIntString()}";
				else
					amount.text = $"[FF0000]{requiredAmount.toIntString()}/{invenShardAmount.toIntString()}[-]";
			}
		}

		/// <summary>
		/// Inspector links to every widget the popup updates.
		/// </summary>
		[System.Serializable]
		private struct GUIComposeEquipmentPopup
		{
			public UILabel title;
			public UIMaterialItem[] matItems;
			public UIResultItem resultItem;
			public UIManaShardItem[] matShards;
			public UIToggle[] tabs;
			public UISprite spriteSortOrder;
			public UIScrollView scrollView;
			public GridController grid;
			public UILabel costInComposeBtn;
			public GameObject animRoot;
			public Animation animation;
			public string animationName;
			public ToolTipController tooltipController;
		}
		#endregion

		#region Variables
		[SerializeField] private GUIComposeEquipmentPopup guiLink;

		/// <summary>
		/// Target grade of the result; candidates are items whose grade is one enum value below it.
		/// </summary>
		private ItemGrade.Value		_grade;
		private TabType				_tabType;
		/// <summary>
		/// The chosen materials; null means the slot is empty, and either slot may be filled first.
		/// </summary>
		private InventoryItem		_firstItem;
		private InventoryItem		_secondItem;
		/// <summary>
		/// Item created by the last successful compose, kept only until the effect coroutine shows
		/// its tooltip.
		/// </summary>
		private InventoryItem		_resultItem;
		/// <summary>
		/// Sort direction by level; false lists higher levels first.
		/// </summary>
		private bool				_ascendingGrade;

		private GameObject _itemTooltipObject;
		private ItemTooltip _itemTooltip;

		/// <summary>
		/// Item confirmed in the tooltip but not yet placed in a slot; reset to ItemId.invalid once
		/// a slot takes it.
		/// </summary>
		private ItemId _currItemId;

		/// <summary>
		/// Set when a tooltip opens and cleared by the register or remove callbacks, so
		/// OnCloseTooltip redraws only when the tooltip closed without either action.
		/// </summary>
		private bool shouldUpdate;

		/// <summary>
		/// Candidates in grid order, so a grid index is also an index into this list.
		/// </summary>
		private List<InventoryItem> _itemList = new List<InventoryItem>();

		/// <summary>
		/// Highest enhance level; only items at this enchant may be used, and they sort first.
		/// </summary>
		private int maxEquipEnchant;

		private GUIDepthObject guiDepthObject;
		private DialogGameInfoUI _gameInfoUI;

		private GameObject animRoot;
		private Animation animation;
		private string animName;
		/// <summary>
		/// Cached clip length, used as the wait in playEffectCoroutine.
		/// </summary>
		private float animTime;

		public OnCloseTimeCallback onCloseTimeCallback;
		public OnPreventBackButton onPreventBackButton;
		#endregion

		// Functions
		private void OnEnable()
		{
			// Each reference is copied from guiLink only on the first enable. An animTime of 0
			// means the clip length has not been read yet.
			if (null == animRoot)
				animRoot = guiLink.animRoot;

			if (null == animation)
				animation = guiLink.animation;

			if (string.IsNullOrEmpty(animName))
				animName = guiLink.animationName;

			if (animTime == 0f)
				animTime = animation[animName].length;

			if (null == guiDepthObject)
				guiDepthObject = gameObject.GetComponent<GUIDepthObject>();

			// A close handler is installed only when the depth object has none, so repeated
			// enables do not replace it. It hides the popup only when onCloseTimeCallback is set.
			if (null != guiDepthObject && null == guiDepthObject.closeEvent)
			{
				guiDepthObject.closeEvent = () =>
				{
					if(onCloseTimeCallback != null)
					{
						onCloseTimeCallback();
						gameObject.SetActive(false);
					}
				};
			}
		}

		public void setGameInfoUI(DialogGameInfoUI gameInfoUI)
		{
			_gameInfoUI = gameInfoUI;
		}

		/// <summary>
		/// Entry point: shows the popup for a target grade and resets tab, slots and sort before a
		/// full redraw. A _tabType of 0 is Weapon.
		/// </summary>
		public void setComposeGrade(ItemGrade.Value targetGrade)
		{
			gameObject.SetActive(true);
			maxEquipEnchant = ItemEnhanceCostRate.getMaxEnhanceLevel();
			_grade = targetGrade;
			_tabType = 0;
			_firstItem = null;
			_secondItem = null;
			_ascendingGrade = false;

			updateContents();
		}

		private void updateContents()
		{
			// Title is the grade name in the grade color, followed by the localized caption.
			guiLink.title.text = $"{Colors.makeColorNGUIText(ItemGrade.getText(_grade), Colors.getGradeColor(_grade))} {L10n.getText("txt_ui_compose_equipment")}";

			for (int i = 0, size = guiLink.tabs.Length; i < size; ++i)
			{
				guiLink.tabs[i].Set(i == (int)_tabType);
			}

			updateMaterialItem(0, _firstItem);
			updateMaterialItem(1, _secondItem);

			updateResultItem();

			updateMaterialShardsAndCost();

			updateScrollList(true);
		}

		private void updateMaterialItem(int index, InventoryItem item)
		{
			guiLink.matItems[index].setItem(item);
		}

		/// <summary>
		/// The grade sprite name is a prefix plus the numeric grade value. Level and type come from
		/// whichever slots are filled.
		/// </summary>
		private void updateResultItem()
		{
			guiLink.resultItem.resultGrade.spriteName = string.Format("{0}{1}", "C_ItemGrade0", (int)_grade);

			if (_firstItem == null && _secondItem == null)
			{
				guiLink.resultItem.questionMark.SetActive(true);
				guiLink.resultItem.itemLevel.text = string.Empty;
			}
			else
			{
				guiLink.resultItem.itemLevel.text = getResultLevelString();
			}

			updateItemType();
		}

		/// <summary>
		/// With one item, the result level is that item's level. With two, it is the lower one, so
		/// levels 40 and 35 give "Lv 35".
		/// </summary>
		private string getResultLevelString()
		{
			if (_firstItem == null && _secondItem == null)
				return string.Empty;
			if (_firstItem != null && _secondItem == null)
				return string.Format("Lv {0}", ((EquipmentItem)_firstItem).level);
			if (_firstItem == null && _secondItem != null)
				return string.Format("Lv {0}", ((EquipmentItem)_secondItem).level);

			var firstItemLevel = ((EquipmentItem)_firstItem).level;
			var secondItemLevel = ((EquipmentItem)_secondItem).level;
			return string.Format("Lv {0}", firstItemLevel < secondItemLevel ? firstItemLevel : secondItemLevel);
		}

		/// <summary>
		/// The type icon appears only when both slots hold items of the same equip type; an empty
		/// slot counts as Invalid and keeps the question mark. Main and sub weapons use base icons,
		/// and other types use the enum name as the sprite.
		/// </summary>
		private void updateItemType()
		{
			EquipType.Value firstItemType = EquipType.Value.Invalid;
			if (_firstItem != null)
				firstItemType = ((EquipmentItem)_firstItem).equipType;

			EquipType.Value secondItemType = EquipType.Value.Invalid;
			if (_secondItem != null)
				secondItemType = ((EquipmentItem)_secondItem).equipType;

			var isSameTypeItem = false;
			if (firstItemType != EquipType.Value.Invalid && secondItemType != EquipType.Value.Invalid && firstItemType == secondItemType)
				isSameTypeItem = true;

			if (isSameTypeItem)
			{
				guiLink.resultItem.questionMark.SetActive(false);
				guiLink.resultItem.itemType.gameObject.SetActive(true);

				if (EquipType.isMainWeapon(firstItemType))
				{
					guiLink.resultItem.itemType.spriteName = EquipType.mainWeaponBaseIcon(firstItemType);
				}
				else if (EquipType.isSubWeapon(firstItemType))
				{
					guiLink.resultItem.itemType.spriteName = EquipType.subWeaponBaseIcon(firstItemType);
				}
				else
				{
					guiLink.resultItem.itemType.spriteName = firstItemType.ToString();
				}
			}
			else
			{
				guiLink.resultItem.questionMark.SetActive(true);
				guiLink.resultItem.itemType.gameObject.SetActive(false);
			}
		}

		// 장비에 따라서 필요한 만나석 양이 다르다.
		private int getManaShardAmount(InventoryItem item, ConsumableItemType.ManaShardType shardType)
		{
			// Returns 0 for an empty slot or a shard kind that does not fit the item. Weapon
			// shards apply to items that are neither gear nor accessory, armor shards to gear, and
			// accessory shards to accessories. Otherwise the amount is read from the price row for
			// the item's level and the target grade's column; grades other than the three listed
			// give 0.
			if (item == null)
				return 0;

			var equipTemplate = BaseDataTable<EquipTable, EquipTemplate, DataCode.Value>.instance.getTemplate(item.itemCode);
			if ((shardType != ConsumableItemType.ManaShardType.WeaponManaShard && shardType != ConsumableItemType.ManaShardType.ArmorManaShard && shardType != ConsumableItemType.ManaShardType.AccessoryManaShard) ||
				(shardType == ConsumableItemType.ManaShardType.WeaponManaShard && (equipTemplate.isGear || equipTemplate.isAccessary)) ||
				(shardType == ConsumableItemType.ManaShardType.ArmorManaShard && !equipTemplate.isGear) ||
				(shardType == ConsumableItemType.ManaShardType.AccessoryManaShard && !equipTemplate.isAccessary))
				return 0;

			var equipItem = (EquipmentItem)item;
			var shardTemplate = BaseDataTable<EquipShopPriceTable, EquipShopPriceTemplate, DataCode.Value>.instance.getTemplateByLevel(equipItem.level);
			if (_grade == ItemGrade.Value.Legend)
				return (int)shardTemplate.shardLegendCompose;
			if (_grade == ItemGrade.Value.Artifact)
				return (int)shardTemplate.shardRelicCompose;
			if (_grade == ItemGrade.Value.Masterpiece)
				return (int)shardTemplate.shardMasterCompose;

			return 0;
		}

		/// <summary>
		/// Gold is 0 until both slots are filled. It is then read from the price row for the lower
		/// of the two levels, in the target grade's column, so levels 40 and 35 are priced at level
		/// 35.
		/// </summary>
		private int getComposePrice()
		{
			var gold = 0;
			if (_firstItem == null || _secondItem == null)
				return gold;

			var firstItem = (EquipmentItem)_firstItem;
			var secondItem = (EquipmentItem)_secondItem;
			var firstItemLevel = ((EquipmentItem)_firstItem).level;
			var secondItemLevel = ((EquipmentItem)_secondItem).level;
			if (firstItemLevel > secondItemLevel)
				firstItemLevel = secondItemLevel;

			var template = BaseDataTable<EquipShopPriceTable, EquipShopPriceTemplate, DataCode.Value>.instance.getTemplateByLevel(firstItemLevel);
			if (_grade == ItemGrade.Value.Legend)
				gold = (int)template.priceLegendCompose;
			else if (_grade == ItemGrade.Value.Artifact)
				gold = (int)template.priceRelicCompose;
			else if (_grade == ItemGrade.Value.Masterpiece)
				gold = (int)template.priceMasterCompose;

			return gold;
		}

		private void updateMaterialShardsAndCost()
		{
			// Each shard kind sums what both slots need. An item of another kind adds 0, so that
			// label shows 0 required.
			foreach (var dummy in guiLink.matShards)
			{
				var shardType = dummy.shardType;
				var amount = 0;
				amount += getManaShardAmount(_firstItem, shardType);
				amount += getManaShardAmount(_secondItem, shardType);
				dummy.updateAmount(amount);
			}

			guiLink.costInComposeBtn.text = getComposePrice().toIntString();
		}

		/// <summary>
		/// Rebuilds and rebinds the candidate list. reposition resets the scroll to the start; tab
		/// and sort changes use it, while slot changes keep the scroll where it is.
		/// </summary>
		private void updateScrollList(bool reposition)
		{
			updateItemList();
			updateItems();

			if (reposition)
				guiLink.scrollView.ResetPosition();
			guiLink.grid.reposition();

			// The sort arrow turns 180 degrees when ascending.
			guiLink.spriteSortOrder.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, _ascendingGrade ? 180 : 0));
		}

		private void updateItemList()
		{
			// Rebuilt from the whole inventory each time.
			_itemList.Clear();

			var items = Singleton<Account>.instance.inventory.getItems();
			var size = items.Length;
			// Materials are one enum step below the target grade.
			var itemGrade = (ItemGrade.Value)((int)_grade - 1);
			for (var i = 0; i < size; ++i)
			{
				var item = items[i];
				var itemId = item.itemId;
				var itemCode = item.itemCode;

				// 등록된 항목은 제외
				if ((_firstItem != null && _firstItem.itemId == itemId) || (_secondItem != null && _secondItem.itemId == itemId))
					continue;

				// 장비 인벤토리만 검색
				if (DataCode.getCodeType(itemCode) != DataCode.Type.Equipment)
					continue;

				// Items with no equipment template are skipped.
				var equipTemp = BaseDataTable<EquipTable, EquipTemplate, DataCode.Value>.instance.getTemplate(itemCode);
				if (equipTemp == null || equipTemp.itemGrade != itemGrade)
					continue;

				// 현재 탭에 해당되는 항목만 표시한다
				if ((_tabType == TabType.Weapon && equipTemp.isMainWeapon == false) ||
					(_tabType == TabType.SubWeapon && equipTemp.isSubWeapon == false) ||
					(_tabType == TabType.Armor && equipTemp.isGear == false) ||
					(_tabType == TabType.Accessory && equipTemp.isAccessary == false))
					continue;

				_itemList.Add(item);
			}

			_itemList.Sort(sortOrder);
		}

		/// <summary>
		/// Items at max enchant come first, then items are ordered by level, descending unless
		/// _ascendingGrade. In descending order, levels 30 and 40 give 40 - 30 = 10, so the
		/// level-30 item goes after the level-40 one.
		/// </summary>
		private int sortOrder(InventoryItem lhv, InventoryItem rhv)
		{
			var lEquip = (EquipmentItem)lhv;
			var rEquip = (EquipmentItem)rhv;
			var lEnc = lEquip.enchant;
			var rEnc = rEquip.enchant;

			if (lEnc == maxEquipEnchant && rEnc != maxEquipEnchant)
				return -1;
			if (lEnc != maxEquipEnchant && rEnc == maxEquipEnchant)
				return 1;

			var lLv = lEquip.level;
			var rLv = rEquip.level;
			if (lLv == rLv)
				return 0;

			if (_ascendingGrade)
				return lLv - rLv;
			else
				return rLv - lLv;
		}

		/// <summary>
		/// Grid objects are reused: surplus ones are hidden, existing ones are shown again, and new
		/// ones are added as needed. The click handler is attached only when an object is created,
		/// so a reused object is not subscribed twice.
		/// </summary>
		private void updateItems()
		{
			var gridController = guiLink.grid;
			var itemCount = gridController.getItemCount();
			var size = _itemList.Count;
			GameObject item = null;

			if (itemCount > size)
			{
				for (var i = itemCount - 1; i >= size; --i)
				{
					item = gridController.getItemObject(i);
					item.SetActive(false);
				}
			}

			for (var i = 0; i < size; ++i)
			{
				if (itemCount > i)
				{
					item = gridController.getItemObject(i);
					item.SetActive(true);
				}
				else
				{
					item = gridController.addItem(false);
					var gridItemClick = item.GetComponent<GridItemClick>();
					gridItemClick.eventClicked += OnItemClicked;
				}

				var itemSlot = item.GetComponentInChildren<NormalItemSlot>();
				itemSlot.setItemIcon();
				itemSlot.inventoryItemIcon.setComposeEquipmentItemInfo(_itemList[i], maxEquipEnchant);
				// Clears any highlight left from an earlier click.
				itemSlot.selectEffect.gameObject.SetActive(false);
			}
		}

		private void toggleSortOrder()
		{
			_ascendingGrade = !_ascendingGrade;
			updateScrollList(true);
		}

		/// <summary>
		/// Choosing the current tab does nothing.
		/// </summary>
		private void changeTab(TabType targetType)
		{
			if (_tabType == targetType)
				return;

			_tabType = targetType;
			updateScrollList(true);
		}

		/// <summary>
		/// shouldUpdate is raised before the tooltip opens. The tooltip's register, remove and
		/// close callbacks come back to this popup.
		/// </summary>
		private void showItemTooltip(InventoryItem inventoryItem, ItemComposeOption option)
		{
			shouldUpdate = true;

			var equipment = (EquipmentItem)inventoryItem;
			guiLink.tooltipController.displayCompose(inventoryItem, equipment.getEquipSlot(), TooltipSource.EquipCompose, option, OnRegisteration, OnRemoveMaterial, OnCloseTooltip);
		}

		/// <summary>
		/// The grid is rebuilt so the freed item reappears as a candidate.
		/// </summary>
		private void removeMatItem(int index)
		{
			if(index == 0)
			{
				_firstItem = null;
			}
			else if (index == 1)
			{
				_secondItem = null;
			}
			updateMaterialItem(index, null);
			updateScrollList(false);
		}

		/// <summary>
		/// Places the pending item in the given slot. The item is looked up in _itemList by
		/// _currItemId; if it is not found, the slot becomes empty. Both highlights are cleared and
		/// the pending id is reset, so the next slot press opens a tooltip instead.
		/// </summary>
		private void insertMatItem(int index)
		{
			InventoryItem item = null;
			var size = _itemList.Count;
			for (var i = 0; i < size; ++i)
			{
				if (_itemList[i].itemId == _currItemId)
				{
					item = _itemList[i];
					break;
				}
			}

			_currItemId = ItemId.invalid;
			guiLink.matItems[0].selected.SetActive(false);
			guiLink.matItems[1].selected.SetActive(false);

			if (index == 0)
			{
				_firstItem = item;
				updateMaterialItem(0, _firstItem);
			}
			else
			{
				_secondItem = item;
				updateMaterialItem(1, _secondItem);
			}

			guiLink.matItems[0].pressButton.enabled = (null != _firstItem);
			guiLink.matItems[1].pressButton.enabled = (null != _secondItem);

			updateMaterialShardsAndCost();

			// The list is rebuilt so the placed item leaves the candidates.
			updateScrollList(false);
		}

		/// <summary>
		/// Returns false for an id not in the current list. For an item below max enchant, it shows
		/// a message and returns false.
		/// </summary>
		private bool enableCompose(ItemId itemId)
		{
			InventoryItem item = null;
			var size = _itemList.Count;
			for (var i = 0; i < size; ++i)
			{
				if (_itemList[i].itemId == itemId)
				{
					item = _itemList[i];
					break;
				}
			}

			if (item == null)
				return false;

			var equipItem = (EquipmentItem)item;
			if (maxEquipEnchant > equipItem.enchant)
			{
				MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_msg_cannot_compose_equipment_by_enchant"), null);
				return false;
			}

			return true;
		}
		#region callback functions
		/// <summary>
		/// Highlights the clicked grid slot and opens its tooltip with the register option; the
		/// index maps straight into _itemList.
		/// </summary>
		private void OnItemClicked(int index)
		{
			var itemSlot = guiLink.grid.getItemObject(index);
			if (null != itemSlot)
			{
				var inventoryItem = itemSlot.GetComponent<NormalItemSlot>();
				if (null != inventoryItem)
				{
					inventoryItem.selectEffect.SetActive(true);
				}
			}

			showItemTooltip(_itemList[index], ItemComposeOption.Registeration);
		}

		/// <summary>
		/// After the check passes, records the id and enables and highlights both slots, then waits
		/// for the player to press one. Clearing shouldUpdate stops the close callback from
		/// redrawing and wiping the highlights.
		/// </summary>
		private void OnRegisteration(ItemId itemId)
		{
			if (!enableCompose(itemId))
				return;

			shouldUpdate = false;
			_currItemId = itemId;
			guiLink.matItems[0].pressButton.enabled = true;
			guiLink.matItems[1].pressButton.enabled = true;
			guiLink.matItems[0].selected.SetActive(true);
			guiLink.matItems[1].selected.SetActive(true);
		}

		/// <summary>
		/// Empties whichever slot holds the id. The grid is rebuilt only when a slot was actually
		/// emptied, while costs and preview are always redrawn.
		/// </summary>
		private void OnRemoveMaterial(ItemId itemId)
		{
			shouldUpdate = false;

			var shouldUpScrollList = false;
			if(_firstItem != null && _firstItem.itemId == itemId)
			{
				_firstItem = null;
				updateMaterialItem(0, _firstItem);
				shouldUpScrollList = true;
			}
			else if (_secondItem != null && _secondItem.itemId == itemId )
			{
				_secondItem = null;
				updateMaterialItem(1, _secondItem);
				shouldUpScrollList = true;
			}

			updateMaterialShardsAndCost();
			updateResultItem();
			
			if(shouldUpScrollList)
				updateScrollList(false);
		}

		/// <summary>
		/// Restores slot visuals and the grid when the tooltip closed without register or remove.
		/// For example, after a candidate is clicked and dismissed, the rebind clears its
		/// highlight.
		/// </summary>
		private void OnCloseTooltip()
		{
			if(shouldUpdate == false)
				return;

			shouldUpdate = false;
			updateMaterialItem(0, _firstItem);
			updateMaterialItem(1, _secondItem);
			updateScrollList(false);
		}

		private void preventBackButton(bool value)
		{
			if (onPreventBackButton == null)
				return;

			onPreventBackButton(value);
		}
		#endregion

		#region callback events for server
		/// <summary>
		/// Both slots must be filled. Checks run in order: locks, gold, then weapon, armor and
		/// accessory shards. The first failing check shows its message and stops, so only one
		/// message appears.
		/// </summary>
		private void tryComposeEquipment()
		{
			if (_firstItem == null || _secondItem == null)
				return;

			var account = Singleton<Account>.instance;
			var inventory = account.inventory;

			if (inventory.islockedEquipment(_firstItem.itemId) == true || inventory.islockedEquipment(_secondItem.itemId) == true)
			{
				MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_msg_cant_compose_locked_item"), null);
				return;
			}
			else if (account.hasEnoughGold((uint)getComposePrice()) == false)
			{
				MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_msg_not_enough_gold"), null);
				return;
			}
			else if(account.hasEnoughWeaponShard((uint)(getManaShardAmount(_firstItem, ConsumableItemType.ManaShardType.WeaponManaShard) + getManaShardAmount(_secondItem, ConsumableItemType.ManaShardType.WeaponManaShard))) == false)
			{
				MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_msg_not_enough_weapon_manashard"), null);
				return;
			}
			else if (account.hasEnoughArmorShard((uint)(getManaShardAmount(_firstItem, ConsumableItemType.ManaShardType.ArmorManaShard) + getManaShardAmount(_secondItem, ConsumableItemType.ManaShardType.ArmorManaShard))) == false)
			{
				MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_msg_not_enough_armor_manashard"), null);
				return;
			}
			else if (account.hasEnoughAccessoryShard((uint)(getManaShardAmount(_firstItem, ConsumableItemType.ManaShardType.AccessoryManaShard) + getManaShardAmount(_secondItem, ConsumableItemType.ManaShardType.AccessoryManaShard))) == false)
			{
				MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_msg_not_enough_accessory_manashard"), null);
				return;
			}

			reqComposeEquipment();
		}

		/// <summary>
		/// Plays the effect for the clip length, then redraws the popup, which by then shows empty
		/// slots. It then opens the result tooltip and lets the back button work again.
		/// </summary>
		private IEnumerator playEffectCoroutine()
		{
			animRoot.SetActive(true);
			animation.Rewind(animName);
			animation.Play(animName);

			yield return new WaitForSeconds(animTime);

			animation.Stop(animName);

			updateContents();

			animRoot.SetActive(false);

			showItemTooltip(_resultItem, ItemComposeOption.Result);
			_resultItem = null;
			preventBackButton(false);
		}

		/// <summary>
		/// Sends both materials with their ids, codes and levels. On success, the back button is
		/// blocked, the reward item is created and looked up, and the effect starts.
		/// </summary>
		private void reqComposeEquipment()
		{
			MonoSingleton<SessionManager>.instance.composeEquipment(Singleton<Account>.instance.id, _firstItem.itemId, _firstItem.itemCode, ((EquipmentItem)_firstItem).level, _secondItem.itemId, _secondItem.itemCode, ((EquipmentItem)_secondItem).level, (requestResultCode, value, retryCallback) =>
			{
				if (SessionManager.isOK(requestResultCode))
				{
					preventBackButton(true);
					var account = Singleton<Account>.instance;
					var inventory = account.inventory;
					var itemInfo = value.reward;
					inventory.createItem(itemInfo);
					_resultItem = inventory.getItem(itemInfo.itemDataCode);
					// The coroutine runs only to its first wait here, so the inventory updates and
					// slot resets below finish before it redraws.
					StartCoroutine(playEffectCoroutine());

					// 재화 사용
					account.setGold((uint)value.cost);
					// _gameInfoUI must have been set through setGameInfoUI before a compose
					// succeeds.
					_gameInfoUI.updateContent();
					inventory.setAmount(value.shard1);
					inventory.setAmount(value.shard2);
					inventory.removeItem(_firstItem.itemId);
					inventory.removeItem(_secondItem.itemId);

					// Slots are cleared only after their ids have been used for removal.
					_firstItem = null;
					_secondItem = null;
				}
				else
				{
					// Failure handling, including retry, is passed to the session manager.
					MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback);
				}
			});
		}
		#endregion

		#region UI Event functions
		public void gevHelp()
		{
			
		}

		/// <summary>
		/// Close button of a slot: clears the slot, then redraws costs and the preview.
		/// </summary>
		public void gevRemoveFirstMatItem()
		{
			removeMatItem(0);
			updateMaterialShardsAndCost();
			updateResultItem();
		}

		public void gevRemoveSecondMatItem()
		{
			removeMatItem(1);
			updateMaterialShardsAndCost();
			updateResultItem();
		}

		/// <summary>
		/// With a pending item, the press places it in this slot. Otherwise a filled slot opens its
		/// release tooltip, and an empty one does nothing.
		/// </summary>
		public void gevPressedFirstItemSlot()
		{
			if (0 != _currItemId)
			{
				insertMatItem(0);
				updateResultItem();
			}
			else if(_firstItem != null)
			{
				showItemTooltip(_firstItem, ItemComposeOption.Release);
			}
		}

		public void gevPressedSecondItemSlot()
		{
			if (0 != _currItemId)
			{
				insertMatItem(1);
				updateResultItem();
			}
			else if (_secondItem != null)
			{
				showItemTooltip(_secondItem, ItemComposeOption.Release);
			}
		}

		/// <summary>
		/// Runs the close callback if set, then hides the popup.
		/// </summary>
		public void gevClose()
		{
			if(null != onCloseTimeCallback)
				onCloseTimeCallback();

			gameObject.SetActive(false);
		}

		/// <summary>
		/// Tab handlers refill the list for their filter and reset the scroll; the toggle widgets
		/// are set only in updateContents.
		/// </summary>
		public void gevTabWeapon()
		{
			changeTab(TabType.Weapon);
		}

		public void gevTabSubWeapon()
		{
			changeTab(TabType.SubWeapon);
		}

		public void gevTabArmor()
		{
			changeTab(TabType.Armor);
		}

		public void gevTabAccessory()
		{
			changeTab(TabType.Accessory);
		}

		public void gevToggleSortOrder()
		{
			toggleSortOrder();
		}

		/// <summary>
		/// Runs the checks and, if they pass, the server request.
		/// </summary>
		public void gevComposeEquipment()
		{
			tryComposeEquipment();
		}
		#endregion
	}
}
