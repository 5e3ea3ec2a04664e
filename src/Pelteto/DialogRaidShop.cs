/*
 * Runs a raid-coin equipment shop dialog. open picks a level step and a category from the
 * equipment type it was opened for, builds one menu icon per category, and the chosen category
 * rebuilds the item grid in a coroutine one frame later. Levels move in steps of five, set from
 * the slider or the up and down buttons, and each change relabels the level and re-levels the item
 * icons currently held. Buying goes from popup to coin check to inventory-space check to a server
 * request; on success raid coin is deducted locally, the received item is shown and the coin label
 * refreshed. _shopCategory, _equipmentStep and _selectedEquipType are shared state read by
 * pricing, sorting and item setup.
 */
using System.Collections;
using System.Collections.Generic;
using Pelteto.Protocol;
using UnityEngine;

namespace Pelteto
{
    public class DialogRaidShop : DialogBase
    {
        [SerializeField] private UIScrollView menuScrollview;
        [SerializeField] private GridController menuGridController;
        [SerializeField] private UIScrollView itemScrollview;
        [SerializeField] private GridController itemGridController;
        [SerializeField] private ItemTooltipLevelSlider levelSlider;
        [SerializeField] private UILabel levelLabel;
        [SerializeField] private UILabel raidCoinLabel;

        /// <summary>
        /// Current category; updateByCategory compares against it to skip rebuilding the grid when
        /// the same menu is picked again.
        /// </summary>
        private EquipShopCategory _shopCategory = EquipShopCategory.Boundary;
        
        /// <summary>
        /// Level step from 0 up to _maxEquipmentLevelInCatalog; getEquipmentLevel turns it into the
        /// displayed level.
        /// </summary>
        private int _equipmentStep;
        /// <summary>
        /// Set by the level buttons right after they move the slider, so the next gevSetLevel call
        /// skips recomputing the step from the slider and only clears the flag.
        /// </summary>
        private bool _setLevelByBtn;
        private List<EquipShopMenuIcon> _shopMenuIcons = new List<EquipShopMenuIcon>();

        private GameObject _itemboxGotchaObject;
        private DialogItemboxGotcha _dialogItemboxGotcha;

        /// <summary>
        /// Shop items per category, taken from the account in open; getSortedShopItemList writes
        /// order fields into these same entries.
        /// </summary>
        private MultiSortedDictionary<EquipShopCategory, ShopItemInfo> _equipmentList;
        private EquipType.Value _selectedEquipType;
        private List<EquipShopItemIcon> _equipmentItems = new List<EquipShopItemIcon>();

        /// <summary>
        /// Running grid rebuild, kept so a newer category choice or deactivation can stop it before
        /// it adds items.
        /// </summary>
        private Coroutine _updateShopMenuCoroutine;
        private int _maxEquipmentLevelInCatalog;

        private void Awake()
        {
            // Highest step: for example a max avatar level of 100 gives 20 steps, making Lv100 the
            // top catalog level.
            _maxEquipmentLevelInCatalog = PropertyTable.maxAvatarLevel / 5;
        }

        public override void onActivateDialogMenu()
        {
            base.onActivateDialogMenu();

            base.init(L10n.getText("txt_ui_raidshop_title"), gameObject);
            uiUpdate();
        }

        public override void onDeactivateDialogMenu()
        {
            base.onDeactivateDialogMenu();

            // Stopping the pending rebuild keeps it from filling the grid after the dialog is
            // deactivated.
            if (_updateShopMenuCoroutine != null)
            {
                StopCoroutine(_updateShopMenuCoroutine);
                _updateShopMenuCoroutine = null;
            }
        }

        public void open(int level, EquipType.Value selectedEquipType = default(EquipType.Value))
        {
            // Resetting here makes the later updateByCategory call see a change and rebuild the
            // grid even if the dialog last showed the same menu, as long as Boundary is not the
            // category chosen below.
            _shopCategory = EquipShopCategory.Boundary;

            _selectedEquipType = selectedEquipType;
            // The given level is floored to a step of five: level 37 gives step 7, shown as Lv35,
            // and levels 0 to 4 give step 0, shown as Lv1.
            setEquipmentLevel(level / 5);
            // Moves the slider to the step as a fraction of the highest step, e.g. step 7 of 20
            // gives 0.35.
            levelSlider.levelSlider.value = (float)_equipmentStep / _maxEquipmentLevelInCatalog;

            _equipmentList = Singleton<Account>.instance.raidEquipmentList;

            // Needs _equipmentList set first, because selecting the menu starts the grid rebuild
            // that reads it.
            createMenuIcon(getSelectedCatagory(selectedEquipType));
            updateRaidCoin();
        }

        /// <summary>
        /// Maps an equipment type to its shop menu; a type none of the four checks accept falls
        /// back to Weapon.
        /// </summary>
        private EquipShopCategory getSelectedCatagory(EquipType.Value equipType)
        {
            if(EquipType.isMainWeapon(equipType))
            {
                return EquipShopCategory.Weapon;
            }
            else if(EquipType.isSubWeapon(equipType))
            {
                return EquipShopCategory.SubWeapon;
            }
            else if(EquipType.isGear(equipType))
            {
                return EquipShopCategory.Defence;
            }
            else if(EquipType.isAccessary(equipType))
            {
                return EquipShopCategory.Accessory;
            }

            return  EquipShopCategory.Weapon;
        }

        private void createMenuIcon(EquipShopCategory category)
        {
            menuGridController.removeAllItem();

            _shopMenuIcons.Clear();
            // Index of the icon for the requested category; stays 0, the first icon, if no icon
            // matches.
            int selectedIndex = 0;
            for (EquipShopCategory item = EquipShopCategory.Weapon; item < EquipShopCategory.Count; item++)
            {
                GameObject shopMenuIcon = menuGridController.addItem(false);
                // Clicks come back through selectShopMenu, which receives the icon's index.
                shopMenuIcon.GetComponent<GridItemClick>().eventClicked += selectShopMenu;
                EquipShopMenuIcon equipShopMenuIcon = shopMenuIcon.GetComponent<EquipShopMenuIcon>();
                equipShopMenuIcon.updateContent(item);

                if (category == item)
                {
                    selectedIndex = _shopMenuIcons.Count;
                }

                _shopMenuIcons.Add(equipShopMenuIcon);
            }

            menuGridController.reposition();
            menuScrollview.ResetPosition();

            // Goes through the same path as a click, so the requested category's icon is
            // highlighted and its items loaded.
            selectShopMenu(selectedIndex);
        }

        private void selectShopMenu(int index)
        {
            // An out-of-range index falls back to the first icon.
            if (index < 0 || index >= _shopMenuIcons.Count)
            {
                index = 0;
            }

            for (int i = 0, count = _shopMenuIcons.Count; i < count; i++)
            {
                _shopMenuIcons[i].select(index == i);
            }

            updateByCategory(_shopMenuIcons[index].shopCategory);
        }

        private void updateByCategory(EquipShopCategory category)
        {
            if (_shopCategory == category)
            {
                return;
            }

            _shopCategory = category;

            // Only one rebuild runs at a time; an unfinished one for the old category is stopped
            // before the new one starts.
            if (_updateShopMenuCoroutine != null)
            {
                StopCoroutine(_updateShopMenuCoroutine);
                _updateShopMenuCoroutine = null;
            }

            _updateShopMenuCoroutine = StartCoroutine(updateShopMenu());
        }

        private IEnumerator updateShopMenu()
        {
            itemGridController.removeAllItem();
            _equipmentItems.Clear();

            yield return null;

            List<ShopItemInfo> itemList = getSortedShopItemList();

            for (int i = 0, count = itemList.Count; i < count; i++)
            {
                addShopItem(i, itemList[i]);
            }

            itemGridController.reposition();
            itemScrollview.ResetPosition();
        }

        private void addShopItem(int index, ShopItemInfo shopItemInfo)
        {
            GameObject shopItem = itemGridController.addItem(false);
            EquipShopItemIcon equipShopItemIcon = shopItem.GetComponent<EquipShopItemIcon>();
            // Each icon is set up for the current level and category; later level changes reach it
            // through syncItemsLevel.
            equipShopItemIcon.updateShopItem(shopItemInfo, getEquipmentLevel(), _shopCategory);
            // The icon's purchase request comes back here with a shop item code.
            equipShopItemIcon.eventPurchasePopup += purchaseItemPopup;

            _equipmentItems.Add(equipShopItemIcon);
        }

        private void purchaseItemPopup(DataCode.Value shopItemCode)
        {
            // Looks up the shop item template for the code the icon sent and opens the
            // confirmation for it.
            ShopItemTemplate shopItemTemplate = BaseDataTable<ShopItemTable, ShopItemTemplate, DataCode.Value>.instance.getTemplate(shopItemCode);
            showPurchaseItemPopup(shopItemTemplate);
        }

        private void showPurchaseItemPopup(ShopItemTemplate shopItemTemplate)
        {
            DataCode.Value shopItemCode = shopItemTemplate.shopItemCode;
            int level = getEquipmentLevel();
            // The localized name is used as a format string that receives the current level, so
            // the title shows the level being bought.
            string title = string.Format(L10n.getDataCodeName(shopItemTemplate.shopItemCode), level);
            string desc = L10n.getDataCodeDesc(shopItemTemplate.shopItemCode);
            // Stays 0 when the price table has no row for this level; otherwise it is the raid
            // price for the current category.
            uint cost = 0;

            EquipShopPriceTemplate template = BaseDataTable<EquipShopPriceTable, EquipShopPriceTemplate, DataCode.Value>.instance.getTemplateByLevel(level);
            if (template != null)
            {
                cost = getRaidPrice();
            }

            // Only a Yes answer continues to purchaseItem, carrying the cost shown in the popup.
            MonoSingleton<CommonPayBox>.instance.purchaseItem(shopItemTemplate.targetItemCode, shopItemTemplate.paymentMethod, cost, title, desc,
                (clickedType) =>
                {
                    if (clickedType == PaymentMessageBoxAction.Yes)
                    {
                        purchaseItem(shopItemCode, shopItemTemplate.paymentMethod, cost);
                    }
                },
                    null, true);
        }

        /// <summary>
        /// Picks the raid coin price column for the current category from the price row of the
        /// current level, e.g. Defence reads raidGear; no row, or a category outside the four,
        /// gives 0.
        /// </summary>
        private uint getRaidPrice()
        {
            int level = getEquipmentLevel();
            EquipShopPriceTemplate template = BaseDataTable<EquipShopPriceTable, EquipShopPriceTemplate, DataCode.Value>.instance.getTemplateByLevel(level);
            if (template != null)
            {
                switch (_shopCategory)
                {
                    case EquipShopCategory.Weapon:
                        return template.raidWeapon;
                    case EquipShopCategory.SubWeapon:
                        return template.raidSubweapon;
                    case EquipShopCategory.Defence:
                        return template.raidGear;
                    case EquipShopCategory.Accessory:
                        return template.raidAccessary;
                }
            }
            return 0;
        }

        private void purchaseItem(DataCode.Value shopItemCode, PaymentMethod paymentMethod, uint itemCost)
        {
            // Stops here when the account cannot pay; checkPrice has already shown the not-enough
            // message.
            if (!checkPrice(paymentMethod, itemCost))
            {
                return;
            }

            purchaseDecided(shopItemCode, paymentMethod, itemCost);
        }

        private bool checkPrice(PaymentMethod paymentMethod, uint itemCost)
        {
            Account account = Singleton<Account>.instance;
            bool enough = account.hasEnoughPayment(paymentMethod, itemCost);
            if (!enough)
            {
                account.notEnoughPaymentMessage(paymentMethod);
            }
            return enough;
        }

        private void purchaseDecided(DataCode.Value shopItemCode, PaymentMethod paymentMethod, uint itemCost)
        {
            // With a full equipment inventory no request is sent; the player may instead jump to
            // the active avatar's inventory bag tab.
            if (Singleton<Account>.instance.isFullEquip())
            {
                MonoSingleton<CommonMessageBox>.instance.showYesNo(L10n.getText("txt_msg_not_enough_inventory"), L10n.getText("txt_ui_shorcut_to_inventory"), string.Empty, (actionType) =>
                {
                    if (actionType == MessageBoxAction.Yes)
                    {
                        MonoSingleton<DialogMenuManager>.instance.openInventory(Singleton<Account>.instance.activeAvatar.dataCode, Singleton<SupporterManager>.instance.selectedNormalPartyType, InfoTabType.BagTab);
                    }
                });
            }
            else
            {
                // The level is read again here and narrowed to ushort for the request.
                reqBuyEquipment(shopItemCode, paymentMethod, (ushort)getEquipmentLevel(), itemCost);
            }
        }

        private void reqBuyEquipment(DataCode.Value shopItemCode, PaymentMethod paymentMethod, ushort level, uint itemCost)
        {
            // On success the coin is deducted on the client as well, then the received item is
            // shown and the coin label refreshed; on failure SessionManager handles the result
            // code with the retry callback it supplied.
            MonoSingleton<SessionManager>.instance.buyEquipment(Singleton<Account>.instance.id, Singleton<Account>.instance.activeAvatar.id, shopItemCode, paymentMethod, level, itemCost, (requestResultCode, value, retryCallback) =>
            {
                if (SessionManager.isOK(requestResultCode))
                {
                    Singleton<Account>.instance.decreaseRaidCoin(itemCost);
                    showItemboxGotcha(value.item);
                    updateRaidCoin();
                }
                else
                {
                    MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback);
                }
            });
        }

        public void showItemboxGotcha(ItemInfo itemInfo)
        {
            // Activates the item box dialog under this dialog's transform, keeping its object in
            // _itemboxGotchaObject for later calls.
            _dialogItemboxGotcha = GUIObject.activate<DialogItemboxGotcha>(ref _itemboxGotchaObject, "ItemBoxGotcha_N", transform);
            _dialogItemboxGotcha.gameInfoUI = getDialogUI();
            _dialogItemboxGotcha.update(itemInfo, true);
        }

        private List<ShopItemInfo> getSortedShopItemList()
        {
            // The entries are the same objects as in the account list, so the order fields set
            // below stay on them.
            List<ShopItemInfo> itemList = _equipmentList[_shopCategory];

            List<ShopItemInfo> sortedList = new List<ShopItemInfo>();
            for (int i = 0, count = itemList.Count; i < count; i++)
            {
                ShopItemTemplate template = BaseDataTable<ShopItemTable, ShopItemTemplate, DataCode.Value>.instance.getTemplate(itemList[i].shopItemDataCode);
                // Display order comes from the shop item table and is narrowed to a byte.
                itemList[i].display_order = (byte)template.displayOrder;

                // 최상단에 상점이 열린 무기 또는 방어구 배치 
                if (EquipType.isValid(_selectedEquipType) && _shopCategory == getSelectedCatagory(_selectedEquipType))
                {
                    // Items of other types get +20, pushing them below the matching type: a
                    // matching item with order 5 sorts at 5, a non-matching one with order 1 at
                    // 21.
                    if (_selectedEquipType != ShopItemCode.getEquipType(itemList[i].shopItemDataCode))
                    {
                        itemList[i].displayOrderOffet = 20;
                    }
                    else
                    {
                        itemList[i].displayOrderOffet = 0;
                    }
                }
                else
                {
                    // Without a valid opening type, or in another category, plain table order is
                    // used.
                    itemList[i].displayOrderOffet = 0;
                }

                sortedList.Add(itemList[i]);
            }

            // Ascending by order plus offset, ties broken by shop item code.
            sortedList.Sort(sortItems);

            return sortedList;
        }

        /// <summary>
        /// Ascending comparer on display_order + displayOrderOffet; equal sums fall through to the
        /// code comparison.
        /// </summary>
        private int sortItems(ShopItemInfo lhs, ShopItemInfo rhs)
        {
            if (lhs.display_order + lhs.displayOrderOffet > rhs.display_order + rhs.displayOrderOffet)
            {
                return 1;
            }
            if (lhs.display_order + lhs.displayOrderOffet < rhs.display_order + rhs.displayOrderOffet)
            {
                return -1;
            }
            return sortTargetItemCode(lhs.shopItemDataCode, rhs.shopItemDataCode);
        }

        /// <summary>
        /// Compares the codes as ints, smaller first; returns 0 only for equal codes.
        /// </summary>
        private int sortTargetItemCode(DataCode.Value lhs, DataCode.Value rhs)
        {
            if ((int)lhs > (int)rhs)
            {
                return 1;
            }
            if ((int)lhs < (int)rhs)
            {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// Stores the step, shows its level (step 3 shows Lv15) and passes that level to every item
        /// icon currently held.
        /// </summary>
        private void setEquipmentLevel(int step)
        {
            _equipmentStep = step;

            int level = getEquipmentLevel();
            levelLabel.text = "Lv" + level;

            syncItemsLevel(level);
        }

        // 상점의 장비 레벨 동기화
        private void syncItemsLevel(int level)
        {
            for (int i = 0, count = _equipmentItems.Count; i < count; i++)
            {
                _equipmentItems[i].setItemInfoByLevel(level, _shopCategory);
            }
        }

        /// <summary>
        /// Step 0 maps to level 1, otherwise step times 5: step 4 gives level 20.
        /// </summary>
        private int getEquipmentLevel()
        {
            int level = 0;
            if (_equipmentStep == 0)
            {
                // 카탈로그 레벨은 1부터
                level = 1;
            }
            else
            {
                level = _equipmentStep * 5;
            }
            return level;
        }

        /// <summary>
        /// Called after open and after each successful purchase.
        /// </summary>
        private void updateRaidCoin()
        {
            raidCoinLabel.text = L10n.toIntString(Singleton<Account>.instance._raidCoin);
        }

        /// <summary>
        /// Slider handler: converts the slider fraction to the nearest step, e.g. 0.37 with 20
        /// steps gives 7.4, rounded to 7, which is Lv35. After a button move it skips this once and
        /// only clears _setLevelByBtn.
        /// </summary>
        public void gevSetLevel()
        {
            int step = Mathf.RoundToInt(levelSlider.levelSlider.value * _maxEquipmentLevelInCatalog);
            if (!_setLevelByBtn)
            {
                setEquipmentLevel(step);
            }
            _setLevelByBtn = false;
        }

        /// <summary>
        /// Raises the step by one up to _maxEquipmentLevelInCatalog, then marks the change as
        /// button-made before moving the slider, so gevSetLevel does not redo the step.
        /// </summary>
        public void gevLevelUp()
        {
            if (_equipmentStep >= _maxEquipmentLevelInCatalog)
            {
                return;
            }
            setEquipmentLevel(_equipmentStep + 1);
            _setLevelByBtn = true;
            levelSlider.levelSlider.value = (float)_equipmentStep / _maxEquipmentLevelInCatalog;
        }

        /// <summary>
        /// Lowers the step by one, not below 0 (Lv1), with the same flag and slider update as
        /// gevLevelUp.
        /// </summary>
        public void gevLevelDown()
        {
            if (_equipmentStep < 1)
            {
                return;
            }
            setEquipmentLevel(_equipmentStep - 1);
            _setLevelByBtn = true;
            levelSlider.levelSlider.value = (float)_equipmentStep / _maxEquipmentLevelInCatalog;
        }
    }
}
