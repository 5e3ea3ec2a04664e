/*
 * Maps equip types to the ten equipment slots and classifies types by the slot they land in. Every
 * type-based predicate first calls getEquipSlot, which turns invalid or unmapped types into
 * Invalid (-1), so those types fail every range test. Slot indices run from 0 (MainWeapon) to 9
 * (RightRing), and Boundary and MAX both equal 10.
 */
namespace Pelteto
{
    public static class EquipSlot
    {
        public enum Value : int
        {
            Invalid = -1,
            MainWeapon,
            SubWeapon,
            Helmet,
            Armor,
            Gloves,
            Shoes,
            Earring,
            Necklace,
            LeftRing,
            RightRing,
            Boundary,
            MAX = Boundary
        }
    
        public static bool isValid(Value index)
        {
            return (int)index >= 0 && (int)index < (int)Value.Boundary;
        }
        /// <summary>
        /// Takes a slot index, unlike isRing below, which takes an equip type.
        /// </summary>
        public static bool isSlotRing(Value index)
        {
            return Value.LeftRing == index || Value.RightRing == index;
        }
    
        public static bool isWeapon(EquipType.Value value)
        {
            EquipSlot.Value slotIndex = EquipSlot.getEquipSlot(value);
            // 0 is MainWeapon, so both main-weapon and sub-weapon types pass.
            return 0 == (int)slotIndex || slotIndex == Value.SubWeapon;
        }
    
        public static bool isGear(EquipType.Value value)
        {
            EquipSlot.Value slotIndex = EquipSlot.getEquipSlot(value);
            return EquipSlot.Value.Helmet <= slotIndex && slotIndex <= EquipSlot.Value.Shoes;
        }
    
        public static bool isAccessory(EquipType.Value value)
        {
            EquipSlot.Value slotIndex = EquipSlot.getEquipSlot(value);
            return EquipSlot.Value.Earring <= slotIndex && slotIndex <= EquipSlot.Value.RightRing;
        }

        /// <summary>
        /// Covers Helmet through RightRing, which is gear and accessories together; weapons and
        /// Invalid fall outside.
        /// </summary>
        public static bool isDefense(EquipType.Value value)
        {
            EquipSlot.Value slotIndex = EquipSlot.getEquipSlot(value);
            return EquipSlot.Value.Helmet <= slotIndex && slotIndex <= EquipSlot.Value.RightRing;
        }

        public static bool isRing(EquipType.Value value)
        {
            EquipSlot.Value slotIndex = EquipSlot.getEquipSlot(value);
            return Value.LeftRing == slotIndex || Value.RightRing == slotIndex;
        }
    
        /// <summary>
        /// True for every weapon except Shield and ArmGuard, and for rings. For example, Quiver
        /// gives true, Shield gives false and Ring gives true.
        /// </summary>
        public static bool isWeaponHasAttackPointAsMainStat(EquipType.Value value)
        {
            return (isWeapon(value) && !EquipType.isSubWeaponHasDefenseAsMainStat(value)) || isRing(value);
        }
    
        public static EquipSlot.Value getEquipSlot(EquipType.Value value)
        {
            if(!EquipType.isValid(value)) 
                return Value.Invalid;
            if(EquipType.isMainWeapon(value))
                return Value.MainWeapon;
            else if(EquipType.isSubWeapon(value))
                return Value.SubWeapon;
        
            // Main and sub weapons are handled by range checks above, and this switch covers the
            // remaining gear and accessory types. Ring always maps to LeftRing, so RightRing is
            // never returned here.
            switch(value)
            {
                case EquipType.Value.Helmet:
                    return Value.Helmet;
                case EquipType.Value.Armor:
                    return Value.Armor;
                case EquipType.Value.Gloves:
                    return Value.Gloves;
                case EquipType.Value.Shoes:
                    return Value.Shoes;
                case EquipType.Value.Earring:
                    return Value.Earring;
                case EquipType.Value.Necklace:
                    return Value.Necklace;
                case EquipType.Value.Ring:
                    return Value.LeftRing;
                default:
                    return Value.Invalid;
            }
        }
    }
}
