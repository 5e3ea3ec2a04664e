/*
 * Holds the client-side record of one piece of equipment: its template, level, rarity, lock state,
 * enchant data, up to four option codes and a prefix slot. Prefix is the pair of code and blessed
 * type stored in that slot. The template supplies the item code and equip type, while CheckLevel
 * and canEquip decide usability against a player level and an avatar.
 */
using Pelteto.Protocol;
using UnityEngine;

namespace Pelteto {
  public class Prefix {
    public uint prefixCode;
    public byte blessedType;

    public Prefix(uint code, byte blessed) {
      prefixCode = code;
      blessedType = blessed;
    }//constructor

    public DataCode.Value asDataCode {
      get {
        return (DataCode.Value)prefixCode;
      }//get
    }//asDataCode
  }//class Prefix


  public class EquipmentItem : InventoryItem {

    #region Values
    /// <summary>
    /// Size of the options array; setOptions fills exactly four entries, at indexes 0 to 3.
    /// </summary>
    public const int MaxOptionCount = 4;
    #endregion

    public int level = 1;

    public EquipTemplate itemTemplate;
    public DataCode.Value[] options = new DataCode.Value[MaxOptionCount];
    public bool isEquipNow;
    public bool isDefaultItem;
    public byte lockState;
    public int enchant;
    public short levelup_count;
    public byte rarity;
    public byte revisionPoint;
    public ItemPrefixSlot prefixSlot;

    public EquipmentItem(ItemId itemId, EquipTemplate template, int level, byte lockState, byte rarity, byte revisionPoint, bool isEquipNow = false) {
      this.itemId = itemId;
      this.itemTemplate = template;
      this.level = level;
      this.lockState = lockState;
      this.rarity = rarity;
      this.isEquipNow = isEquipNow;
      this.revisionPoint = revisionPoint;
      // Every new equipment item starts with an amount of one, since amount can only be changed
      // through the base class methods.
      increaseAmount(1);
      prefixSlot = new ItemPrefixSlot();
    }//constructor

    public override DataCode.Value itemCode {
      get {
        return itemTemplate.equipCode;
      }//get
    }//itemCode

    public EquipType.Value equipType {
      get {
        return this.itemTemplate.equipType;
      }//get
    }//equipType

    public ItemGrade.Value grade{
      get{
        return (ItemGrade.Value)this.rarity;
      }
    }

    #region Option
    /// <summary>
    /// Only valid codes overwrite a slot, so an invalid code leaves whatever that slot already
    /// held, which on a fresh item is the default value.
    /// </summary>
    public void setOptions(ItemInfo itemInfo) {
      if (DataCode.isValid(itemInfo.optionDataCode1)) {
        this.options[0] = itemInfo.optionDataCode1;
      }//if

      if (DataCode.isValid(itemInfo.optionDataCode2)) {
        this.options[1] = itemInfo.optionDataCode2;
      }//if

      if (DataCode.isValid(itemInfo.optionDataCode3)) {
        this.options[2] = itemInfo.optionDataCode3;
      }//if

      if (DataCode.isValid(itemInfo.optionDataCode4)) {
        this.options[3] = itemInfo.optionDataCode4;
      }//if
    }//setOptions
    #endregion

    /// <summary>
    /// A level of zero or less never passes; otherwise the player level must reach it. Example:
    /// item level 10 passes at 10 and at 12 but fails at 9.
    /// </summary>
    public bool CheckLevel(int currentLevel) {
      if (this.level <= 0) {
        return false;
      }

      return currentLevel >= this.level;
    }//CheckLevel

    public string getComparedLevelText(int currentLevel) {
      return Colors.makeColorNGUIText("Lv" + L10n.toIntString(this.level), this.CheckLevel(currentLevel) ? Colors.normalColor : Colors.itemValid);
    }//getComparedLevelText

    /// <summary>
    /// Checks run in order: a positive item level, a target, a valid equip type. Defense types fit
    /// any avatar, and other types fit only when they match the target's main or sub weapon type.
    /// The player's level is not compared here.
    /// </summary>
    public bool canEquip(AvatarBase target) {
      if (this.level <= 0) {
        return false;
      }//if

      if (target == null) {
        return false;
      }//if

      if (!EquipType.isValid(this.equipType)) {
        return false;
      }//if

      if (EquipSlot.isDefense(this.equipType)) {
        return true;
      }//if

      if (this.equipType == target.mainWeaponEquipType || this.equipType == target.subWeaponEquipType) {
        return true;
      }//if

      return false;
    }//canEquip

    public EquipSlot.Value getEquipSlot() {
      return EquipSlot.getEquipSlot(this.equipType);
    }//getEquipSlot
  }//EquipmentItem
}//nasmespace Pelteto
