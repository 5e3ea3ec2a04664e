/*
 * Looks up display data for item codes of any kind and files received items into the account.
 * Every lookup switches on DataCode.getCodeType, reads the matching table's template, and falls
 * back to the empty atlas, the empty icon or Normal grade when the type is not handled or the
 * table has no template. Grades come from the code itself, or from dropped equipment's rarity when
 * it has one. The cap checks collect the localized names of properties or stacks that would reach
 * their limit and pass them to confirmFull, which runs the callback directly or after a yes/no
 * question.
 */
using Pelteto;
using Pelteto.Protocol;
using System;
using System.Collections.Generic;

namespace ContentHelper
{
    /// <summary>
    /// Icon, grade and name of any item code (equipment, consumable, prefix, costume, npc card),
    /// read from the item's own table, and the cap checks of the account's properties.
    /// </summary>
    public static class Item
    {
        /// <summary>
        /// The name comes from getAtlasName, so a code with no template or no atlas name still
        /// loads an atlas: the empty icon atlas.
        /// </summary>
        static public UIAtlas getAtlas(DataCode.Value itemCode)
        {
            return MonoSingleton<ResourceManager>.instance.loadAtlas(getAtlasName(itemCode));
        }

        /// <summary>
        /// Equipment and npc templates keep the atlas name in their entry, while consumable, prefix
        /// and costume templates expose it as atlasName; any other code type leaves it null.
        /// </summary>
        static string getAtlasName(DataCode.Value itemCode)
        {
            string atlasName = null;
            switch (DataCode.getCodeType(itemCode))
            {
                case CodeType.Value.Equipment:
                    {
                        EquipTemplate template = EquipTable.instance.getTemplate(itemCode);
                        if (template != null) atlasName = template.entry.atlas_name;
                    }
                    break;
                case CodeType.Value.ConsumableItem:
                    {
                        ConsumableItemTemplate template = ConsumableItemTable.instance.getTemplate(itemCode);
                        if (template != null) atlasName = template.atlasName;
                    }
                    break;
                case CodeType.Value.PrefixItem:
                    {
                        PrefixTemplate template = PrefixTable.instance.getTemplate(itemCode);
                        if (template != null) atlasName = template.atlasName;
                    }
                    break;
                case CodeType.Value.Costume:
                    {
                        CostumeTemplate template = CostumeTable.instance.getTemplate(itemCode);
                        if (template != null) atlasName = template.atlasName;
                    }
                    break;
                case CodeType.Value.Npc:
                    {
                        NpcTemplate template = NpcTable.instance.getTemplate(itemCode);
                        if (template != null) atlasName = template.entry.atlas_name;
                    }
                    break;
            }
            // A blank atlas field is treated the same as a missing template.
            return string.IsNullOrEmpty(atlasName) ? IconSprite.emptyIconAtlas : atlasName;
        }

        /// <summary>
        /// A code without a template gets the empty icon.
        /// </summary>
        static public string getIconName(DataCode.Value itemCode)
        {
            string iconName = null;
            switch (DataCode.getCodeType(itemCode))
            {
                case CodeType.Value.Equipment:
                    {
                        EquipTemplate template = EquipTable.instance.getTemplate(itemCode);
                        if (template != null) iconName = template.entry.icon_name;
                    }
                    break;
                case CodeType.Value.ConsumableItem:
                    {
                        ConsumableItemTemplate template = ConsumableItemTable.instance.getTemplate(itemCode);
                        if (template != null) iconName = template.entry.icon_name;
                    }
                    break;
                case CodeType.Value.PrefixItem:
                    {
                        PrefixTemplate template = PrefixTable.instance.getTemplate(itemCode);
                        // Prefix templates give their icon as spriteName rather than an icon
                        // field.
                        if (template != null) iconName = template.spriteName;
                    }
                    break;
                case CodeType.Value.Costume:
                    {
                        CostumeTemplate template = CostumeTable.instance.getTemplate(itemCode);
                        if (template != null) iconName = template.iconName;
                    }
                    break;
                case CodeType.Value.Npc:
                    {
                        NpcTemplate template = NpcTable.instance.getTemplate(itemCode);
                        if (template != null) iconName = template.iconName;
                    }
                    break;
            }
            // A blank icon name falls back the same way as a blank atlas name in getAtlasName.
            return string.IsNullOrEmpty(iconName) ? IconSprite.iconEmpty : iconName;
        }

        /// <summary>
        /// Grade of the code itself: the equipment's table grade, the prefix grade, the npc card
        /// grade; consumables and the rest are Normal.
        /// </summary>
        static ItemGrade.Value getGrade(DataCode.Value itemCode)
        {
            switch (DataCode.getCodeType(itemCode))
            {
                case CodeType.Value.Equipment:
                    {
                        EquipTemplate template = EquipTable.instance.getTemplate(itemCode);
                        if (template != null) return template.itemGrade;
                    }
                    break;
                case CodeType.Value.PrefixItem:
                    {
                        PrefixTemplate template = PrefixTable.instance.getTemplate(itemCode);
                        // The prefix template's grade is cast straight onto ItemGrade, so both
                        // must use the same numbering.
                        if (template != null) return (ItemGrade.Value)template.grade;
                    }
                    break;
                case CodeType.Value.Npc:
                    // Npc card grades are read from the code through NpcCode, with no table
                    // lookup, so they do not depend on a template existing.
                    return NpcCode.getNpcGrade(itemCode);
            }
            // Reached for consumables, costumes and unhandled types, and for equipment or prefixes
            // whose template is missing.
            return ItemGrade.Value.Normal;
        }

        /// <summary>
        /// Dropped equipment carries its own rarity; without one the code's grade is used.
        /// </summary>
        static public ItemGrade.Value getItemGrade(ItemInfo itemInfo)
        {
            // Rarity applies only to equipment and only when above 0. For example, equipment with
            // rarity 3 gets grade 3 whatever its table grade is, while any other code type ignores
            // its rarity.
            if (DataCode.getCodeType(itemInfo.itemDataCode) == CodeType.Value.Equipment && itemInfo.getRarity() > 0)
            {
                return (ItemGrade.Value)itemInfo.getRarity();
            }
            return getGrade(itemInfo.itemDataCode);
        }

        /// <summary>
        /// Grade frames are C_ItemGrade0 plus the grade; costumes have a normal and an enhanced
        /// frame.
        /// </summary>
        static public string getGradeSpriteName(DataCode.Value itemCode)
        {
            if (DataCode.getCodeType(itemCode) == CodeType.Value.Costume)
            {
                // Costumes bypass getGrade entirely: every costume grade other than Normal gets
                // the enhanced frame.
                return CostumeCode.getCostumeGrade(itemCode) == CostumeGrade.Normal ? IconSprite.costumeGradeN : IconSprite.costumeGradeR;
            }
            // The numeric grade is appended as text, so a code of grade 2 gets the frame name
            // ending in 2. Consumables and costumes never reach here with a grade other than
            // Normal.
            return IconSprite.equipmnetItemGrade + (int)getGrade(itemCode);
        }

        static public string getItemName(DataCode.Value itemCode)
        {
            return L10n.getDataCodeName(itemCode);
        }

        /// <summary>
        /// "+3 " for an enchanted item, empty otherwise.
        /// </summary>
        static public string getEnchantLevel(ItemInfo itemInfo)
        {
            // The trailing space lets the caller put the result straight before the item name. An
            // enchant of 0 or less adds nothing.
            return itemInfo.enchant > 0 ? string.Format("+{0} ", itemInfo.enchant) : string.Empty;
        }

        static public string getFirstPrefix(ItemInfo itemInfo)
        {
            return getPrefixName(itemInfo.prefixCode1);
        }

        static public string getSecondPrefix(ItemInfo itemInfo)
        {
            return getPrefixName(itemInfo.prefixCode2);
        }

        static string getPrefixName(uint prefixCode)
        {
            // Code 0 means no prefix. A prefix name gets a trailing space, so the two prefixes and
            // the item name can be concatenated in order.
            return prefixCode != 0 ? L10n.getDataCodeName((DataCode.Value)prefixCode) + " " : string.Empty;
        }

        /// <summary>
        /// Puts a received item into the account: currencies through ContentManager, the rest
        /// into the inventories.
        /// </summary>
        static public void addItemInfo(ItemInfo itemInfo)
        {
            Account account = Singleton<Account>.instance;
            CodeType.Value codeType = DataCode.getCodeType(itemInfo.itemDataCode);
            // Currency-like consumables never enter the inventory. Their count goes to
            // ContentManager.pushGameConfig, and the method returns.
            if (codeType == CodeType.Value.ConsumableItem && isProperty(ConsumableItemCode.getType(itemInfo.itemDataCode)))
            {
                MonoSingleton<ContentManager>.instance.pushGameConfig(ConsumableItemCode.getType(itemInfo.itemDataCode), (uint)itemInfo.itemCount);
                return;
            }
            if (codeType == CodeType.Value.PrefixItem)
            {
                // One scroll is added per unit of itemCount, each with the same itemId. A count of
                // 0 or less adds none.
                for (int i = 0; i < itemInfo.itemCount; ++i)
                {
                    account.prefixInventory.addScroll(new PrefixData(itemInfo.itemDataCode, (PrefixId)itemInfo.itemId, 0));
                }
            }
            // Prefix items also fall through to here after their scrolls are added, so they are
            // recorded in both the prefix inventory and the general inventory.
            account.inventory.createItem(itemInfo);
        }

        /// <summary>
        /// Lists the consumable types that addItemInfo routes to ContentManager instead of the
        /// inventory.
        /// </summary>
        static bool isProperty(ConsumableItemType.Value type)
        {
            switch (type)
            {
                case ConsumableItemType.Value.Gold:
                case ConsumableItemType.Value.Cash:
                case ConsumableItemType.Value.SubCash:
                case ConsumableItemType.Value.RaidTicket:
                case ConsumableItemType.Value.CashPoint:
                case ConsumableItemType.Value.TotalwarTicket:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Item code, amount held and cap of a property; a type without a cap gives Invalid.
        /// </summary>
        static DataCode.Value getProperty(ConsumableItemType.Value type, out uint amount, out uint max)
        {
            Account account = Singleton<Account>.instance;
            amount = 0;
            max = 0;
            switch (type)
            {
                case ConsumableItemType.Value.Shoes:
                    {
                        // Fatigue has no cap constant in PropertyTable. Its cap is the stack limit
                        // of the fatigue consumable, and it becomes 0 when that template is
                        // missing, which makes the cap checks skip it.
                        ConsumableItemTemplate template = ConsumableItemTable.instance.getTemplate(PropertyTable.fatigueCode);
                        // The amount is taken from the active avatar, not from the account.
                        amount = account.activeAvatar.fatigue;
                        max = template != null ? template.entry.max_stack_count : 0;
                        return PropertyTable.fatigueCode;
                    }
                case ConsumableItemType.Value.Gold:
                    amount = account.gold;
                    max = PropertyTable.countMaxGold;
                    return PropertyTable.goldCode;
                case ConsumableItemType.Value.Cash:
                    amount = account.cash;
                    max = PropertyTable.countMaxCash;
                    return PropertyTable.cashCode;
                case ConsumableItemType.Value.RaidTicket:
                    amount = account.raidTicket;
                    max = PropertyTable.countMaxRaidTicket;
                    return PropertyTable.raidTicketCode;
                case ConsumableItemType.Value.CashPoint:
                // CarrotPoint shares the cash point amount, cap and code, so a full cash point
                // also reports CarrotPoint as full, under the cash point's name.
                case ConsumableItemType.Value.CarrotPoint:
                    amount = account.cashPoint;
                    max = PropertyTable.countMaxCashPoint;
                    return PropertyTable.cashPointCode;
            }
            // Max stays 0 here, so checkMaxAmountProperties never lists a type that falls through.
            return DataCode.Value.Invalid;
        }

        /// <summary>
        /// Each property that is full, or would be with its incoming amount, is named in one
        /// question; the callback runs at once when none is, or when the player goes on.
        /// </summary>
        static public void checkMaxAmountProperties(Dictionary<ConsumableItemType.Value, uint> properties, Action callback)
        {
            List<string> fullNames = new List<string>();
            foreach (KeyValuePair<ConsumableItemType.Value, uint> property in properties)
            {
                uint amount, max;
                DataCode.Value code = getProperty(property.Key, out amount, out max);
                // The sum is taken as ulong so two large uint values cannot wrap around. Reaching
                // the cap exactly counts as full: holding 900 with 100 incoming and a cap of 1000
                // gives 1000 >= 1000, so the property is listed. A max of 0 means no cap and is
                // skipped.
                if (max > 0 && (ulong)amount + property.Value >= max)
                {
                    fullNames.Add(L10n.getDataCodeName(code));
                }
            }
            confirmFull(fullNames, callback);
        }

        static public void checkMaxAmountProperty(ConsumableItemType.Value type, uint amount, Action callback)
        {
            // Single-property form; the dictionary uses ConsumableItemTypeComparer as its key
            // comparer.
            Dictionary<ConsumableItemType.Value, uint> properties = new Dictionary<ConsumableItemType.Value, uint>(new ConsumableItemTypeComparer());
            properties.Add(type, amount);
            checkMaxAmountProperties(properties, callback);
        }

        /// <summary>
        /// The same check for one consumable kept in the inventory, against its stack limit.
        /// </summary>
        static public void checkMaxAmountProperty(DataCode.Value itemCode, uint amount, Action callback)
        {
            List<string> fullNames = new List<string>();
            ConsumableItemTemplate template = ConsumableItemTable.instance.getTemplate(itemCode);
            int held = Singleton<Account>.instance.inventory.getItemAmount(itemCode);
            // Same rule as for properties: a stack limit of 0 disables the check. Otherwise, 95
            // held plus 5 incoming against a limit of 100 asks the question. A missing template
            // also skips the check.
            if (template != null && template.entry.max_stack_count > 0 && (ulong)held + amount >= template.entry.max_stack_count)
            {
                fullNames.Add(L10n.getDataCodeName(itemCode));
            }
            confirmFull(fullNames, callback);
        }

        static void confirmFull(List<string> fullNames, Action callback)
        {
            // When nothing is full, the callback runs synchronously before the method returns. A
            // null callback is allowed on both paths.
            if (fullNames.Count == 0)
            {
                if (callback != null)
                {
                    callback();
                }
                return;
            }
            // All full names go into the single {0} of the localized text, joined by a comma and
            // space, so two full properties produce one message naming both.
            string message = string.Format(L10n.getText("txt_msg_full_amount_consumable"), string.Join(", ", fullNames.ToArray()));
            MonoSingleton<CommonMessageBox>.instance.showYesNo(message, (MessageBoxAction action) =>
            {
                // Only Yes continues. Any other answer drops the callback, and the grant or
                // purchase it stands for does not go ahead.
                if (action == MessageBoxAction.Yes && callback != null)
                {
                    callback();
                }
            });
        }
    }
}
