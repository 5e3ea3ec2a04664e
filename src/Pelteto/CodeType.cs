/*
 * Lists the code types stored in the top byte of every DataCode.Value, with alias names for some
 * members, and checks whether a type lies in the usable range. DataCode.getMinDataCode and
 * getCodeType convert between these values and full data codes.
 */
namespace Pelteto
{
    static public class CodeType
    {
        /// <summary>
        /// Backed by sbyte so a type fits the top byte of a 32-bit code. The numbers have gaps such
        /// as 14, 23 and 24. Every code built by getMinDataCode carries this number, so renumbering
        /// a member moves all of its codes.
        /// </summary>
        public enum Value : sbyte
        {
            Invalid = -1,

            SkillGroup = 0,
            Player = 1,
            Equipment = 2,
            Skill = 3,
            Npc = 4,
            DropItem = 5,
            Breakable = 6,
            PickupItem = 7,
            Trap = 8,
            ConsumableItem = 9,
            PrefixItem = 10,
            PrefixIGroup = 11,
            StageEvent = 12,
            Expedition = 13,
            SkillStep = 15,
            Buff = 16,
            ReelationShip = 17,
            Mission = 18,
            Achievement = 19,
            Error = 20,
            Drone = 21,
            Pet = 22,
            Costume = 25,
            Stall = 26,
            Fish = 27,
            EquipOption = 28,
            EquipOptionGroup = 29,
            RewardItem = 30,
            RewardSubGroup = 31,
            RewardClassGroup = 32,
            AttendanceReward = 33,
            PvPreward = 34,
            Quest = 35,
            SubCashReward = 36,       
            QuestDialog = 37,
            Selection = 38,
            EquipSelection = 39,
            PlatformAchievement = 41,
            PlatformLeaderboard = 42,
            PostMessage = 46,
            HiddenStage= 49,
            Scene = 50,
            Raid = 51,
            Tower = 52,
            Tutorial = 53,
            DailyDungeon = 54,
            RaidRankReward = 58,
            WorldMapReward = 59,
            StageEventWords = 60,
            ShopItem = 70,
            Package = 71,
            PackageGroup = 72,
            SeasonBundle = 74,
            TotalWarTarget = 76,
            TotalwarShop = 77,
            TotalwarBotGroup = 78,
            TotalwarBotSupporter = 79,
            LoadingTip = 81,
            GuildTotalWar = 82,
            GuildTotalWarCoopReward = 83,
            GuildTotalWarCompeteReward = 84,
            GuildShop = 85,
            GuildHall = 86,
            EventShopGroup = 90,       
            EventShop = 91,       
            AttainmentPackage = 92,       
            EffectScript = 100,
            EffectGroup = 111,
            Word = 126,
            Boundary = 127,

            /// <summary>
            /// Each alias shares the number of an existing member, so it compares equal to that
            /// member in comparisons and switches, and Enum.ToString may print either name.
            /// </summary>
            CONSUMABLE_ITEM = ConsumableItem, EQUIP = Equipment, PREFIX = PrefixItem, NPC = Npc, PachinkoList = Package,
        }

        public const Value equipment = Value.Equipment, special = Value.ConsumableItem, hero = Value.Player, SUPPORTER = Value.Npc;

        /// <summary>
        /// Range check only: values 0 to 126 pass, while Invalid (-1) and Boundary (127) fail.
        /// Unnamed gaps such as 14 also pass.
        /// </summary>
        static public bool isValid(Value value)
        {
            return (-1 < (sbyte)value && (sbyte)value < (sbyte)Value.Boundary);
        }
    }
}
