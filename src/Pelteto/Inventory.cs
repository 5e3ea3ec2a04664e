/*
 * Keeps the account's item list and a separate list of item ids flagged as new, and turns server
 * item records into client items. createItem sorts a record by its code type: consumables go
 * through addConsumableItem, which stacks, caps or forwards the amount to the game config;
 * equipment is built with its prefixes and options; prefix items are passed to the prefix
 * inventory. Lookups walk the list linearly, and removal by id also drops that id's new flag.
 * Capacity counts only non-consumable entries against a base size grown by purchased expansions.
 */
using System.Collections.Generic;
using Pelteto;
using System;
using Pelteto.Protocol;

namespace Pelteto {
  public class Inventory {

    List<InventoryItem> _items = new List<InventoryItem>();
    List<ItemId> _newItemKeys = new List<ItemId>();
    /// <summary>
    /// True while any id waits in the new-key list, even if no stored item carries that id.
    /// </summary>
    public bool hasNewItem {
      get {
        return this._newItemKeys.Count > 0;
      }//get
    }//hasNewItem

    /// <summary>
    /// Only the item list is cleared; new-item keys remain until removeNewItemKeys.
    /// </summary>
    public void init() {
      this._items.Clear();
    }//init

    public void addNewID(Pelteto.ItemId itemId) {
      // Ids of zero or below are ignored, and an id already present is not added twice.
      if (itemId <= 0) {
        return;
      }

      for (int i = 0; i < this._newItemKeys.Count; ++i) {
        if (this._newItemKeys[i] == itemId) {
          return;
        }//if
      }//for i

      this._newItemKeys.Add(itemId);
    }//addNewID

    /// <summary>
    /// Marks the first stored item matching each new key; keys without a matching item stay in the
    /// list unchanged.
    /// </summary>
    public void updateNewItems() {
      for (int i = 0; i < this._newItemKeys.Count; ++i) {
        for (int j = 0; j < this._items.Count; ++j) {
          if (this._items[j].itemId == this._newItemKeys[i]) {
            this._items[j].isNew = true;
            break;
          }//if
        }//for j
      }//for i
    }//updateNewItems

    public bool isNewItemKey(ItemId id) {
      for (int i = 0; i < this._newItemKeys.Count; i++){
        if (this._newItemKeys[i] == id){
          return true;
        }//if
      }//for i

      return false;
    }//isNewItemKey

    public bool hasItem(ItemId id) {
      for (int i = 0, count = this._items.Count; i < count; ++i) {
        if (this._items[i].itemId == id) {
          return true;
        }//if
      }//for i

      return false;
    }//hasItem

    public void removeNewItemKeys() {
      this._newItemKeys.Clear();
    }//removeNewItemKeys

    public void addItem(InventoryItem item, bool isNew = false) {
      if (item == null) {
        return;
      }//if

      item.isNew = isNew;

      // Consumables match by item code, everything else by item id. When a match exists the
      // incoming item is dropped, not merged, so amounts must be stacked before this call, as
      // addConsumableItem does.
      var index = this._items.FindIndex((InventoryItem entry) => {
        // 갯수형은 같은것이면 합친다. 
        var codeType = DataCode.getCodeType(item.itemCode);

        if (codeType == CodeType.Value.ConsumableItem) {
          return entry.itemCode == item.itemCode;
        } else {
          return entry.itemId == item.itemId;
        }//if
      });

      if (index >= 0) {
        return;
      }//if

      this._items.Add(item);
    }//addItem

    public void createItem(Pelteto.Protocol.ItemInfo itemInfo, bool notNew = false) {
      // The new flag is recorded before the other checks, but only for non-consumables; addNewID
      // itself rejects a zero id.
      if (!notNew && itemInfo != null && DataCode.getCodeType(itemInfo.itemDataCode) != CodeType.Value.ConsumableItem) {
        this.addNewID(itemInfo.itemId);
      }

      if (itemInfo == null) {
        return;
      }//if

      if (itemInfo.itemId == 0) {
        return;
      }//if

      CodeType.Value codeType = DataCode.getCodeType(itemInfo.itemDataCode);
      switch (codeType) {
        case CodeType.Value.ConsumableItem: {
            addConsumableItem(itemInfo);
            break;
          }//case ConsumableItem

        case CodeType.Value.Equipment: {
            addEquipmentItem(itemInfo);
            break;
          }//case CodeType.Value.Equipment

        case CodeType.Value.PrefixItem: {
            // Prefix items never enter this list; their id is cast to PrefixId and handed to the
            // account's prefix inventory.
            Singleton<Account>.instance.prefixInventory.addNewId((PrefixId)itemInfo.itemId);
            break;
          } //case PrefixItem

        default: {
            break;
          }//case default
      }//switch codeType

    }//createItem

    public void removeItem(InventoryItem item) {
      this.removeItem(item.itemId);
    }//removeItem

    /// <summary>
    /// Removes only the first entry with this id, and clears its new flag only when such an entry
    /// was found.
    /// </summary>
    public void removeItem(ItemId itemId) {
      var index = this._items.FindIndex((InventoryItem entry) => {
        return entry.itemId == itemId;
      });

      if (index >= 0) {
        this._items.RemoveAt(index);
        this.removeNewItemKey(itemId);
      }//if
    }//removeItem
    
    /// <summary>
    /// Rebuilds the list, keeping every non-equipment entry and each equipment whose grade is not
    /// listed. Example: with targetList holding Normal, a Normal sword is dropped while a Legend
    /// sword and all consumables stay. New-item keys of dropped items are left in place.
    /// </summary>
    public void removeEquipmentsByGrade(List<ItemGrade.Value> targetList){
      var temp = new List<InventoryItem>();

      for (int i = 0, count = this._items.Count; i < count; ++i) {
        if (DataCode.getCodeType(this._items[i].itemCode) == CodeType.Value.Equipment) {
          var equipment = (EquipmentItem)this._items[i];
          if (!targetList.Contains(equipment.grade)) {
            temp.Add(this._items[i]);
          }//if
        } else {
          temp.Add(this._items[i]);
        }//if
      }//for i

      this._items.Clear();
      this._items = temp;
    }//removeEquipmentsByGrade

    /// <summary>
    /// Uses the first item with this code; when the use empties it, the item is removed by its id.
    /// Fails if no item has the code or its amount is too small.
    /// </summary>
    public bool use(DataCode.Value itemCode, int count = 1) {
      var item = this.getItem(itemCode);
      if (item == null) {
        return false;
      }//if

      if (item.use(count)) {
        if (item.amount <= 0) {
          this.removeItem(item);
        }//if

        return true;
      }//if

      return false;
    }//use

    /// <summary>
    /// Same flow as use, but calls decreaseAmount directly, bypassing any use override of the item
    /// type.
    /// </summary>
    public bool decreaseAmount(DataCode.Value itemCode, int count = 1) {
      var item = this.getItem(itemCode);
      if (item == null) {
        return false;
      }//if

      if (item.decreaseAmount(count)) {
        if (item.amount <= 0) {
          this.removeItem(item);
        }//if

        return true;
      }//if

      return false;
    }//decreaseAmount

    /// <summary>
    /// Returns the first match only; several equipment entries can share a code, so getItemByItemId
    /// is the exact lookup for those.
    /// </summary>
    public InventoryItem getItem(DataCode.Value itemCode) {
      for (int i = 0, count = this._items.Count; i < count; ++i) {
        InventoryItem item = this._items[i];
        if (item.itemCode == itemCode) {
          return item;
        }//if
      }//for i

      return null;
    }//getItem

    public int getItemAmount(DataCode.Value itemCode) {
      var item = this.getItem(itemCode);
      if (item != null) {
        return item.amount;
      }//if

      return 0;
    }//getItemAmount

    /// <summary>
    /// Unlike getItemAmount, sums the amounts of every entry with the code.
    /// </summary>
    public int getConsumeItemAmount(DataCode.Value itemCode) {
      int amount = 0;
      for (int i = 0, count = this._items.Count; i < count; ++i) {
        InventoryItem item = this._items[i];
        if (item.itemCode == itemCode) {
          amount += item.amount;
        }//if
      }//for i

      return amount;
    }//getConsumeItemAmount

    public int getEquipmentsAmount() {
      int count = 0;
      for (int i = 0, amount = _items.Count; i < amount; i++) {
        var item = _items[i];
        if (item is EquipmentItem) {
          count++;
        }//if
      }//for i

      return count;
    }//getEquipmentsAmount

    public InventoryItem getItemByItemId(ItemId id) {
      for (int i = 0, count = this._items.Count; i < count; ++i) {
        InventoryItem item = this._items[i];
        if (item.itemId == id) {
          return item;
        }//if
      }//for i
      return null;
    }//getItemByItemId

    /// <summary>
    /// Returns null only for an empty list; any other out-of-range index throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public InventoryItem getItemByIndex(int index) {
      if (this._items.Count == 0)
        return null;
      return this._items[index];
    }//getItemByIndex

    public InventoryItem getItemByCode(DataCode.Value code) {
      for (int i = 0, count = this._items.Count; i < count; i++){
        if (this._items[i].itemCode == code) {
          return this._items[i];
        }//if
      }//for i
      return null;
    }//getItemByCode

    /// <summary>
    /// Returns a new array, so callers can iterate it while the inventory list changes.
    /// </summary>
    public InventoryItem[] getItems() {
      return this._items.ToArray();
    }//getItems

    /// <summary>
    /// Counts every entry except consumables; isFull compares this number with the slot capacity.
    /// </summary>
    public int getItemCount() {
      var remain = 0;

      for (int i = 0; i < this._items.Count; ++i) {
        if (DataCode.getCodeType(this._items[i].itemCode) == CodeType.Value.ConsumableItem) {
          continue;
        }//if

        remain++;
      }//for i

      return remain;
    }//getItemCount

    public InventoryItem[] findAll(ItemGrade.Value grade) {
      var items = new List<InventoryItem>();

      for (int i = 0, amount = this._items.Count; i < amount; ++i) {
        var item = this._items[i];
        if (item is EquipmentItem && (item as EquipmentItem).grade == grade) {
          items.Add(this._items[i]);
        }//if
      }//for i

      return items.ToArray();
    }//findAll

    public void AddManaShard(Pelteto.Protocol.AddedItemInfo createdItem) {
      if (createdItem.itemId == 0) {
        return;
      }//if

      // The sound plays only when an item will be created, whereas AddManaShards plays it once up
      // front even when every entry is skipped.
      MonoSingleton<AudioManager>.instance.playEffectSound("UI_Decomposition_001");
      var addedItemInfo = new Pelteto.Protocol.ItemInfo();
      addedItemInfo.itemId = createdItem.itemId;
      addedItemInfo.itemDataCode = createdItem.itemCode;
      addedItemInfo.itemCount = createdItem.itemCount;
      // Passing false keeps the new flag on, so a non-consumable result is recorded as new.
      createItem(addedItemInfo, false);
    }//AddManaShard
    public void AddManaShards(List<Pelteto.Protocol.AddedItemInfo> createdItems) {
      MonoSingleton<AudioManager>.instance.playEffectSound("UI_Decomposition_001");
      // 아이템을 생성한다
      for (int i = 0; i < createdItems.Count; ++i) {
        // 생성된 아이템이 없으면 생성하지 않는다.
        if (createdItems[i].itemId == 0) {
          continue;
        }//if

        var addedItemInfo = new Pelteto.Protocol.ItemInfo();
        addedItemInfo.itemId = createdItems[i].itemId;
        addedItemInfo.itemDataCode = createdItems[i].itemCode;
        addedItemInfo.itemCount = createdItems[i].itemCount;
        createItem(addedItemInfo, false);
      }//for
    }//AddManaShards

    /// <summary>
    /// Sets the amount of the first item with the matching code only; InventoryItem.setAmount caps
    /// the value.
    /// </summary>
    public void setAmount(ItemInfo itemInfo) {
      for (int i = 0, count = this._items.Count; i < count; ++i) {
        var item = _items[i];

        if (item.itemCode == itemInfo.itemDataCode) {
          item.setAmount(itemInfo.itemCount);
          break;
        }//if
      }//for i
    }//setAmount

    /// <summary>
    /// Gold is 10 x level x grade factor before conversion by Stats.toInteger. Example: a level 5
    /// Legend item gives 10 x 5 x 3 = 150; a grade outside the switch keeps the factor at 0 and
    /// yields 0.
    /// </summary>
    public uint getSellGoldAmount(int level, ItemGrade.Value grade){
			float rev = 0f;
			switch(grade) {
    	  case ItemGrade.Value.Normal:
    			rev = 1f;
    			break;
    		case ItemGrade.Value.Masterpiece:
    			rev = 1.2f;
    			break;
    		case ItemGrade.Value.Artifact:
    			rev = 1.5f;
    			break;
    		case ItemGrade.Value.Legend:
    			rev = 3f;
    			break;
    		case ItemGrade.Value.Mythic:
    			rev = 6f;
    			break;
			}

      return (uint)Stats.toInteger(10f * level * rev);
    }//getSellGoldAmount

    /// <summary>
    /// Level times a grade factor, converted by Stats.toInteger. Example: a level 20 Masterpiece
    /// item gives 20 x 0.5 = 10, and a level 20 Normal item gives 2.
    /// </summary>
    public uint getDisassembleAmount(int level, ItemGrade.Value grade){
			float rev = 0f;
			switch(grade) {
    	  case ItemGrade.Value.Normal:
    			rev = 0.1f;
    			break;
    		case ItemGrade.Value.Masterpiece:
    			rev = 0.5f;
    			break;
    		case ItemGrade.Value.Artifact:
    			rev = 1f;
    			break;
    		case ItemGrade.Value.Legend:
    			rev = 5f;
    			break;
    		case ItemGrade.Value.Mythic:
    			rev = 10f;
    			break;
			}

      return (uint)Stats.toInteger((float)level * (float)rev);
    }//getDisassembleAmount

    #region Private
    private void removeNewItemKey(ItemId id) {
      var targetIndex = -1;
      for (int i = 0; i < this._newItemKeys.Count; ++i) {
        if (this._newItemKeys[i] == id) {
          targetIndex = i;
          break;
        }//if
      }//for i

      if (targetIndex != -1) {
        this._newItemKeys.RemoveAt(targetIndex);
      }//if
    }//removeNewItemKey

    private void addConsumableItem(Pelteto.Protocol.ItemInfo itemInfo) {

      var itemCode = itemInfo.itemDataCode;
      var itemId = itemInfo.itemId;
      var amount = itemInfo.itemCount;

      var type = ConsumableItemCode.getType(itemCode);

      // Types whose enum values lie from CoreL to ExpWhiteL inclusive are ignored entirely.
      if (ConsumableItemType.Value.CoreL <= type && ConsumableItemType.Value.ExpWhiteL >= type) {
        return;
      }//if

      // Looked up before checking for an existing item, though the template is used only when a
      // new entry is created.
      var template = BaseDataTable<ConsumableItemTable, ConsumableItemTemplate, DataCode.Value>.instance.getTemplate(itemCode);

      var item = this.getItem(itemCode);
      // The amount is stacked onto the existing item whenever an entry with the same code is
      // stored.
      if (item != null) {
        item.increaseAmount(amount);
      } else if (type == ConsumableItemType.Value.ManaShard ||
          type == ConsumableItemType.Value.HP ||
          type == ConsumableItemType.Value.CP ||
          type == ConsumableItemType.Value.EXP ||
          type == ConsumableItemType.Value.ElementEssence ||
          type == ConsumableItemType.Value.Shoes) {
        // 소모품 갯수 제한.
        if (amount >= PropertyTable.maxConsumableAmount) {
          // Clamped to the same cap that InventoryItem enforces, so a large reward becomes one
          // capped stack.
          amount = (int)PropertyTable.maxConsumableAmount;
        }//if

        var newItem = new ConsumableItem(itemId, template, amount);
        addItem(newItem);
      } else {
        // Other consumable types are not kept as items; their amount is passed to the content
        // manager as game config.
        MonoSingleton<ContentManager>.instance.pushGameConfig(type, (uint)amount);
      }//if
      
      //캔디 획득시 카운트 UI 갱신
      if (type == ConsumableItemType.Value.Shoes) {
        MonoSingleton<DialogMenuManager>.instance.gameInfoUI.updateCandyCount();
      }
    }//addConsumableItem

    private void addEquipmentItem(Pelteto.Protocol.ItemInfo itemInfo) {
      // Rarity comes from itemInfo.getRarity, and the amount starts at one from the EquipmentItem
      // constructor.
      var template = BaseDataTable<EquipTable, EquipTemplate, DataCode.Value>.instance.getTemplate(itemInfo.itemDataCode);
      var newItem = new EquipmentItem(itemInfo.itemId, template, itemInfo.level, itemInfo.lockState, itemInfo.getRarity(), itemInfo.revisionPoint);
      newItem.enchant = (int)itemInfo.enchant;
      newItem.levelup_count = itemInfo.levelup_count;

      // A zero prefix code means the slot is empty; prefix 1 goes to index 0 and prefix 2 to index
      // 1.
      if (itemInfo.prefixCode1 != 0) {
        newItem.prefixSlot.attachPrefix(0, new Prefix(itemInfo.prefixCode1, itemInfo.blessed1));
      }//if

      if (itemInfo.prefixCode2 != 0) {
        newItem.prefixSlot.attachPrefix(1, new Prefix(itemInfo.prefixCode2, itemInfo.blessed2));
      }//if

      newItem.setOptions(itemInfo);

      InventoryItem item = newItem;
      addItem(item);
    }//addEquipmentItem

    #endregion

    public int getEquipSlotCount()
    {
      // Base capacity plus purchased expansions times the size of each. Example: a base of 50 with
      // two expansions of 10 gives 70 slots.
      return (int)(PropertyTable.inventoryEquipMaxCount + Singleton<Account>.instance.equipExpansionItemCount * PropertyTable.equipExpandAmount);
    }
    public bool isFull()
    {
      // Full once the non-consumable entries reach the slot count, for example 70 equipment items
      // in 70 slots; consumables never count.
      int nItemCount = getItemCount();
      int nEquipSlotCount = getEquipSlotCount();
      if(nItemCount < nEquipSlotCount)
      return false;

      else
      return true;
    }

    public bool islockedEquipment(ItemId itemId) {
      InventoryItem item = getItemByItemId(itemId);
      if(item == null) {
        return false;
      }//if

      CodeType.Value codeType = DataCode.getCodeType(item.itemCode);

      if(codeType != CodeType.Value.Equipment)
      {
        return false;
      }

      // Only lockState 1 counts as locked; missing items and non-equipment report false.
      return ((EquipmentItem)item).lockState == 1;
    }

  }//class Inventory

}//namespace Pelteto
