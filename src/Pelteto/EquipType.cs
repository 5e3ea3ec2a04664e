/*
 * Defines equip type codes as sparse byte values grouped in bands: main weapons 1–75, sub weapons
 * 81–84, gear 101–104 and accessories 121–123. The methods answer range and membership questions
 * about those bands. Icon names and localized display names are looked up per type, and any type
 * without a matching case gets an empty string.
 */
using UnityEngine;
using System;

namespace Pelteto
{
    public static class EquipType
    {
        public enum Value : byte
        {
            Invalid = 0,
            OneHandSword = 1,
            OneBlunt = 11,
            TwoHandSword = 21,
            Staff = 31,
            Knuclke = 41,
            Spear = 51,
            Throw = 61,
            Bow = 71,
            Crossbow = 72,
            String = 75,
            Shield = 81,
            ArmGuard = 82,
            MagicBook = 83,
            Quiver = 84,
            Helmet = 101,
            Armor = 102,
            Gloves = 103,
            Shoes = 104,
            Earring = 121,
            Necklace = 122,
            Ring = 123,
            Boundary = 124,
            /// <summary>
            /// The right-hand range ends at Throw (61) and the left-hand range starts at Bow (71).
            /// So Bow, Crossbow and String fall on the left-hand side, while isMainWeapon still
            /// counts them as main weapons.
            /// </summary>
            RightHandTypeBegin = OneHandSword,
            RightHandTypeEnd = Throw,
            LeftHandTypeBegin = Bow,
            LeftHandTypeEnd = Quiver,
        }

        /// <summary>
        /// Only the listed main weapon types get an icon name; Throw, sub weapons and armour all
        /// return an empty string.
        /// </summary>
        public static string mainWeaponBaseIcon(EquipType.Value type)
        {
            switch (type)
            {
                case EquipType.Value.OneHandSword: return "Weapon_1hswd";
                case EquipType.Value.OneBlunt: return "Weapon_1hblt";
                case EquipType.Value.TwoHandSword: return "Weapon_2hswd";
                case EquipType.Value.Staff: return "Weapon_stf";
                case EquipType.Value.Knuclke: return "Weapon_nkl";
                case EquipType.Value.Spear: return "Weapon_spr";
                case EquipType.Value.Bow: return "Weapon_bw";
                case EquipType.Value.Crossbow: return "Weapon_bwg";
                case EquipType.Value.String: return "Weapon_str";
                default:
                    return string.Empty;
            }
        }

        public static string subWeaponBaseIcon(EquipType.Value type)
        {
            switch (type)
            {
                case EquipType.Value.Shield: return "SubWeapon_sld";
                case EquipType.Value.ArmGuard: return "SubWeapon_ag";
                case EquipType.Value.MagicBook: return "SubWeapon_mb";
                case EquipType.Value.Quiver: return "SubWeapon_qvr";
                default:
                    return string.Empty;
            }
        }

        public static bool isValid(Value value)
        {
            // Accepts every value from 1 to 123, including the unnamed values between the bands.
            return 0 < (byte)value && (byte)value < (byte)Value.Boundary;
        }

        public static bool isMainWeapon(Value value)
        {
            // Tests the inclusive band 1–75, so unnamed values inside it also pass.
            return (byte)EquipType.Value.OneHandSword <= (byte)value && (byte)value <= (byte)EquipType.Value.String;
        }

        public static bool isSubWeapon(Value value)
        {
            return (byte)EquipType.Value.Shield <= (byte)value && (byte)value <= (byte)EquipType.Value.Quiver;
        }

        public static bool isDoubleWeapon(Value value)
        {
            return EquipType.Value.Knuclke == value;
        }

        public static bool isSubWeaponHasDefenseAsMainStat(Value value)
        {
            if (!isSubWeapon(value))
                return false;
            return value == EquipType.Value.ArmGuard || EquipType.Value.Shield == value;
        }

        public static bool isArmor(Value value)
        {
            return EquipType.Value.Armor == value;
        }

        public static bool isGear(Value value)
        {
            return EquipType.Value.Helmet <= value && (byte)value <= (byte)EquipType.Value.Shoes;
        }

        public static bool isAccessary(Value value)
        {
            return EquipType.Value.Earring <= value && (byte)value <= (byte)EquipType.Value.Ring;
        }

        public static bool isWeapon(Value value)
        {
            // Spans 1 to 84, which covers both main and sub weapons.
            return EquipType.Value.RightHandTypeBegin <= value && value <= EquipType.Value.LeftHandTypeEnd;
        }

        public static bool isRangedWeapon(Value value)
        {
            // Crossbow is not in this set; only Bow, Throw and String pass.
            return EquipType.Value.Bow == value || EquipType.Value.Throw == value || EquipType.Value.String == value;
        }

        public static bool isThrowWeapon(Value value)
        {
            return EquipType.Value.Throw == value;
        }

        public static string getString(Value equipType)
        {
            // The key is this prefix plus the numeric value; for example, Helmet gives
            // txt_ui_equiptype_101.
            return L10n.getText("txt_ui_equiptype_" + (int)equipType);
        }
    }
}
