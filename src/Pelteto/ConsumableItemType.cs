namespace Pelteto
{
    /// <summary>
    /// The type byte of a consumable item code (see ConsumableItemCode). CoreL to ExpWhiteL is a
    /// range the inventory drops.
    /// </summary>
    static public class ConsumableItemType
    {
        public enum Value
        {
            Invalid = 0,
            ManaShard = 1,
            HP = 2,
            CP = 3,
            EXP = 4,
            ElementEssence = 5,
            ItemCoupon = 6,
            Shoes = 7,
            ItemCoupon10 = 8,
            RaidTicket = 9,
            Gold = 10,
            Cash = 11,
            SubCash = 12,
            CashPoint = 13,
            FriendCashPoint = 14,
            TotalwarTicket = 15,
            EquipSelelctionCoupon = 16,
            CarrotPoint = 17,
            CoreL = 18,
            ExpWhiteL = 19,
            Boundary,
        }

        /// <summary>
        /// The index of a mana shard code (type ManaShard).
        /// </summary>
        public enum ManaShardType
        {
            WeaponManaShard = 1,
            ArmorManaShard = 2,
            AccessoryManaShard = 3,
            BlessScroll = 4,
        }

        public const Value Gold = Value.Gold;
        public const Value SubCash = Value.SubCash;

        /// <summary>
        /// Only potions (HP, CP) and EXP items carry effect scripts; the others use effect_code_1
        /// as a group index.
        /// </summary>
        static public bool haveNoEffectScript(Value type)
        {
            return !(type == Value.HP || type == Value.CP || type == Value.EXP);
        }

        static public bool needInitSecondeffectScript(Value type)
        {
            return type == Value.HP || type == Value.CP;
        }
    }
}
