/*
 * Popup in which the player picks one equipment entry and a level, then claims or buys it. One
 * setSelectionInfo takes a post-item coupon, which is claimed free through
 * receiveEquipmentSelectionCoupon and the getPostItem callback. The other takes a shop item, which
 * is bought through buySelectionEquipment and the gotcha callback. Both load a consumable template
 * whose effect codes give the selection group and level range, then build grid items for the
 * current tab. Levels are held as indexes of five levels each and kept in step with a slider. At
 * summon time, whether _getPostItem is set decides which request runs.
 */
namespace Pelteto {
    using Ionic.Zip;
    using Newtonsoft.Json;
    using Pelteto;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Security.Cryptography;
    using System.Xml.Serialization;
    using UnityEngine;
    using UnityEngine.Purchasing;

    public class EquipSelectionPopup : MonoBehaviour {
        [SerializeField]
        private GUIEquipSelection guiLinker;
        [SerializeField]
        private UIScrollView scrollView;
        [SerializeField]
        private GridController gridController;
        [SerializeField]
        private UISlider levelSlider;
        [SerializeField]
        private UIToggle[] tabToggle;
        /// <summary>
        /// Set once firstSelectTabType has chosen the opening tab. Each setSelectionInfo clears it,
        /// so a new selection chooses its tab again.
        /// </summary>
        private bool _isInit;
        private PostItem _postItem;
        /// <summary>
        /// Callback for the post-item path. While it is null, gevSummonButton takes the paid shop
        /// path instead.
        /// </summary>
        private Action<PostItem, Pelteto.Protocol.ReceivedPostItem> _getPostItem;
        /// <summary>
        /// Callback for the paid path, given the bought item, the payment method and the cost.
        /// </summary>
        private Action<Pelteto.Protocol.ItemInfo, PaymentMethod, uint> _itemboxGotcha;
        /// <summary>
        /// The entry chosen in the grid. updateTabItem resets it, so summoning needs a pick on the
        /// tab currently shown.
        /// </summary>
        private EquipSelectionTemplate _curSelectTemplate;
        private ShopItemTemplate _shopItemTemplate;
        private List<EquipSelectionTemplate> _equipList = new List<EquipSelectionTemplate>();
        private List<EquipSelectionItem> _curTabEquipList = new List<EquipSelectionItem>();
        /// <summary>
        /// The level range and the current position are indexes of five levels each, so index 4
        /// stands for level 20.
        /// </summary>
        private int _minIndex;
        private int _maxIndex;
        private int _curIndex;
        private EquipTabType _curEquipType;
        /// <summary>
        /// Index 0 maps to level 1 rather than 0. Other indexes give index × 5, e.g. index 3 gives
        /// Lv.15.
        /// </summary>
        private int curLevel {
            get {
                return Mathf.Max(1, _curIndex*5);
            }
        }

        private void Awake() {
            GUIDepthObject component = base.gameObject.GetComponent<GUIDepthObject>();
            // The depth object is optional. Without it, its close event is not wired to gevClose.
            if (null != component) {
                component.closeEvent = delegate {
                    this.gevClose();
                };
            }
        }

        public void setSelectionInfo(DataCode.Value consumableItemCode, PostItem postItem, Action<PostItem, Pelteto.Protocol.ReceivedPostItem> getPostItem) {
            // Resetting the tab to Invalid makes the later changeTabType see a different tab, so
            // the grid is always rebuilt for the new selection.
            this._isInit = false;
            this._curEquipType = EquipTabType.Invalid;
            this._curSelectTemplate = null;
            this._getPostItem = getPostItem;
            this._postItem = postItem;
            ConsumableItemTemplate template2 = BaseDataTable<ConsumableItemTable, ConsumableItemTemplate, DataCode.Value>.instance.getTemplate(consumableItemCode);
            if (template2 == null) {
                this.gevClose();
            } else {
                this.guiLinker.title.text = L10n.getDataCodeName(consumableItemCode, null);
                this.updateContent(template2);
                // PaymentMethod.Invalid makes the button show the free-summon text instead of a
                // price.
                this.updateSummonButton(PaymentMethod.Invalid, 0);
            }
        }

        public void setSelectionInfo(DataCode.Value shopItemCode, PaymentMethod paymentMethod, uint itemCost, Action<Pelteto.Protocol.ItemInfo, PaymentMethod, uint> callback) {
            this._isInit = false;
            this._curEquipType = EquipTabType.Invalid;
            this._curSelectTemplate = null;
            // Clearing the post-item fields marks this as the paid path for gevSummonButton.
            this._getPostItem = null;
            this._postItem = null;
            this._itemboxGotcha = callback;
            this._shopItemTemplate = BaseDataTable<ShopItemTable, ShopItemTemplate, DataCode.Value>.instance.getTemplate(shopItemCode);
            // The shop item names the consumable whose effect codes define the selection group and
            // level range.
            ConsumableItemTemplate template2 = BaseDataTable<ConsumableItemTable, ConsumableItemTemplate, DataCode.Value>.instance.getTemplate(this._shopItemTemplate.targetItemCode);
            if (template2 == null) {
                this.gevClose();
            } else {
                this.guiLinker.title.text = L10n.getDataCodeName(template2.consumableItemCode, null);
                this.updateContent(template2);
                this.updateSummonButton(paymentMethod, itemCost);
            }
        }

        private void updateContent(ConsumableItemTemplate cItemTemplate) {
            // effect_code_1 holds the EquipSelectionTable group number used to fetch the candidate
            // entries.
            int num = Convert.ToInt32(cItemTemplate.entry.effect_code_1);
            this._equipList = BaseDataTable<EquipSelectionTable, EquipSelectionTemplate, DataCode.Value>.instance.getGroupList(num);
            // The level range is set before the tabs are built, so the eventSlider call at the end
            // of updateTabItem uses the new range.
            this.updatePopupInfo(cItemTemplate);
            // On a fresh open, the tab of the first entry is selected, and that rebuilds the grid.
            // An empty group goes to updateTabItem, which leaves the grid empty.
            if (!this._isInit && (this._equipList.Count > 0)) {
                EquipSelectionTemplate template = this._equipList[0];
                this.firstSelectTabType(template.equiptype);
            } else {
                this.updateTabItem();
            }
        }

        private void updateSummonButton(PaymentMethod paymentMethod, uint cost = 0) {
            if (paymentMethod == PaymentMethod.Invalid) {
                this.guiLinker.buttonLabel.text = L10n.getText("txt_ui_equipselection_summonequip", null);
            } else {
                // The paid label shows the currency's localized name in its grade color, followed
                // by the cost.
                DataCode.Value fishCode = ContentHelper.Fish.getFishCode(paymentMethod);
                FishTemplate template = BaseDataTable<FishTable, FishTemplate, DataCode.Value>.instance.getTemplate(fishCode);
                ItemGrade.Value grade = (ItemGrade.Value) template.grade;
                string str2 = Colors.makeColorNGUIText(L10n.getDataCodeName(fishCode, null), Colors.getGradeColor(grade));
                this.guiLinker.buttonLabel.text = $"{str2} {cost}";
            }
        }

        private void updateTabItem() {
            this._curTabEquipList.Clear();
            this.gridController.removeAllItem();
            this._curSelectTemplate = null;
            // Every tab lock is switched on first, and compareTabType unlocks tabs while
            // filtering. With exactly one entry compareTabType is not called, so all tabs stay
            // locked and that entry is added and preselected whatever its type.
            for (int i = 0; i < this.guiLinker.tabLock.Length; i++) {
                this.guiLinker.tabLock[i].SetActive(true);
            }
            if (this._equipList.Count == 1) {
                this.addOneItem(this._equipList[0]);
            } else {
                for (int j = 0; j < this._equipList.Count; j++) {
                    EquipSelectionTemplate equipTemplate = this._equipList[j];
                    if (this.compareTabType(equipTemplate.equiptype)) {
                        this.addItem(equipTemplate);
                    }
                }
            }
            // eventSlider applies the current level to the newly built items and refreshes the
            // level label.
            this.eventSlider();
            this.scrollView.ResetPosition();
        }

        private void addItem(EquipSelectionTemplate equipTemplate) {
            // Each grid item reports clicks through eventCallBack, and doSelect records the
            // choice.
            GameObject obj2 = this.gridController.addItem(true);
            EquipSelectionItem item = obj2.GetComponent<EquipSelectionItem>();
            item.eventCallBack += new Action<EquipSelectionTemplate>(this.doSelect);
            item.updateItem(equipTemplate);
            this._curTabEquipList.Add(item);
        }

        private void addOneItem(EquipSelectionTemplate equipTemplate) {
            GameObject obj2 = this.gridController.addItem(true);
            EquipSelectionItem item = obj2.GetComponent<EquipSelectionItem>();
            item.eventCallBack += new Action<EquipSelectionTemplate>(this.doSelect);
            item.updateItem(equipTemplate);
            this._curTabEquipList.Add(item);
            // The lone entry is selected in code and its toggle switched on, so the player can
            // summon without clicking it.
            this.doSelect(equipTemplate);
            UIToggle component = obj2.GetComponent<UIToggle>();
            component.Set(true, true);
        }

        private void updatePopupInfo(ConsumableItemTemplate cItemTemplate) {
            int levelMin = Convert.ToInt32(cItemTemplate.entry.effect_code_2);
            int levelMax = Convert.ToInt32(cItemTemplate.entry.effect_code_3);
            // Integer division truncates, e.g. levels 12 to 40 give indexes 2 to 8.
            this._minIndex = levelMin / 5;
            this._maxIndex = levelMax / 5;
            this.setInitLevelIndex(this._minIndex, this._maxIndex);
            this.guiLinker.minLevel.text = "Lv." + levelMin.ToString();
            this.guiLinker.maxLevel.text = "Lv." + levelMax.ToString();
            // The current label starts at the minimum level. eventSlider rewrites it from the
            // clamped index whenever the tab list is rebuilt.
            this.guiLinker.curLevel.text = "Lv." + levelMin.ToString();
        }

        private void doSelect(EquipSelectionTemplate template) {
            this._curSelectTemplate = template;
        }

        private bool compareTabType(byte type) {
            // Besides filtering, this unlocks the tab for each entry's type, so after the loop
            // only tabs without entries stay locked.
            EquipType.Value value2 = (EquipType.Value) type;
            this.checkTabLock(value2);
            switch (this._curEquipType) {
                case EquipTabType.Weapon:
                    return EquipType.isMainWeapon(value2);

                case EquipTabType.subWeapon:
                    return EquipType.isSubWeapon(value2);

                case EquipTabType.Gear:
                    return EquipType.isGear(value2);

                case EquipTabType.Accessary:
                    return EquipType.isAccessary(value2);
            }
            // The Invalid tab matches no entry.
            return false;
        }

        private void checkTabLock(EquipType.Value type) {
            if (EquipType.isMainWeapon(type)) {
                this.guiLinker.tabLock[0].SetActive(false);
            } else if (EquipType.isSubWeapon(type)) {
                this.guiLinker.tabLock[1].SetActive(false);
            } else if (EquipType.isGear(type)) {
                this.guiLinker.tabLock[2].SetActive(false);
            } else if (EquipType.isAccessary(type)) {
                this.guiLinker.tabLock[3].SetActive(false);
            }
        }

        private void firstSelectTabType(byte type) {
            EquipType.Value value2 = (EquipType.Value) type;
            // The flag is set before any tab is switched. A type that matches none of the four
            // checks leaves the grid unbuilt.
            this._isInit = true;
            if (EquipType.isMainWeapon(value2)) {
                this.gevWeaponType();
                this.tabToggle[0].value = true;
            } else if (EquipType.isSubWeapon(value2)) {
                this.gevSubWeaponType();
                this.tabToggle[1].value = true;
            } else if (EquipType.isGear(value2)) {
                this.gevGearType();
                this.tabToggle[2].value = true;
            } else if (EquipType.isAccessary(value2)) {
                this.gevAccessaryType();
                this.tabToggle[3].value = true;
            }
        }

        private void changeTabType(EquipTabType tabType) {
            // Choosing the tab already shown does nothing, so the grid and the current choice are
            // kept.
            if (tabType != this._curEquipType) {
                this._curEquipType = tabType;
                this.updateTabItem();
            }
        }

        private void setSliderValue() {
            // Maps the index onto 0..1 across the range, e.g. min 2, max 8, current 5 gives (6 −
            // 3) / 6 = 0.5. A zero-width range leaves the slider untouched.
            int num = this._maxIndex - this._minIndex;
            if (num > 0) {
                this.levelSlider.value = ((float) (num - (this._maxIndex - this._curIndex))) / ((float) num);
            }
        }

        private void setInitLevelIndex(int minIndex, int maxIndex) {
            // The start level follows the active avatar's level, cut down to a five-level index
            // and clamped into range, e.g. level 23 gives index 4 (Lv.20).
            int currentLevel = Singleton<Account>.instance.activeAvatar.currentLevel;
            this._curIndex = currentLevel / 5;
            this._curIndex = Mathf.Clamp(this._curIndex, minIndex, maxIndex);
            this.setSliderValue();
        }

        private void reqGetItemFree(int groupcode, EquipType.Value type) {
            // The free claim sends the post id, the chosen level, the group and the equipment
            // type. On success the popup closes, then the callback hands on the received item. A
            // null result leaves the popup open.
            MonoSingleton<SessionManager>.instance.receiveEquipmentSelectionCoupon(Singleton<Account>.instance.id, this._postItem.postData.postId, this.curLevel, groupcode, type, delegate (RequestResultCode requestResultCode, Pelteto.Protocol.ReceivedPostItem value, Action retryCallback) {
                if (SessionManager.isOK(requestResultCode)) {
                    if (value != null) {
                        this.gevClose();
                        this._getPostItem(this._postItem, value);
                    }
                } else {
                    // Failures go to the shared error handler along with the retry callback.
                    MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback, null);
                }
            });
        }

        private void reqEquipSelection(DataCode.Value itemcode, int groupcode, int type, PaymentMethod payment, ushort level, uint cost) {
            // The balance is checked locally first. If it is short, a message is shown and no
            // request is sent.
            if (!Singleton<Account>.instance.hasEnoughPayment(payment, cost)) {
                Singleton<Account>.instance.notEnoughPaymentMessage(payment, null);
            } else {
                // The level and cost come from gevSummonButton, which takes the cost and payment
                // method from the shop template.
                MonoSingleton<SessionManager>.instance.buySelectionEquipment(Singleton<Account>.instance.id, Singleton<Account>.instance.activeAvatar.id, itemcode, payment, level, cost, groupcode, type, delegate (RequestResultCode requestResultCode, Pelteto.Protocol.ShopItemResult value, Action retryCallback) {
                    if (SessionManager.isOK(requestResultCode)) {
                        if (value != null) {
                            // The popup closes before the gotcha callback receives the bought
                            // item.
                            this.gevClose();
                            this._itemboxGotcha(value.item, payment, cost);
                        }
                    } else {
                        MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback, null);
                    }
                });
            }
        }

        public void gevClose() {
            base.gameObject.SetActive(false);
        }

        public void eventSlider() {
            // This is the inverse of setSliderValue, rounded to the nearest index. With min 2, max
            // 8 and slider 0.5, the index is 2 + 3 = 5, i.e. Lv.25. With a zero-width range the
            // slider is pinned to 0 and the index keeps its value.
            float num = this.levelSlider.value;
            int num2 = this._maxIndex - this._minIndex;
            if (num2 > 0) {
                this._curIndex = Mathf.RoundToInt(this._minIndex + (num2 * num));
            } else {
                this.levelSlider.value = 0f;
            }
            this.guiLinker.curLevel.text = "Lv." + this.curLevel.ToString();
            // Every item on the current tab is refreshed to show its details at the chosen level.
            for (int i = 0; i < this._curTabEquipList.Count; i++) {
                this._curTabEquipList[i].setItemInfoByLevel(this.curLevel);
            }
        }

        public void gevWeaponType() {
            this.changeTabType(EquipTabType.Weapon);
        }

        public void gevSubWeaponType() {
            this.changeTabType(EquipTabType.subWeapon);
        }

        public void gevGearType() {
            this.changeTabType(EquipTabType.Gear);
        }

        public void gevAccessaryType() {
            this.changeTabType(EquipTabType.Accessary);
        }

        public void gevMinus() {
            // Minus and plus step one index, five levels, within the range. They move only the
            // slider; the label and the items change when eventSlider runs.
            this._curIndex = Mathf.Max(this._minIndex, this._curIndex-1);
            this.setSliderValue();
        }

        public void gevPlus() {
            this._curIndex = Mathf.Min(this._maxIndex, this._curIndex+1);
            this.setSliderValue();
        }

        public void gevSummonButton() {
            // A pick is required first. After that, whether a post-item callback was supplied
            // decides between the paid and the free request.
            if (this._curSelectTemplate == null) {
                MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_ui_equipselection_need_select", null), null);
            } else if (this._getPostItem == null) {
                // The level is narrowed to ushort for the paid request.
                this.reqEquipSelection(this._shopItemTemplate.shopItemCode, (int) this._curSelectTemplate.group, this._curSelectTemplate.equiptype, this._shopItemTemplate.paymentMethod, (ushort) this.curLevel, this._shopItemTemplate.itemCost);
            } else {
                this.reqGetItemFree((int) this._curSelectTemplate.group, (EquipType.Value) this._curSelectTemplate.equiptype);
            }
        }

        /// <summary>
        /// The order Weapon, subWeapon, Gear, Accessary matches indexes 0 to 3 of tabLock and
        /// tabToggle as used above.
        /// </summary>
        public enum EquipTabType {
            Invalid,
            Weapon,
            subWeapon,
            Gear,
            Accessary
        }

        /// <summary>
        /// UI references set in the inspector. tabLock needs at least four entries, since
        /// checkTabLock indexes up to 3.
        /// </summary>
        [Serializable]
        public struct GUIEquipSelection {
            public UILabel title;
            public GameObject[] tabLock;
            public UILabel curLevel;
            public UILabel minLevel;
            public UILabel maxLevel;
            public UILabel buttonLabel;
        }
    }
}
