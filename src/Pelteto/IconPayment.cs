/*
 * Maps payment methods to the icon name strings shown for costs, with atlasName kept beside them;
 * getPaymentIcon returns an empty string for any method it does not list.
 */
using UnityEngine;

namespace Pelteto {
    public static class IconPayment {
        public const string gold = "Gold";
        public const string cash = "Cash";
        public const string subcash = "SubCash";
        /// <summary>
        /// The three shard fields hold ManaShard, ManaShard2 and ManaShard3, so search assets by
        /// these values rather than by the field names.
        /// </summary>
        public const string weaponShard = "ManaShard";
        public const string armorShard = "ManaShard2";
        public const string accessoryShard = "ManaShard3";
        /// <summary>
        /// getPaymentIcon returns totalwarCoin for PaymentMethod.AdventureCoin and totalWarTicket
        /// for TotalTicket.
        /// </summary>
        public const string totalwarCoin = "ADV_Coin";
        public const string realMoney = "C_Won";
        public const string raidTicket = "RaidTicket";
        public const string totalWarTicket = "TotalwarTicket";
        public const string guildCoin = "Guild_Coin";
        public const string raidCoin = "Raidcoin";
        public const string reflectingShard = "ReflectingShard";
        public const string atlasName = "etcItem";

        /// <summary>
        /// One case per method; a PaymentMethod value with no case here gets an empty name, not an
        /// error.
        /// </summary>
        public static string getPaymentIcon(PaymentMethod payment) {
            switch ( payment ) {
                case PaymentMethod.Gold:
                    return gold;
                case PaymentMethod.Cash:
                    return cash;
                case PaymentMethod.SubCash:
                    return subcash;
                case PaymentMethod.RealMoney:
                    return realMoney;
                case PaymentMethod.WeaponShard:
                    return weaponShard;
                case PaymentMethod.ArmorShard:
                    return armorShard;
                case PaymentMethod.AccessoryShard:
                    return accessoryShard;
                case PaymentMethod.AdventureCoin:
                    return totalwarCoin;
                case PaymentMethod.RaidTicket:
                    return raidTicket;
                case PaymentMethod.TotalTicket:
                    return totalWarTicket;
                case PaymentMethod.GuildCoin:
                    return guildCoin;
                case PaymentMethod.RaidCoin:
                    return raidCoin;
                case PaymentMethod.ReflectingShard:
                    return reflectingShard;

                default:
                    return string.Empty;
            }
        }
    }
}
