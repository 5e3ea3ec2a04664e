/*
 * Adds up what the current filter toggles would yield from the inventory, then sells or
 * disassembles the matching equipment in one server request. open shows the dialog, stores the
 * completion callback and calls init, which presets the grade and equipment toggles and runs
 * updateContent. Each toggle change runs updateContent again through gevClickedToggle.
 * updateContent rewrites the four total fields, and gevRecycle and gevSell read them to decide
 * whether to go on and what to show in the confirmation box. The requests carry only the toggle
 * state, built by checkItemGrade, checkSubType and checkPrefix, and the reply lists the items to
 * remove from the local inventory.
 */
using System;
using System.Collections.Generic;
using Pelteto;
using Pelteto.Protocol;
using UnityEngine;

namespace Pelteto
{
    public class DialogBundle : MonoBehaviour
    {
        public InventoryController inventoryController;
        /// <summary>
        /// Holds the grade and equipment toggle arrays and the four amount labels. Button indices
        /// carry meaning: equipment buttons 0, 1 and 2 filter weapons, gear and accessories, and
        /// button 3 is the prefix filter.
        /// </summary>
        public GUIBundle guiLinker;

        /// <summary>
        /// Each entry is switched on or off in Awake to match PropertyTable.enableMythContent.
        /// </summary>
        [SerializeField]
        private GameObject[] hideMythContent;

        /// <summary>
        /// Starts as an empty delegate. open replaces it with the caller's callback, which runs
        /// after a successful sell or recycle.
        /// </summary>
        private event Action _eventCallBack = () => { };

        /// <summary>
        /// Only updateContent writes these totals. Gold is summed over every matched item, while
        /// each shard total counts only items of its own category.
        /// </summary>
        private uint totalAmountGold;
        private uint totalAmountDefence;
        private uint totalAmountWeaponry;
        private uint totalAmountAccessories;
        /// <summary>
        /// Ids of the items that passed every filter in the last updateContent pass; the list is
        /// cleared at the start of each pass.
        /// </summary>
        private List<ItemId> _bundleItemid;
        
        /// <summary>
        /// The id list is created here, before any open, because updateContent calls Clear on it.
        /// </summary>
        private void Awake()
        {
            _bundleItemid = new List<ItemId>();

            // Skips the loop when the serialized array is unassigned.
            if (hideMythContent != null)
            {
                for (int i = 0; i < hideMythContent.Length; ++i)
                {
                    this.hideMythContent[i].SetActive(PropertyTable.enableMythContent);
                }
            }
        }

        /// <summary>
        /// The stored callback fires only after a successful request, so calling open again before
        /// that replaces it.
        /// </summary>
        public void open( Action callback )
        {
            this.gameObject.SetActive( true );
            this._eventCallBack = callback;
            
            this.init();
        }
        
        /// <summary>
        /// Resets the filters each time the dialog opens: grade buttons 0 and 1 on and the other
        /// grade buttons off, with null grade buttons skipped. Every equipment button except the
        /// last is switched on, and the last one is not touched here.
        /// </summary>
        private void init()
        {
            for (int i = 0; i < guiLinker.gradeButtons.Length; ++i)
            {
                if (guiLinker.gradeButtons[i] != null)
                {
                    // True only when i is 0 or 1, which are the buttons for grades 1 and 2 under
                    // the grade-minus-one mapping used in updateContent.
                    if ((i + 1) == 1 || ( i + 1 ) == 2 )
                        guiLinker.gradeButtons[i].Set(true, true);
                    else
                        guiLinker.gradeButtons[i].Set(false, true);
                } 
            }

            for (int i = 0; i < guiLinker.equipmentButtons.Length - 1; ++i)
                guiLinker.equipmentButtons[i].Set(true, true);

            
            // The totals come from toggle values, so they are rebuilt after the toggles are
            // preset.
            updateContent();
        }

        

        /// <summary>
        /// The sell price depends only on level and grade, as the account inventory computes it.
        /// </summary>
        private uint getAmountGold(EquipmentItem item)
        {
            return Singleton<Account>.instance.inventory.getSellGoldAmount(item.level, item.grade);
        }

        /// <summary>
        /// Shard yield on disassembly, also taken from level and grade; the caller adds it to the
        /// weapon, gear or accessory total.
        /// </summary>
        private uint getAmountManashard(EquipmentItem item)
        {
            return Singleton<Account>.instance.inventory.getDisassembleAmount(item.level, item.grade);
        }

        /// <summary>
        /// Recomputes all four totals from zero.
        /// </summary>
        private void updateContent()
        {
            totalAmountGold = 0;
            totalAmountWeaponry = 0;
            totalAmountDefence = 0;
            totalAmountAccessories = 0;

            var items = Singleton<Account>.instance.inventory.getItems();
            _bundleItemid.Clear();
            // An item counts only if it is equipment, its lockState is None and its grade button
            // is on. Grade g reads button g-1, and grade 0 is clamped to button 0; for example,
            // grade 3 reads button 2. When the prefix button is off, the item must also have
            // neither of its first two prefix slots filled.
            for (int i = 0; i < items.Length; ++i)
            {
                // Equipment가 아니면 cast실패
                var item = items[i] as EquipmentItem;
                if (item == null)
                    continue;

                // 장착된 아이템이면 통과
                if (item.lockState != EquipItemLock.None)
                    continue;

                // 등급버튼 체크
                if (guiLinker.gradeButtons[Mathf.Max(0, ((int)item.grade - 1))].value == false)
                    continue;

                // 프리픽스유무버튼 체크
                if (guiLinker.equipmentButtons[3].value == false)
                {
                    // 없을때 통과
                    if (item.prefixSlot.isPrefixSlotIsFilled(0) || item.prefixSlot.isPrefixSlotIsFilled(1))
                        continue;
                }

                // The part decides which category toggle is checked (weapon 0, gear 1, accessory
                // 2) and which shard total receives the yield.
                var equipPart = EquipCode.getEquipPart(item.itemCode);
                if (EquipPart.isWeapon(equipPart))
                {
                       if (guiLinker.equipmentButtons[0].value == false)
                            continue;

                    
                    // For example, two unlocked weapons yielding 3 and 5 shards make
                    // totalAmountWeaponry 8, and both of their sell prices go into
                    // totalAmountGold.
                    totalAmountWeaponry += getAmountManashard(item);
                }
                else if (EquipPart.isGear(equipPart))
                {
                  if (guiLinker.equipmentButtons[1].value == false)
                        continue;

                    totalAmountDefence += getAmountManashard(item);
                }
                else if (EquipPart.isAccessories(equipPart))
                {
                    if (guiLinker.equipmentButtons[2].value == false)
                        continue;

                    totalAmountAccessories += getAmountManashard(item);
                }

                // Every item that passed the filters reaches this line, including a part that is
                // none of weapon, gear or accessory. Such an item adds gold but no shards and
                // ignores the equipment toggles.
                totalAmountGold += getAmountGold(item);
                _bundleItemid.Add(item.itemId);
            }

            guiLinker.amountGoldLable.text = totalAmountGold.ToString();
            guiLinker.amountAccessoriesLable.text = totalAmountAccessories.ToString();
            guiLinker.amountDefenceLable.text = totalAmountDefence.ToString();
            guiLinker.amountWeaponrLable.text = totalAmountWeaponry.ToString();
        }

        private string checkGrade()
        {
            string str = string.Empty;
        
            return str;
        }
        
        /// <summary>
        /// Returns true when any prefix slot holds a nonzero code whose PrefixCode index is above
        /// 2. A null item returns false.
        /// </summary>
        private bool checkHighGradePrefix(EquipmentItem item)
        {
            if (item != null)
            {
                var array = item.prefixSlot.prefix;
                for (int i = 0, end = item.prefixSlot.prefix.Length; i < end; ++i)
                {
                    // Null slots and zero codes are skipped before the code is cast and looked up.
                    if (array[i] != null && array[i].prefixCode != 0 && (PrefixCode.getIndex((DataCode.Value)array[i].prefixCode) > 2))
                        return true;
                }
            }
         
            return false;
        }
        
        /// <summary>
        /// Turns the enabled grade buttons into grade values, with button i meaning grade i+1, the
        /// same mapping updateContent uses. For example, buttons 0 and 1 on give grades 1 and 2.
        /// </summary>
        private List<ItemGrade.Value> checkItemGrade()
        {
            var itemGrade = new List<ItemGrade.Value>();

            var gradeBtn = guiLinker.gradeButtons;
            for (int i = 0; i < gradeBtn.Length; ++i)
            {
                if (gradeBtn[i].value == true)
                    itemGrade.Add((ItemGrade.Value)i + 1);
            }

            return itemGrade;
        }
        
        /// <summary>
        /// Turns the enabled equipment buttons into category values, with button i meaning
        /// CategoryType i+1. The last button is left out, as in init.
        /// </summary>
        private List<CategoryType> checkSubType()
        {
            var   subType = new List<CategoryType>();

            var equimentBtn = guiLinker.equipmentButtons;
            for (int i = 0; i < equimentBtn.Length - 1; ++i)
            {
                if (equimentBtn[i].value == true)
                    subType.Add((CategoryType)i + 1);
            }

            return subType;
        }
        
        /// <summary>
        /// Returns 1 when the prefix button is on, matching updateContent, which then counts
        /// prefixed items too; returns 0 otherwise.
        /// </summary>
        private int checkPrefix()
        {
            return guiLinker.equipmentButtons[3].value ? 1 : 0;
        }

        /// <summary>
        /// The request sends the filter rather than the locally counted ids, so the server chooses
        /// the items. On success the shards it created are added, each listed uid is removed and
        /// the callback runs. Error code -309 with a non-empty recycleTypeList only adds the
        /// shards. Any other failure goes to requestErrorAction with the retry callback.
        /// </summary>
        private void reqRecycleEquipments()
        {            
            var account = Singleton<Account>.instance;
            MonoSingleton<SessionManager>.instance.recycleEquipments(Singleton<Account>.instance.id, checkItemGrade(), checkSubType(), checkPrefix(),( requestResultCode, value, retryCallback ) => 
            {
                if (SessionManager.isOK(requestResultCode))
                {
                    account.inventory.AddManaShards(value.createdItems);
                    for (int i = 0; i < value.recycleItemList.Count; ++i)
                    {
                        account.inventory.removeItem(value.recycleItemList[i].uid );
                    }

                    if (_eventCallBack != null)
                        _eventCallBack();
                }
                else if (requestResultCode.errorCode == -309 && value.recycleTypeList.Count > 0)
                {
                    account.inventory.AddManaShards(value.createdItems);
                }
                else
                {
                    MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback );
                }    
            } );
        }

        /// <summary>
        /// Works like reqRecycleEquipments. On success the returned gold is pushed through
        /// ContentManager, the sold uids are removed and the callback runs. Error code -309 with a
        /// non-empty gradeList only pushes the gold, and other failures go to requestErrorAction.
        /// </summary>
        private void reqSellEquipment()
        {
            var account = Singleton<Account>.instance;
            MonoSingleton<SessionManager>.instance.sellEquipmentByGrade(account.id, checkItemGrade(), checkSubType(), checkPrefix(), ( requestResultCode, value, retryCallback ) => 
            {
                if (SessionManager.isOK(requestResultCode))
                {
                    MonoSingleton<ContentManager>.instance.pushGameConfig(ConsumableItemType.Gold, value.gold);
                    for (int i = 0; i < value.sellItemList.Count; ++i)
                    {
                        account.inventory.removeItem(value.sellItemList[i].uid);
                    }

                    if (_eventCallBack != null)
                        _eventCallBack();
                }
                else if (requestResultCode.errorCode == -309 && value.gradeList.Count > 0)
                {
                    MonoSingleton<ContentManager>.instance.pushGameConfig(ConsumableItemType.Gold, value.gold);
                }
                else
                {
                    MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback );
                }
            } );
        }

        //선택사항 변경됐을때 수량 갱신
        public void gevClickedToggle()
        {
            // NGUI sets UIToggle.current while a toggle fires its change event, so the totals
            // refresh only on toggle-driven calls.
            if (UIToggle.current != null)
                updateContent();
        }

        public void gevRecycle()
        {
            // Gold is left out; only the shard yields decide whether there is anything to recycle.
            // Because the totals are uint, the check below passes only when all three are zero.
            uint totalRecycleAmount = totalAmountWeaponry + totalAmountDefence + totalAmountAccessories;
            if (totalRecycleAmount <= 0)
                return;

            // Projected stock per category after recycling: the current count plus this batch.
            int shardCount = Singleton<Account>.instance.weaponShardCount() + (int)totalAmountWeaponry; 
            int armorShardCount = Singleton<Account>.instance.armorShardCount() + (int)totalAmountDefence; 
            int accesoryShardCount = Singleton<Account>.instance.accessoryShardCount() + (int)totalAmountAccessories;

            // Any one category reaching the cap blocks the whole recycle. For example, with a cap
            // of 100 and 95 weapon shards, a batch adding 5 weapon shards gives 100 and shows the
            // full-stack message.
            var fullWeaponry = (shardCount >= PropertyTable.maxConsumableAmount);
            var fullArmor = (armorShardCount >= PropertyTable.maxConsumableAmount);
            var fullAccessory = (accesoryShardCount >= PropertyTable.maxConsumableAmount);

            if (fullWeaponry || fullArmor || fullAccessory)
            {
                MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_msg_full_stack"), null);
                return;
            }
            
            // The message shows the three shard totals in weapon, gear, accessory order, and the
            // request is sent only on Yes.
            MonoSingleton<CommonMessageBox>.instance.showYesNo(
                string.Format(L10n.getText("txt_msg_recycle_item_inventory"), totalAmountWeaponry, totalAmountDefence, totalAmountAccessories),
                L10n.getText( "txt_ui_disassemble" ),// 분해합니다
                string.Empty,
                delegate (MessageBoxAction type)
                {
                    if (type == MessageBoxAction.Yes)
                    {
                        reqRecycleEquipments();
                    }
                });
        }

        public void gevSell()
        {
            // Nothing is sold when no item matched.
            if (totalAmountGold <= 0)
                return;

            // For example, 990 gold with a cap of 1000 and a batch worth 20 gives 1010, so the
            // full-gold message is shown and nothing is sent.
            if (totalAmountGold + Singleton<Account>.instance.gold > PropertyTable.countMaxGold)
            {
                MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_msg_full_gold"), null);
                return;
            }

            // The confirmation, and so the sell request, come only from the callback passed to
            // checkMaxAmountAllProperties.
            Singleton<Account>.instance.checkMaxAmountAllProperties(() =>
            {
                MonoSingleton<CommonMessageBox>.instance.showYesNo(
                    string.Format(L10n.getText("txt_prefix_sell"), totalAmountGold),
                    L10n.getText("txt_ui_sell"), // 판매합니다
                    string.Empty,
                    delegate(MessageBoxAction type)
                    {
                        if (type == MessageBoxAction.Yes)
                        {
                            reqSellEquipment();
                        }
                    });
            });
        }
        
        /// <summary>
        /// Runs the stored callback on an OK result and does nothing otherwise; the sold item data
        /// in value is not read.
        /// </summary>
        private void recvBundle(RequestResultCode requestResultCode, Pelteto.Protocol.SoldItemResult value)
        {
            if (SessionManager.isOK(requestResultCode))
                _eventCallBack();
        }
    }
}
