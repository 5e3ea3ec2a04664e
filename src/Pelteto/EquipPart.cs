/*
 * Lists equipment parts and groups them into weapon, gear and accessory ranges through alias
 * members, so each predicate is one inclusive range or equality test on the byte value. getPart
 * turns a part into a zero-based slot offset counted from RightHand, which leaves BothHand outside
 * the slot range.
 */
namespace Pelteto
{
    public static class EquipPart
    {
        public enum Value : byte
        {
            Invalid = 0,
            BothHand,
            RightHand,
            LeftHand,
            Helmet,
            Armor,
            Gloves,
            Shoes,
            Earring,
            Necklace,
            LeftRing,
            RightRing,
            Boundary,
    
            /// <summary>
            /// The slot range runs from RightHand (2) to RightRing (11), which gives EquipSlotCount
            /// 10; BothHand (1) has no slot of its own.
            /// </summary>
            EquipSlotBegin = RightHand,
            EquipSlotEnd = RightRing,
            EquipSlotCount = EquipSlotEnd - EquipSlotBegin + 1,
    
            WeaponBegin = BothHand,
            WeaponEnd = LeftHand,
    
            GearBegin = Helmet,
            GearEnd = Shoes,
    
            AccessoriesBegin = Earring,
            AccessoriesEnd = RightRing,
        }

        public static bool isValid(Value value)
        {
            return 0 < (byte)value && (byte)value < (byte)Value.Boundary;
        }

        public static bool isValidSlot(Value value)
        {
            return (byte)EquipPart.Value.EquipSlotBegin <= (byte)value && (byte)value <= (byte)EquipPart.Value.EquipSlotEnd;
        }

        public static bool isWeapon(Value value)
        {
            return (byte)EquipPart.Value.WeaponBegin <= (byte)value && (byte)value <= (byte)EquipPart.Value.WeaponEnd;
        }

        /// <summary>
        /// BothHand counts as right-handed alongside RightHand.
        /// </summary>
        public static bool isRightHanded(Value value)
        {
            return EquipPart.Value.RightHand == value || EquipPart.Value.BothHand == value;
        }

        public static bool isLeftHanded(Value value)
        {
            return EquipPart.Value.LeftHand == value;
        }

        public static bool isGear(Value value)
        {
            return (byte)EquipPart.Value.GearBegin <= (byte)value && (byte)value <= (byte)EquipPart.Value.GearEnd;
        }

        public static bool isAccessories(Value value)
        {
            return (byte)EquipPart.Value.AccessoriesBegin <= (byte)value && (byte)value <= (byte)EquipPart.Value.AccessoriesEnd;
        }

        /// <summary>
        /// Example: RightHand gives 0, Helmet (4) gives 2 and RightRing gives 9; BothHand, Invalid
        /// and Boundary all give -1.
        /// </summary>
        public static int getPart(Value value)
        {
            if (!isValidSlot(value))
                return -1;
            return (byte)value - (byte)EquipPart.Value.EquipSlotBegin;
        }
    }
}
