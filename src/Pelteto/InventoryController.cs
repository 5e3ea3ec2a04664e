/*
 * Drives an inventory bag panel. It sorts the account's items into category tabs, filters and
 * sorts them for the current avatar, fills a grid of slots, shows tooltips on click, and builds
 * and applies an auto-equip set. openInventory asks the account for inventory info, and its
 * callback runs initInventory, then initTab, then updateInventory. updateInventory stops any
 * running rebuild and starts the update coroutine, which refills _itemSlotList for _tabType and
 * then starts createItems to fill grid objects a batch per frame. _tabType, _filterGrade and
 * _isFilterType are the state that all of these read, and the four setters must run before the
 * panel is used.
 */
using Pelteto.Protocol;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Pelteto
{
    public class InventoryController : MonoBehaviour
    {
        /// <summary>
        /// Called with InfoTabType.BagTab to switch the owning dialog to the bag tab. It is set
        /// through setSelectInfoTab, and calling it before that throws NullReferenceException.
        /// </summary>
        private DialogEquipment.dSelectInfoTab _selectInfoTab;

        [SerializeField]
        private DialogBundle dialogBundle;

        [SerializeField]
        private GUIInventoryTab guiLinker;

        [SerializeField]
        private UILabel itemsCount;

        [SerializeField]
        private UILabel emptyItemLabel;

        [SerializeField]
        private GridController _gridController;

        [SerializeField]
        private AutoEquipRulesPopup autoEquipRulesPopup;

        /// <summary>
        /// Shown or hidden together in Awake according to PropertyTable.enableMythContent.
        /// </summary>
        [SerializeField]
        private GameObject[] hideMythContent;

        private AvatarBase _currentAvatar;
        private CharacterSlot _characterSlot;
        private ToolTipController _tooltipControiller;
        /// <summary>
        /// Grade filter for the equipment tabs, where Invalid means no filter (checkGrade accepts
        /// every item). It also indexes itemCounts for filterCount, so with Invalid that label
        /// shows the total.
        /// </summary>
        private ItemGrade.Value _filterGrade;
        /// <summary>
        /// Tab whose items are listed. UpdateByCategory skips the rebuild when the requested tab
        /// equals this, unless forced.
        /// </summary>
        private InventoryTabType _tabType;
        private bool _isSubWeapon;
        /// <summary>
        /// When true, equipment the current avatar cannot equip is dropped from the equipment tabs
        /// and the empty label uses the "no equipable item" wording. gevCanEquipItem toggles it,
        /// and clickedEmptySlot forces it on.
        /// </summary>
        private bool _isFilterType;

        /// <summary>
        /// Battle power captured by gevAutoEquip before equipping. showAutoEquipResult subtracts it
        /// from the new power.
        /// </summary>
        private int _beforeBattlePower;

        /// <summary>
        /// Per-tab lists of slots. update clears it and fills only the current tab's list, and
        /// createItems and setFocusSlot index that list by grid position.
        /// </summary>
        private MultiSortedDictionary<InventoryTabType, ItemSlot> _itemSlotList = new MultiSortedDictionary<InventoryTabType, ItemSlot>();
        /// <summary>
        /// Filled by Settings.getAutoEquipRules in openInventory. getRecommandedSetItems reads the
        /// LockInventoryItem and LockEquipmentSlot keys with the indexer, so both keys must be
        /// present or Dictionary throws KeyNotFoundException.
        /// </summary>
        private Dictionary<AutoEquipRules, bool> _autoEquipRules = new Dictionary<AutoEquipRules, bool>(2, new AutoEquipRuleComparer());

        /// <summary>
        /// Kept with _createItemsCoroutine so updateInventory can stop a rebuild still in progress
        /// before starting another. Otherwise two coroutines would write the same grid objects.
        /// </summary>
        private Coroutine _updateCoroutine;
        private Coroutine _createItemsCoroutine;

        /// <summary>
        /// The hasInstance check comes first, so the instance accessor is only touched when a
        /// TutorialManager exists. True only while the prefixAttach tutorial is playing.
        /// </summary>
        private bool isPlayingTutorial
        {
            get
            {
                return MonoSingleton<TutorialManager>.hasInstance()
                    && MonoSingleton<TutorialManager>.instance.isPlaying(Protocol.TutorialCategory.prefixAttach);
            }
        }

        /// <summary>
        /// Fills grade label texts and toggles myth-only objects once per component instance.
        /// </summary>
        void Awake()
        {
            // Uses each grade's int value as a label index and skips grades past the array. For
            // example, with 4 labels every grade whose value is 4 or more gets no text.
            for (var grade = ItemGrade.Value.Invalid; grade < ItemGrade.Value.MAX; ++grade)
            {
                var index = (int)grade;

                if (index >= guiLinker.gradeLabels.Length)
                {
                    continue;
                }

                guiLinker.gradeLabels[index].text = ItemGrade.getText(grade);
            }

            if (hideMythContent != null)
            {
                for(int i = 0; i < hideMythContent.Length; i++)
                {
                    hideMythContent[i].SetActive(PropertyTable.enableMythContent);
                }
            }
        }

        /// <summary>
        /// Runs every time the panel is disabled, not only when it is destroyed.
        /// </summary>
        void OnDisable()
        {
            Singleton<Account>.instance.inventory.removeNewItemKeys();
        }

        /// <summary>
        /// _currentAvatar is dereferenced without null checks by filtering, sorting, tooltips and
        /// auto-equip. Only the offline branch of gevAutoEquip checks it.
        /// </summary>
        public void setCurrentAvatar(AvatarBase avatar)
        {
            _currentAvatar = avatar;
        }

        /// <summary>
        /// Overwrites the slot's click callbacks. A filled slot switches the dialog to the bag tab,
        /// and an empty slot opens its category with the equip filter on.
        /// </summary>
        public void setCharacterSlot(CharacterSlot slot)
        {
            _characterSlot = slot;
            _characterSlot.clickFilledSlot = activateBagTab;
            _characterSlot.clickEmptySlot = clickedEmptySlot;
        }

        public void setTooltipController(ToolTipController tooltip)
        {
            _tooltipControiller = tooltip;
        }

        public void setSelectInfoTab(DialogEquipment.dSelectInfoTab selectInfoTab)
        {
            _selectInfoTab = selectInfoTab;
        }

        /// <summary>
        /// The callback checks this != null because Unity's overloaded equality makes a destroyed
        /// component compare equal to null. A panel closed before the reply arrives therefore skips
        /// initInventory.
        /// </summary>
        public void openInventory()
        {
            Account account = Singleton<Account>.instance;
            account.reqInventoryInfoEnterInventory(() =>
            {
                // NGUI 함수는 다음 프레임에 호출되기 때문에
                if (this != null)
                {
                    initInventory();
                }
            });
            // Runs right after the request is issued, not inside its callback.
            Settings.getAutoEquipRules(ref _autoEquipRules);

        }

        /// <summary>
        /// Refreshes the account's new-item state and the tab badges, rebuilds the tabs and list,
        /// then registers this controller with the tooltip controller, which must already be set.
        /// </summary>
        public void initInventory()
        {
            Singleton<Account>.instance.inventory.updateNewItems();
            updateTabsForNewItem();

            initTab();
            _tooltipControiller.setTargetController(this);
        }

        public void slotUpdate(bool shouldUpdateAvatar)
        {
            updateInventory(shouldUpdateAvatar);
        }

        /// <summary>
        /// Only changes inventory data, with false as the second argument. The grid is not
        /// refreshed here.
        /// </summary>
        public void createItem(ItemInfo item)
        {
            Singleton<Account>.instance.inventory.createItem(item, false);
        }

        /// <summary>
        /// Searches each tab's slot list in enum order and stops at the first tab holding the id.
        /// An item found in no list leaves both the inventory and the view unchanged.
        /// </summary>
        public void removeItem(ItemId itemId)
        {
            ItemSlot item = null;
            for (var i = InventoryTabType.MainWeapon; i < InventoryTabType.MAX; ++i)
            {
                // List.Find returns the first match, or null when none matches.
                item = _itemSlotList[i].Find((itm) => itm.itemInfo.itemId == itemId);
                if (item != null)
                {
                    break;
                }
            }

            if (item != null)
            {
                Singleton<Account>.instance.inventory.removeItem(item.itemInfo);
                updateInventory();
            }
        }

        public void removeEquipmentsByGrade(List<ItemGrade.Value> targetList)
        {
            Singleton<Account>.instance.inventory.removeEquipmentsByGrade(targetList);
            updateInventory();
        }

        /// <summary>
        /// Refreshes labels and restarts the list rebuild. When the panel object is inactive it
        /// only refreshes the character slot, because Unity cannot start a coroutine on an inactive
        /// GameObject.
        /// </summary>
        public void updateInventory(bool shouldUpdateAvatar = false)
        {
            if (!gameObject.activeSelf)
            {
                if (_characterSlot != null)
                {
                    _characterSlot.updateSlot();

                    if (shouldUpdateAvatar == true)
                    {
                        // 무기탭 선택 -> Pvp 탭 선택 이후 아바타가 안보이기 때문에
                        infoUpdate();
                    }
                }

                return;
            }

            // Shows the selected grade's text in that grade's color and closes the grade popup on
            // every refresh.
            guiLinker.filterLabel.text = Colors.makeColorNGUIText(ItemGrade.getText(_filterGrade), Colors.getGradeColor(_filterGrade));
            guiLinker.filterPopup.SetActive(false);

            // Both coroutines are stopped. Otherwise an older createItems could keep writing slots
            // from a list that update is about to clear.
            if (_updateCoroutine != null)
            {
                StopCoroutine(_updateCoroutine);
                _updateCoroutine = null;
            }

            if (_createItemsCoroutine != null)
            {
                StopCoroutine(_createItemsCoroutine);
                _createItemsCoroutine = null;
            }

            // isApplyFilterType() is evaluated now, so the coroutine filters according to the tab
            // current at this call.
            updateTabsForNewItem();

            // Tutorial에선 GridController의 생성/갱신 프로세스를 모두 코루틴으로 구성
            _updateCoroutine = StartCoroutine(update(isApplyFilterType()));

            // On this active path _characterSlot is used without the null check the inactive path
            // has.
            if (shouldUpdateAvatar == true)
            {
                // 무기탭 선택 -> Pvp 탭 선택 이후 아바타가 안보이기 때문에
                infoUpdate();
            }
            else
            {
                _characterSlot.updateSlot();
            }
        }

        /// <summary>
        /// Reads the new battle power at once, then shows the gain after
        /// checkUpdateRepresentativeSupporter calls back. For example, 1200 before and 1350 now
        /// shows 150.
        /// </summary>
        public void showAutoEquipResult()
        {
            int currentBattlePower = MonoSingleton<GameManager>.instance.getAvatarBaseBattlePower(_currentAvatar);
            Singleton<Account>.instance.checkUpdateRepresentativeSupporter(_currentAvatar, () =>
            {
                AlertMessage.showCombatPower(currentBattlePower - _beforeBattlePower);
            });
        }

        public void selectDefenceTab()
        {
            // 해당 탭이 이미 선택되어 있을 경우 UpdateByCategory가 호출되지 않기 때문에
            // 여기서 해당 탭을 선택한 뒤 UpdateByCategory를 직접 호출한다.
            for (var tab = InventoryTabType.MainWeapon; tab < InventoryTabType.MAX; ++tab)
            {
                // Turns on only the DefenceGear toggle and turns every other category toggle off.
                guiLinker.categoryTabs[(int)tab].Set(tab == InventoryTabType.DefenceGear);
            }

            // Uses the same handler as the Defence tab's click event, so UpdateByCategory is
            // called without forcedRefresh.
            gevCategoryDefence();
        }

        private void infoUpdate()
        {
            _characterSlot.apply(_currentAvatar, true);
        }

        /// <summary>
        /// Setting _tabType before updateInventory matters, because both update and sortEquipments
        /// read the field rather than a parameter.
        /// </summary>
        private void UpdateByCategory(InventoryTabType type, bool forcedRefresh = false)
        {
            if (_tabType == type && forcedRefresh == false)
            {
                return;
            }

            _tabType = type;
            updateInventory();
        }

        /// <summary>
        /// Range check by enum order from MainWeapon through Accessory. update casts items to
        /// EquipmentItem only when this is true.
        /// </summary>
        private bool isApplyFilterType()
        {
            return
                _tabType >= InventoryTabType.MainWeapon &&
                _tabType <= InventoryTabType.Accessory;
        }

        /// <summary>
        /// Rebuilds the current tab's slot list from inventory data (or from the tutorial item),
        /// updates grade counts and labels, sorts the list, trims surplus grid objects, and hands
        /// grid filling to createItems.
        /// </summary>
        private IEnumerator update(bool isFilter)
        {
            guiLinker.controls.SetActive(isFilter);

            // Everything below runs one frame after updateInventory returns, so _itemSlotList
            // still holds the previous slots until then.
            yield return null;

            _itemSlotList.Clear();

            // The scroll view is reset and disabled while the list changes, then enabled and reset
            // again at the end.
            guiLinker.scrollView.Press(true);
            guiLinker.scrollView.ResetPosition();
            guiLinker.scrollView.enabled = false;

            Inventory inventory = Singleton<Account>.instance.inventory;

            InventoryItem[] items = null;
            InventoryItem item = null;
            int[] itemCounts = new int[(int)ItemGrade.Value.MAX];

            // During the prefixAttach tutorial the list shows only one synthesized item instead of
            // the real inventory.
            if (isPlayingTutorial == true)
            {
                items = addItemForTutorial();
            }
            else
            {
                items = inventory.getItems();
            }

            for (int i = 0; i < items.Length; ++i)
            {
                item = items[i];

                if (getItemCategorize(item) != _tabType)
                {
                    continue;
                }

                // Counts are taken before the grade check, so grade labels count every equippable
                // item in the tab while the list shows only the chosen grade. With 3 Normal and 2
                // Legend and the Legend filter, index Invalid shows 5, Normal 3 and Legend 2, and
                // only the 2 Legend items get slots.
                if (isFilter == true)
                {
                    // 아이템 필터링 체크하여 넘김
                    // 해당 아바타가 장착할 수 없는 아이템은 필터링
                    // 아바타 가방이 아닌 다른 경로로 접근할 경우 현재 선택된 아바타가 비정상적인 값을 넘겨주는 경우가 있으므로
                    // 가방 진입시에만 필터링할 수 있도록 함
                    if (((EquipmentItem)item).canEquip(_currentAvatar) == false && _isFilterType == true)
                    {
                        continue;
                    }

                    // 착용가능한 무기/방어구/장신구의 갯수 Count
                    ++itemCounts[(int)ItemGrade.Value.Invalid];

                    // The Invalid index acts as the running total, and each item also counts
                    // toward its own grade.
                    ++itemCounts[(int)(item as EquipmentItem).grade];

                    // 아이템 필터 등급체크
                    if (checkGrade(item as EquipmentItem) == false)
                    {
                        continue;
                    }
                }

                ItemSlot itemSlot = new ItemSlot();
                itemSlot.itemInfo = item;
                _itemSlotList[_tabType].Add(itemSlot);

                // isNew is set here and read by sortEquipments in the sort just below.
                item.isNew = inventory.isNewItemKey(item.itemId);
            }

            // Writes a count label per grade index and skips grades past the label array.
            for (var grade = ItemGrade.Value.Invalid; grade < ItemGrade.Value.MAX; ++grade)
            {
                var index = (int)grade;
                if (index >= guiLinker.gradeCounts.Length)
                {
                    continue;
                }

                guiLinker.gradeCounts[index].text = itemCounts[index].ToString();
            }
            // With _filterGrade Invalid this shows the total held at index Invalid.
            guiLinker.filterCount.text = itemCounts[(int)_filterGrade].ToString();

            _itemSlotList[_tabType].Sort(sortEquipments);
            
            // The "count/max" label uses the whole inventory's item count, not the current tab's.
            int itemMaxCount = inventory.getEquipSlotCount();
            itemsCount.text = string.Format("{0}/{1}", inventory.getItemCount(), itemMaxCount);


            // Grid objects beyond the new slot count are removed from the end. With 12 objects and
            // 9 slots, indexes 11, 10 and 9 go.
            int gridItemCount = _gridController.getItemCount();
            int itemSlotCount = _itemSlotList[_tabType].Count;

            if (gridItemCount > itemSlotCount)
            {
                for (int i = gridItemCount; i > itemSlotCount; --i)
                {
                    _gridController.removeAt(i - 1);
                }
            }

            // Surviving grid objects are reused by createItems, so only the shortfall is created.
            if (_itemSlotList[_tabType] != null && itemSlotCount > 0)
            {
                emptyItemLabel.text = string.Empty;

                _createItemsCoroutine = StartCoroutine(createItems());
            }
            else
            {
                emptyItemLabel.text = showEmptyItemLabel(isFilter);
            }

            // Re-enabled while createItems may still be filling the grid over later frames.
            guiLinker.scrollView.enabled = true;

            guiLinker.scrollView.ResetPosition();
        }

        /// <summary>
        /// Binds each slot to a grid object and repositions and yields after every 10 items to
        /// spread the work over frames. With 25 items it repositions after items 10 and 20 and once
        /// more at the end.
        /// </summary>
        private IEnumerator createItems()
        {
            List<ItemSlot> itemSlots = _itemSlotList[_tabType];

            // Read once before the loop: indexes below this reuse existing objects, and those at
            // or above it get new ones.
            int gridItemCount = _gridController.getItemCount();

            for (int i = 0, count = itemSlots.Count; i < count; ++i)
            {
                var itemSlot = itemSlots[i];
                itemSlot.rootObject = addItem(itemSlot.itemInfo, i, gridItemCount);

                if ((i + 1) % 10 == 0)
                {
                    _gridController.reposition();

                    yield return null;
                }
            }

            _gridController.reposition();
        }

        /// <summary>
        /// Picks the localized empty-list text for the current tab. The "no equipable item" wording
        /// is used only when both isFilter and _isFilterType are true, and tabs not listed return
        /// an empty string.
        /// </summary>
        private string showEmptyItemLabel(bool isFilter)
        {
            string label = string.Empty;
            switch (_tabType)
            {
            case InventoryTabType.MainWeapon:
                if (isFilter && _isFilterType)
                {
                    label = string.Format(L10n.getText("txt_ui_inventory_no_equipable_item"), L10n.getText("txt_ui_weapon"));
                }
                else
                {
                    label = string.Format(L10n.getText("txt_ui_inevntory_no_item"), L10n.getText("txt_ui_weapon"));
                }
                break;
            case InventoryTabType.SubWeapon:
                if (isFilter && _isFilterType)
                {
                    label = string.Format(L10n.getText("txt_ui_inventory_no_equipable_item"), L10n.getText("txt_ui_sub_weapon"));
                }
                else
                {
                    label = string.Format(L10n.getText("txt_ui_inevntory_no_item"), L10n.getText("txt_ui_sub_weapon"));
                }
                break;
            case InventoryTabType.DefenceGear:
                if (isFilter && _isFilterType)
                {
                    label = string.Format(L10n.getText("txt_ui_inventory_no_equipable_item"), L10n.getText("txt_ui_defense_gear"));
                }
                else
                {
                    label = string.Format(L10n.getText("txt_ui_inevntory_no_item"), L10n.getText("txt_ui_defense_gear"));
                }
                break;
            case InventoryTabType.Accessory:
                if (isFilter && _isFilterType)
                {
                    label = string.Format(L10n.getText("txt_ui_inventory_no_equipable_item"), L10n.getText("txt_ui_accessories"));
                }
                else
                {
                    label = string.Format(L10n.getText("txt_ui_inevntory_no_item"), L10n.getText("txt_ui_accessories"));
                }
                break;
            case InventoryTabType.Consumable:
                label = L10n.getText("txt_ui_inventory_no_consumable_item");
                break;
            }

            return label;
        }

        /// <summary>
        /// Comparison for List.Sort. New items come first and two new items tie. On equipment tabs
        /// ties go down the chain canEquip, need level, battle power, CheckLevel, level, grade,
        /// then attack or defense point. Other tabs return 0, and since List.Sort is unstable, tied
        /// items may change order.
        /// </summary>
        private int sortEquipments(ItemSlot lhs, ItemSlot rhs)
        {
            if (lhs.itemInfo.isNew == true && rhs.itemInfo.isNew == true)
            {
                return 0;
            }

            if (lhs.itemInfo.isNew == true && rhs.itemInfo.isNew == false)
            {
                return -1;
            }

            if (lhs.itemInfo.isNew == false && rhs.itemInfo.isNew == true)
            {
                return 1;
            }

            bool isFilter = isApplyFilterType();
            if (isFilter == true)
            {
                EquipmentItem lhsItem = lhs.itemInfo as EquipmentItem;
                EquipmentItem rhsItem = rhs.itemInfo as EquipmentItem;

                return compareCanEquip(lhsItem, rhsItem);
            }

            return 0;
        }

        /// <summary>
        /// Items the current avatar can equip sort before items it cannot.
        /// </summary>
        private int compareCanEquip(EquipmentItem lhsItem, EquipmentItem rhsItem)
        {
            if (lhsItem.canEquip(_currentAvatar) == true && rhsItem.canEquip(_currentAvatar) == false)
            {
                return -1;
            }

            if (lhsItem.canEquip(_currentAvatar) == false && rhsItem.canEquip(_currentAvatar) == true)
            {
                return 1;
            }

            return compareNeedLevel(lhsItem, rhsItem);
        }

        /// <summary>
        /// Items at or below the avatar's level sort before items above it. At level 30 a level-25
        /// item precedes a level-35 item, and two items on the same side fall through.
        /// </summary>
        private int compareNeedLevel(EquipmentItem lhsItem, EquipmentItem rhsItem)
        {
            var level = _currentAvatar.currentLevel;

            if (lhsItem.level <= level && level < rhsItem.level)
            {
                return -1;
            }

            if (level < lhsItem.level && rhsItem.level <= level)
            {
                return 1;
            }

            return compareBattlePower(lhsItem, rhsItem);
        }

        /// <summary>
        /// The avatar's comparison is against the character loaded in the slot window. A positive
        /// result puts lhs first, so the sign is inverted.
        /// </summary>
        private int compareBattlePower(EquipmentItem lhsItem, EquipmentItem rhsItem)
        {
            var targetCharacter = _characterSlot.showWindowAvatar.loadedCharacter;
            int result = _currentAvatar.compareEquipmentBattlePower(targetCharacter, lhsItem, rhsItem);
            if (result > 0)
            {
                return -1;
            }
            else if (result < 0)
            {
                return 1;
            }

            return compareEquipableLevel(lhsItem, rhsItem);
        }

        /// <summary>
        /// Items passing CheckLevel at the avatar's current level sort first.
        /// </summary>
        private int compareEquipableLevel(EquipmentItem lhsItem, EquipmentItem rhsItem)
        {
            var level = _currentAvatar.currentLevel;

            var equipableLhs = lhsItem.CheckLevel(level);
            var equipableRhs = rhsItem.CheckLevel(level);

            if (equipableLhs && !equipableRhs)
            {
                return -1;
            }

            if (!equipableLhs && equipableRhs)
            {
                return 1;
            }

            return compareLevel(lhsItem, rhsItem);
        }

        /// <summary>
        /// Higher level first. With lhs 20 and rhs 30 the difference is 10, so 1 is returned and
        /// rhs precedes.
        /// </summary>
        private int compareLevel(EquipmentItem lhsItem, EquipmentItem rhsItem)
        {
            var level = rhsItem.level - lhsItem.level;
            if (level > 0)
            {
                return 1;
            }

            if (level < 0)
            {
                return -1;
            }

            return compareGrade(lhsItem, rhsItem);
        }

        /// <summary>
        /// Higher grade first, by enum order. The subtraction mirrors compareLevel.
        /// </summary>
        private int compareGrade(EquipmentItem lhsItem, EquipmentItem rhsItem)
        {
            var grade = rhsItem.grade - lhsItem.grade;
            if (grade > 0)
            {
                return 1;
            }

            if (grade < 0)
            {
                return -1;
            }

            return comparePoint(lhsItem, rhsItem);
        }

        /// <summary>
        /// Weapon tabs compare attack points and other tabs defense points, each computed from
        /// enchant, level and grade. The higher point sorts first, and equal points tie.
        /// </summary>
        private int comparePoint(EquipmentItem lhsItem, EquipmentItem rhsItem)
        {
            int point = 0;

            if (_tabType == InventoryTabType.MainWeapon || _tabType == InventoryTabType.SubWeapon) // 무기
            {
                point = rhsItem.itemTemplate.getAttackPoint(
                    rhsItem.enchant, rhsItem.level, rhsItem.grade)
                    - lhsItem.itemTemplate.getAttackPoint(lhsItem.enchant, lhsItem.level, lhsItem.grade);
            }
            else // 방어구, 장신구
            {
                point = rhsItem.itemTemplate.getDefensePoint(
                   rhsItem.enchant, rhsItem.level, rhsItem.grade)
                    - lhsItem.itemTemplate.getDefensePoint(lhsItem.enchant, lhsItem.level, lhsItem.grade);
            }

            if (point > 0)
            {
                return 1;
            }

            if (point < 0)
            {
                return -1;
            }

            return 0;
        }

        /// <summary>
        /// Invalid accepts every grade, otherwise the grade must match exactly.
        /// </summary>
        private bool checkGrade(EquipmentItem item)
        {
            if (_filterGrade == ItemGrade.Value.Invalid)
            {
                return true;
            }

            return (_filterGrade == item.grade);
        }

        /// <summary>
        /// Scans the real inventory (never the tutorial item) for items with a new key and marks
        /// their tab, then shows each tab's badge. newSymbol is indexed into an array of
        /// InventoryTabType.MAX entries, so it must not be longer.
        /// </summary>
        private void updateTabsForNewItem()
        {
            Inventory inventory = Singleton<Account>.instance.inventory;
            InventoryItem[] items = inventory.getItems();

            bool[] isNewTabs = new bool[(int)InventoryTabType.MAX];
            for (int i = 0; i < items.Length; ++i)
            {
                if (inventory.isNewItemKey(items[i].itemId) == false)
                {
                    continue;
                }

                InventoryTabType tabType = getItemCategorize(items[i]);

                // The tab is already marked, so the item is skipped.
                if (isNewTabs[(int)tabType])
                {
                    continue;
                }
                isNewTabs[(int)tabType] = true;
            }

            for (int i = 0; i < guiLinker.newSymbol.Length; ++i)
            {
                guiLinker.newSymbol[i].SetActive(isNewTabs[i]);
            }
        }

        /// <summary>
        /// Maps an item to a tab by its data code. Weapons split by equip slot into main and sub,
        /// special codes go to Consumable, and any code not classified keeps the MainWeapon
        /// default.
        /// </summary>
        private InventoryTabType getItemCategorize(InventoryItem item)
        {
            InventoryTabType type = InventoryTabType.MainWeapon;

            CodeType.Value codeType = DataCode.getCodeType(item.itemCode);
            switch (codeType)
            {
            case CodeType.equipment:
                EquipPart.Value part = EquipCode.getEquipPart(item.itemCode);
                if (EquipPart.isWeapon(part) == true)
                {
                    if ((item as EquipmentItem).getEquipSlot() == EquipSlot.Value.MainWeapon)
                    {
                        type = InventoryTabType.MainWeapon;
                    }
                    else
                    {
                        type = InventoryTabType.SubWeapon;
                    }
                }
                else if (EquipPart.isGear(part) == true)
                {
                    type = InventoryTabType.DefenceGear;
                }
                else if (EquipPart.isAccessories(part) == true)
                {
                    type = InventoryTabType.Accessory;
                }
                else
                {
                    // InvalidParam
                    // 아이템 분류가 되지 않음
                }
                break;
            case CodeType.special:
                type = InventoryTabType.Consumable;
                break;
            default:
                // InvalidParam
                // 아이템 분류가 되지 않음
                break;
            }

            return type;
        }

        /// <summary>
        /// Reuses the grid object at index when one exists, otherwise creates one and subscribes
        /// the click handler. Reused objects keep their earlier subscription, so the handler is
        /// added once per object.
        /// </summary>
        private GameObject addItem(InventoryItem item, int index, int gridItemCount)
        {
            GameObject uiObject = null;

            if (index < gridItemCount)
            {
                uiObject = _gridController.getItemObject(index);
            }
            else
            {
                uiObject = _gridController.addItem(false);
                var click = uiObject.GetComponent<GridItemClick>();
                click.eventClicked += eventItemClick;
            }

            NormalItemSlot slot = uiObject.GetComponentInChildren<NormalItemSlot>();
            slot.setItemIcon();
            slot.inventoryItemIcon.setItemInfo(item);
            slot.selectEffect.gameObject.SetActive(false);

            // Only equipment gets the set-effect check, which compares the current avatar against
            // the character loaded in the slot window.
            if (DataCode.getCodeType(item.itemCode) == CodeType.equipment)
            {
                AvatarBase avatar = _currentAvatar;

                BaseCharacter equippedAvatar = _characterSlot.showWindowAvatar.loadedCharacter;

                // 레어도에 따른 장착셋트 이펙트 표시
                slot.inventoryItemIcon.checkEquipInfo(item, avatar, equippedAvatar);
            }

            return uiObject;
        }

        /// <summary>
        /// Highlights the slot at invenSlot in the current tab's list and opens a tooltip for its
        /// item. The index comes from a grid click or from the tutorial, so it must be inside the
        /// list.
        /// </summary>
        private void setFocusSlot(int invenSlot)
        {
            GameObject itemObj = _itemSlotList[_tabType][invenSlot].rootObject;

            GameObject selectEff = null;
            NormalItemSlot slot = itemObj.GetComponentInChildren<NormalItemSlot>();
            selectEff = slot.selectEffect.gameObject;

            if (selectEff != null)
            {
                UISprite sprite = selectEff.GetComponent<UISprite>();
                sprite.enabled = true;
            }

            InventoryItem item = _itemSlotList[_tabType][invenSlot].itemInfo;
            if (item == null)
            {
                return;
            }

            var compareAvatar = _characterSlot.showWindowAvatar.loadedCharacter;
            CodeType.Value codeType = DataCode.getCodeType(item.itemCode);
            // Equipment with an invalid equip slot gets no tooltip. In the tutorial a single
            // tooltip is shown. Rings compare against an equipped ring, other slots compare
            // against the equipped item when the avatar can equip the new one, and non-equipment
            // gets a single tooltip with an Invalid slot.
            switch (codeType)
            {
            case CodeType.equipment:
                EquipmentItem equipmentItem = item as EquipmentItem;
                EquipSlot.Value eqipSlot = equipmentItem.getEquipSlot();
                if (EquipSlot.isValid(eqipSlot) == false)
                {
                    break;
                }

                if (isPlayingTutorial)
                {
                    _tooltipControiller.displaySingle(
                        eqipSlot,
                        item,
                        TooltipSource.Inventory,
                        compareAvatar,
                        _currentAvatar,
                        true,
                        true);

                    break;
                }

                // Rings report LeftRing as their slot, so both ring slots are checked here.
                if (eqipSlot == EquipSlot.Value.LeftRing)
                {
                    var left = _currentAvatar.getEquippedItem(EquipSlot.Value.LeftRing);
                    var right = _currentAvatar.getEquippedItem(EquipSlot.Value.RightRing);
                    if (left == null && right == null)
                    {
                        _tooltipControiller.displaySingle(
                            eqipSlot,
                            item,
                            TooltipSource.Inventory,
                            compareAvatar,
                            _currentAvatar,
                            true,
                            true);
                    }
                    else if (left == null)
                    {
                        // Only the right ring is worn, so the slot is switched to RightRing and
                        // the tooltip compares against it.
                        eqipSlot = EquipSlot.Value.RightRing;
                        _tooltipControiller.displayCompare(
                            eqipSlot,
                            right,
                            item,
                            compareAvatar,
                            _currentAvatar,
                            true);
                    }
                    else
                    {
                        // Both the left-only and two-ring cases compare against the left ring. A
                        // negative ring comparison adds one extra true argument to the call.
                        var compareBattlePower = _currentAvatar.compareRingsBattlePower(compareAvatar, equipmentItem);
                        if (compareBattlePower >= 0)
                        {
                            _tooltipControiller.displayCompare(
                                eqipSlot,
                                left,
                                item,
                                compareAvatar,
                                _currentAvatar,
                                true);
                        }
                        else
                        {
                            _tooltipControiller.displayCompare(
                                eqipSlot,
                                left,
                                item,
                                compareAvatar,
                                _currentAvatar,
                                true,
                                true);
                        }
                    }
                }
                else
                {
                    var targetEquipment = _currentAvatar.getEquippedItem(eqipSlot);
                    if (targetEquipment != null)
                    {
                        if (equipmentItem.canEquip(_currentAvatar) == true)
                        {
                            _tooltipControiller.displayCompare(
                                eqipSlot,
                                targetEquipment,
                                item,
                                compareAvatar,
                                _currentAvatar,
                                true);
                        }
                        else
                        {
                            _tooltipControiller.displaySingle(
                                eqipSlot,
                                item,
                                TooltipSource.Inventory,
                                compareAvatar,
                                _currentAvatar,
                                true,
                                true);
                        }
                    }
                    else
                    {
                        _tooltipControiller.displaySingle(
                            eqipSlot,
                            item,
                            TooltipSource.Inventory,
                            compareAvatar,
                            _currentAvatar,
                            true,
                            true);
                    }
                }
                break;
            default:
                _tooltipControiller.displaySingle(
                    EquipSlot.Value.Invalid,
                    item,
                    TooltipSource.Inventory,
                    compareAvatar,
                    _currentAvatar,
                    true,
                    true);
                break;
            }
        }

        /// <summary>
        /// Syncs every category toggle and the equip-filter toggle with the stored state before the
        /// rebuild.
        /// </summary>
        private void initTab()
        {
            for (var type = InventoryTabType.MainWeapon; type < InventoryTabType.MAX; ++type)
            {
                guiLinker.categoryTabs[(int)type].Set(type == _tabType);
            }

            guiLinker.filterObject.Set(_isFilterType);

            updateInventory();
        }

        /// <summary>
        /// Picking the active grade again only closes the popup. A different grade triggers a
        /// rebuild, which also closes it.
        /// </summary>
        private void setGradeFilter(ItemGrade.Value grade)
        {
            if (_filterGrade == grade)
            {
                guiLinker.filterPopup.SetActive(false);
            }
            else
            {
                _filterGrade = grade;
                updateInventory();
            }
        }

        private void eventItemClick(int index)
        {
            setFocusSlot(index);
        }

        private void activateBagTab()
        {
            _selectInfoTab(InfoTabType.BagTab);
        }

        /// <summary>
        /// If the panel is not active in the hierarchy, the dialog first switches to the bag tab.
        /// The refresh is forced so an empty-slot click on the tab already shown still rebuilds
        /// with the filter on.
        /// </summary>
        private void clickedEmptySlot(InventoryTabType tabType)
        {
            if (gameObject.activeInHierarchy == false)
            {
                _selectInfoTab(InfoTabType.BagTab);
            }

            _isFilterType = true;
            guiLinker.filterObject.Set(_isFilterType);
            guiLinker.categoryTabs[(int)tabType].value = true;
            UpdateByCategory(tabType, true);
        }

        /// <summary>
        /// Swaps the two recommended rings when the equipped left ring was chosen for the right
        /// slot or the equipped right ring for the left, so a worn ring keeps its side. With A left
        /// and B right worn and C left, A right recommended, the swap gives A left and C right. The
        /// object casts make the checks compare references.
        /// </summary>
        private void swapRings(ref EquipmentItem[] recommandedSet, EquipmentItem leftRing, EquipmentItem rightRing)
        {
            if (leftRing != null && recommandedSet[(int)EquipSlot.Value.RightRing] != null && (object)recommandedSet[(int)EquipSlot.Value.RightRing] == (object)leftRing
                || rightRing != null && recommandedSet[(int)EquipSlot.Value.LeftRing] != null && (object)recommandedSet[(int)EquipSlot.Value.LeftRing] == (object)rightRing)
            {
                var temp = recommandedSet[(int)EquipSlot.Value.LeftRing];
                recommandedSet[(int)EquipSlot.Value.LeftRing] = recommandedSet[(int)EquipSlot.Value.RightRing];
                recommandedSet[(int)EquipSlot.Value.RightRing] = temp;
            }
        }

        /// <summary>
        /// Starts from the currently equipped item in each slot and replaces a slot when a valid
        /// inventory item beats it in battle power. A second pass fills the right ring slot from a
        /// pool of rings. Online, slots whose choice equals what is already worn are set to null.
        /// </summary>
        private EquipmentItem[] getRecommandedSetItems()
        {
            AvatarBase avatar = _currentAvatar;

            BaseCharacter equippedAvatar = _characterSlot.showWindowAvatar.loadedCharacter;

            EquipmentItem[] recommandedSetItems = new EquipmentItem[(int)EquipSlot.Value.MAX];
            for (var slot = EquipSlot.Value.MainWeapon; slot < EquipSlot.Value.MAX; ++slot)
            {
                recommandedSetItems[(int)slot] = avatar.getEquippedItem(slot);
            }

            // Despite its name, this pool holds both worn rings plus every candidate ring found in
            // the scan below.
            List<EquipmentItem> leftRingSet = new List<EquipmentItem>();
            EquipmentItem equippedLeftRing = recommandedSetItems[(int)EquipSlot.Value.LeftRing];
            if (equippedLeftRing != null)
            {
                leftRingSet.Add(equippedLeftRing);
            }

            EquipmentItem equippedRightRing = recommandedSetItems[(int)EquipSlot.Value.RightRing];
            if (equippedRightRing != null)
            {
                leftRingSet.Add(equippedRightRing);
            }

            InventoryItem[] items = Singleton<Account>.instance.inventory.getItems();

            for (int i = 0, count = items.Length; i < count; ++i)
            {
                EquipmentItem item = items[i] as EquipmentItem;
                if (item == null)
                {
                    continue;
                }

                // 잠금된 아이템 제함
                if (_autoEquipRules[AutoEquipRules.LockInventoryItem] == true
                    && item.lockState == 1)
                {
                    continue;
                }

                // 아바타가 장착 불가능한 아이템 제외
                if (item.canEquip(avatar) == false)
                {
                    continue;
                }

                if (item.CheckLevel(_currentAvatar.currentLevel) == false)
                {
                    continue;
                }

                var equipSlot = item.getEquipSlot();
                // 반지는 왼쪽으로만 장착되는 로직을 무시함
                if (equipSlot == EquipSlot.Value.LeftRing)
                {
                    leftRingSet.Add(item);
                }

                var current = recommandedSetItems[(int)equipSlot];
                // 잠금 된 아이템 제외
                if (_autoEquipRules[AutoEquipRules.LockEquipmentSlot] == true
                    && current != null && current.lockState == 1)
                {
                    continue;
                }

                if (current == null || avatar.compareEquipmentBattlePower(equippedAvatar, item, current, equipSlot) > 0)
                {
                    current = item;
                    recommandedSetItems[(int)equipSlot] = current;
                }
            }

            // Each pooled ring other than the chosen left one competes for the right slot, so one
            // ring never fills both slots. The same lock rule protects the current right pick.
            for (int i = 0, count = leftRingSet.Count; i < count; ++i)
            {
                var ring = leftRingSet[i];
                if (ring == recommandedSetItems[(int)EquipSlot.Value.LeftRing])
                {
                    continue;
                }

                var otherRing = recommandedSetItems[(int)EquipSlot.Value.RightRing];
                // 잠금 된 아이템 제외
                if (_autoEquipRules[AutoEquipRules.LockEquipmentSlot] == true
                    && otherRing != null && otherRing.lockState == 1)
                {
                    continue;
                }

                if (otherRing == null || avatar.compareEquipmentBattlePower(equippedAvatar, ring, otherRing, EquipSlot.Value.RightRing) > 0)
                {
                    otherRing = ring;
                    recommandedSetItems[(int)EquipSlot.Value.RightRing] = otherRing;
                }
            }

            leftRingSet.Clear();
            leftRingSet = null;

            // Left/Right Ring은 순서가 바뀌어도 문제 없지만 플레이어가 장착한 반지가 반대편으로 장착되는 것은 방지하기 위함
            swapRings(ref recommandedSetItems,
                equippedLeftRing,
                equippedRightRing);

            // Only the online path strips unchanged slots, so the request sends only changes.
            // Offline, every non-null slot is equipped again.
            if (MonoSingleton<GameManager>.instance.isOnline == true)
            {
                // 현재와 같은 아이템은 장착해주지 않는다
                for (var slot = EquipSlot.Value.MainWeapon; slot < EquipSlot.Value.MAX; ++slot)
                {
                    if (avatar.getEquippedItem(slot) != null && recommandedSetItems[(int)slot].itemId == avatar.getEquippedItem(slot).itemId)
                    {
                        recommandedSetItems[(int)slot] = null;
                    }
                }
            }

            return recommandedSetItems;
        }

        /// <summary>
        /// Builds a one-item list from the equipment template named by the prefixAttach tutorial's
        /// first input data code, with ItemId.invalid as its id.
        /// </summary>
        private InventoryItem[] addItemForTutorial()
        {
            DataCode.Value prefixAttachCode
                = MonoSingleton<ContentManager>.instance.getGetFirstInputDataCode(TutorialCategory.prefixAttach);

            List<InventoryItem> items = new List<InventoryItem>();

            var template = EquipTable.instance.getTemplate(prefixAttachCode);
            items.Add(new EquipmentItem(ItemId.invalid, template, 1, 0, 1, 0, false));

            return items.ToArray();
        }

        #region event

        /// <summary>
        /// The gev methods are event handlers, and each category handler switches tabs without
        /// forcing a rebuild.
        /// </summary>
        public void gevCategoryWeapon()
        {
            UpdateByCategory(InventoryTabType.MainWeapon);
        }

        public void gevCategorySubwaepon()
        {
            UpdateByCategory(InventoryTabType.SubWeapon);
        }

        public void gevCategoryDefence()
        {
            UpdateByCategory(InventoryTabType.DefenceGear);
        }

        public void gevCategoryAccessories()
        {
            UpdateByCategory(InventoryTabType.Accessory);
        }

        public void gevCategoryCosummerable()
        {
            UpdateByCategory(InventoryTabType.Consumable);
        }

        /// <summary>
        /// Toggles the can-equip filter and rebuilds the current tab.
        /// </summary>
        public void gevCanEquipItem()
        {
            _isFilterType = !_isFilterType;
            updateInventory();
        }

        public void gevOpenFilterPopup()
        {
            guiLinker.filterPopup.SetActive(!guiLinker.filterPopup.activeSelf);
        }

        /// <summary>
        /// Invalid clears the grade filter.
        /// </summary>
        public void gevFilterTotal()
        {
            setGradeFilter(ItemGrade.Value.Invalid);
        }

        public void gevFilterNormal()
        {
            setGradeFilter(ItemGrade.Value.Normal);
        }

        public void gevFilterMasterpiece()
        {
            setGradeFilter(ItemGrade.Value.Masterpiece);
        }

        public void gevFilterArtifact()
        {
            setGradeFilter(ItemGrade.Value.Artifact);
        }

        public void gevFilterLegend()
        {
            setGradeFilter(ItemGrade.Value.Legend);
        }

        public void gevFilterMythic()
        {
            setGradeFilter(ItemGrade.Value.Mythic);
        }

        /// <summary>
        /// Both bundle handlers open the same dialogBundle with the same close callback, which
        /// hides it and reinitializes the inventory.
        /// </summary>
        public void gevOpenSellBundle()
        {
            dialogBundle.open(() =>
            {
                dialogBundle.gameObject.SetActive(false);
                initInventory();
            });
        }

        public void gevOpenDisAssembleBundle()
        {
            dialogBundle.open(() =>
            {
                dialogBundle.gameObject.SetActive(false);
                initInventory();
            });
        }

        public void gevOpenAutoEquipRulesPopup()
        {
            // The popup receives the rules dictionary itself, not a copy.
            autoEquipRulesPopup.open(_autoEquipRules, () =>
            {
                autoEquipRulesPopup.gameObject.SetActive(false);
            });
        }

        /// <summary>
        /// Computes the recommended set and stores the current battle power. Online, heroes and
        /// supporters use separate EquipController requests, and each callback refreshes and then
        /// shows the power change. Offline, each non-null slot is equipped locally, the view is
        /// refreshed with the avatar, and the working_equip tutorial advances, with no power
        /// message.
        /// </summary>
        public void gevAutoEquip()
        {
            EquipmentItem[] recommandedSetItems = getRecommandedSetItems();

            // Read before the avatar null check that only the offline branch has.
            _beforeBattlePower = MonoSingleton<GameManager>.instance.getAvatarBaseBattlePower(_currentAvatar);
            if (MonoSingleton<GameManager>.instance.isOnline == true)
            {
                if (DataCode.getCodeType(_currentAvatar.dataCode) == CodeType.hero)
                {
                    Singleton<EquipController>.instance.reqAutoEquip(this, _currentAvatar, recommandedSetItems, doAfterAutoEquip);
                }
                else
                {
                    Singleton<EquipController>.instance.reqAutoEquipSupporter(this, _currentAvatar, recommandedSetItems, doAfterAutoEquipSupporter);
                }
            }
            else
            {
                AvatarBase avatar = _currentAvatar;
                if (avatar == null)
                {
                    return;
                }

                for (var i = EquipSlot.Value.MainWeapon; i < EquipSlot.Value.MAX; ++i)
                {
                    if (recommandedSetItems[(int)i] != null)
                    {
                        avatar.equip(recommandedSetItems[(int)i], i, Singleton<Account>.instance.inventory, true);
                    }
                }

                updateInventory(true);

                // 튜토리얼 Step 변경
                if (MonoSingleton<TutorialManager>.hasInstance()
                    && MonoSingleton<TutorialManager>.instance.isPlaying(Protocol.TutorialCategory.working_equip))
                {
                    MonoSingleton<TutorialManager>.instance.tryNextStep();
                }
            }
        }

        /// <summary>
        /// Shows a message and stops at the expansion maximum. Otherwise the cost grows with each
        /// purchase: ratio times (count + 1), so a ratio of 100 with 2 expansions costs 300. Only
        /// the Ok button sends the expand request.
        /// </summary>
        public void gevBuyInvenSlot()
        {
            Account account = Singleton<Account>.instance;
            if (account.equipExpansionItemCount == PropertyTable.equiExpandMaxCount)
            {
                MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_ui_extension_max"));

                return;
            }

            uint expandCost = PropertyTable.costEquipExpandRatio * (account.equipExpansionItemCount + 1);

            MonoSingleton<CommonPayBox>.instance.purchaseTextOnly(PaymentMethod.Cash, expandCost, L10n.getText("txt_ui_purchase_bag_extention"), L10n.getText("txt_ui_bag_extension"), (PaymentMessageBoxAction clickedType) =>
            {
                if(clickedType == PaymentMessageBoxAction.Ok)
                    MonoSingleton<ContentManager>.instance.expandEquipmentInvnetory(this, expandCost);
            });

        }

        public void gevHelpTutorial_Bag()
        {
            // Looks the dialog up in the scene rather than through a stored reference.
            DialogEquipment equipSelectDlg = FindObjectOfType<DialogEquipment>();
            equipSelectDlg.helpTutorial_EquipEquipment();
        }

        public void gevTutorialItemClick_1()
        {
            // During prefixAttach the list holds only the synthesized item, so index 0 is that
            // item.
            setFocusSlot(0);
        }

        #endregion // event

        #region callback

        /// <summary>
        /// The hero path refreshes the avatar display, while the supporter path below only
        /// refreshes the slot.
        /// </summary>
        private void doAfterAutoEquip()
        {
            slotUpdate(true);
            showAutoEquipResult();
        }

        private void doAfterAutoEquipSupporter()
        {
            slotUpdate(false);
            showAutoEquipResult();
        }

        #endregion

        /// <summary>
        /// Compares rules with == and hashes them with their own GetHashCode.
        /// </summary>
        private class AutoEquipRuleComparer : IEqualityComparer<AutoEquipRules>
        {
            public bool Equals(AutoEquipRules x, AutoEquipRules y)
            {
                return (x == y);
            }

            public int GetHashCode(AutoEquipRules obj)
            {
                return obj.GetHashCode();
            }
        }

        public delegate GameObject InsertProc(InventoryItem item);
    }
}
