// Stand-in for the game server's error codes: the errorCode values its refusals carry, all in one place.
namespace StandIns
{
    static class GameErrors
    {
        // RequestResultCode.shouldLogout: no session, or one that has ended; the client logs out.
        public const int SessionExpired = 119;

        // The others are error data codes (code type 20, ErrorCode.makeErrorCode(index)); the client shows their
        // l10n description and the index (SessionManager.getErrorMessage).
        public const int ServerFault = (20 << 24) + 1;      // the stand-in failed on the request (printed)
        public const int NoRoute = (20 << 24) + 2;          // nothing answers this method and path (printed)
        public const int BadRequest = (20 << 24) + 3;       // a field is missing or unreadable
        public const int NotYourAccount = (20 << 24) + 4;   // the account in the path is not the session's
        public const int LoginFailed = (20 << 24) + 10;     // a platform login without an access token
        public const int AvatarNotFound = (20 << 24) + 20;
        public const int NameEmpty = (20 << 24) + 1003;
        public const int NameTaken = (20 << 24) + 1001;
        public const int NameProhibited = (20 << 24) + 1002;
        public const int NoFreeSlot = (20 << 24) + 1004;      // every open slot holds an avatar
        public const int SlotNotNext = (20 << 24) + 30;     // a slot other than the next one
        public const int SlotMax = (20 << 24) + 31;         // past count.max.avatar
        public const int NotEnoughGold = (20 << 24) + 1005;
        public const int NotEnoughCash = (20 << 24) + 1005;
        public const int NotEnoughSubCash = (20 << 24) + 1005;
        public const int CampfireLit = (20 << 24) + 1700;     // the campfire slot burns already
        public const int CampfireOut = (20 << 24) + 1701;     // no fire burns in that slot
        public const int CampfireWarmed = (20 << 24) + 1702;  // this fire has warmed the avatar already
        public const int DialogRewardTaken = (20 << 24) + 1703; // a dialog's reward is given once
        public const int ItemNotFound = (20 << 24) + 1200;    // no such item in the bag or on the avatar
        public const int CannotEquip = (20 << 24) + 1201;     // not an equipment of this job, or not for that slot
        public const int InventoryFull = (20 << 24) + 1202;   // the bag has no room for the item
        public const int CannotUse = (20 << 24) + 1203;       // not a consumable, or none left
        public const int FatigueFull = (20 << 24) + 1204;     // a candy while fatigue is at its maximum
        public const int ExpandMax = (20 << 24) + 1205;       // the bag is at count.max.equip.expand
        // Growth and companions (1300..1399).
        public const int SkillNotLearned = (20 << 24) + 1300;     // no such skill in that slot
        public const int SkillTopLevel = (20 << 24) + 1301;       // past the skill's top level
        public const int NotEnoughSkillPoints = (20 << 24) + 1302;
        public const int JobLocked = (20 << 24) + 1303;           // the job quest of the next step is not cleared
        public const int JobNotNext = (20 << 24) + 1304;          // not a branch of the avatar's next job step
        public const int SupporterNotOwned = (20 << 24) + 1305;
        public const int SupporterTwiceInParty = (20 << 24) + 1306;
        public const int PartyWithoutMain = (20 << 24) + 1307;    // a normal party's sub supporter without its main one
        public const int PetNotFound = (20 << 24) + 1308;
        // Summons and pet mixing (1350..1399).
        public const int PetMaterialKept = (20 << 24) + 1350;   // a locked pet, or a material pet in a slot
        public const int PetGradeDiffers = (20 << 24) + 1351;   // a material pet of another grade
        // Shops, rewards, coupons (1400..1499).
        public const int ShopItemUnknown = (20 << 24) + 1400;   // no such shop item, or not sold for this payment
        public const int ShopPriceChanged = (20 << 24) + 1401;  // the cost sent is not the shop's price
        public const int PurchaseNotStarted = (20 << 24) + 1402; // a store purchase finished that was never started
        public const int PurchaseUnpaid = (20 << 24) + 1403;    // a store purchase without the store's receipt
        public const int CouponUnknown = (20 << 24) + 1410;     // no coupon has this code
        public const int CouponUsed = (20 << 24) + 1411;        // the account has used this coupon
        public const int PostNotFound = (20 << 24) + 1420;      // no such post: received already, or expired
        public const int EventQuestUnknown = (20 << 24) + 1430; // no event quest has this code
        public const int EventQuestNotDone = (20 << 24) + 1431; // the quest's target is not reached yet
        public const int RewardTaken = (20 << 24) + 1432;       // the reward has been taken already
        public const int AchievementUnknown = (20 << 24) + 1440; // no achievement has this code
        public const int AchievementNotDone = (20 << 24) + 1441; // the achievement's target is not reached yet
        // Friends, chat and guild (1500..1599).
        public const int NoSuchPlayer = (20 << 24) + 1500;
        public const int AlreadyFriend = (20 << 24) + 1501;
        public const int AlreadyRequested = (20 << 24) + 1502;
        public const int FriendRequestsFull = (20 << 24) + 1503;
        public const int NoFriendRequest = (20 << 24) + 1504;
        public const int FriendsFull = (20 << 24) + 1505;
        public const int NotFriend = (20 << 24) + 1506;
        public const int PointsAlreadySent = (20 << 24) + 1507;
        public const int NoSuchGuild = (20 << 24) + 1510;
        public const int AlreadyInGuild = (20 << 24) + 1511;
        public const int GuildNameLength = (20 << 24) + 1512;   // a guild name of 2 to 8 characters
        public const int GuildNameTaken = (20 << 24) + 1513;
        public const int GuildFull = (20 << 24) + 1514;
        public const int NotInGuild = (20 << 24) + 1515;
        public const int MasterCannotLeave = (20 << 24) + 1516;
        public const int NotGuildManager = (20 << 24) + 1517;
        public const int NoGuildApplication = (20 << 24) + 1518;
        public const int CarrotsNotGrown = (20 << 24) + 1520;
        public const int CarrotsAllHarvested = (20 << 24) + 1521;
        public const int NoBait = (20 << 24) + 1522;
        public const int NothingBiting = (20 << 24) + 1523;
        public const int ItemLocked = (20 << 24) + 1206;      // a locked equipment cannot be sold
        public const int EnchantMax = (20 << 24) + 1207;      // no enchant step past the last row of equip_enhance_table
        public const int NotEnoughShards = (20 << 24) + 1208; // fewer shards of the item's part than the enchant asks
        public const int NotMythic = (20 << 24) + 1209;       // no mythic equipment with a myth option
        public const int NotEnoughMaterials = (20 << 24) + 1210; // fewer materials than the myth option asks
        public const int MythMax = (20 << 24) + 1211;         // the myth option is at its group's top tier
        public const int StageNotFound = (20 << 24) + 1100;   // no scene_table row of that code
        public const int StageNotStarted = (20 << 24) + 1101; // a clear of a stage the avatar is not playing
        public const int NotEnoughFatigue = (20 << 24) + 1102;
        public const int DailyDungeonClosed = (20 << 24) + 1103; // a daily dungeon not of today's element
        public const int TowerNotFound = (20 << 24) + 1104;
        public const int TowerFloorClosed = (20 << 24) + 1105;  // past the next floor, or under its level limit
        public const int TutorialPlayed = (20 << 24) + 1150;   // the first tutorial ended once already
        public const int HiddenStageClosed = (20 << 24) + 1151; // a hidden stage not open (never, closed or won)
        // Multiplayer (1600..1699); 1610 is the client's own "not connected to the match server".
        public const int NoPvPTicket = (20 << 24) + 1600;         // a PvP match without a ticket left
        public const int NoPvPReward = (20 << 24) + 1601;         // no ranking reward to receive
        public const int NoRaidRankReward = (20 << 24) + 1680;    // no raid ranking reward of the last week to receive
        public const int NotInMatchQueue = (20 << 24) + 1602;     // a cancel or a room login without a match
        public const int RaidPartyNotFull = (20 << 24) + 1650;    // a raid started before its party is full
        public const int NotRaidLobbyMaster = (20 << 24) + 1651;  // a raid lobby's start or kick by a player who did not make it
        public const int TotalWarTeamNotFull = (20 << 24) + 1660; // a total war team of fewer than five, or none saved
        public const int NoTotalWarTicket = (20 << 24) + 1661;    // no free war of the day nor a ticket left
        public const int TotalWarNotStarted = (20 << 24) + 1662;  // a war ended that was not started against that challenger
        public const int GuildTotalWarClosed = (20 << 24) + 1663; // not the guild total war of the day
        public const int NoGuildTotalWarTicket = (20 << 24) + 1664; // no guild total war entry left today
        public const int CoopRewardNotReached = (20 << 24) + 1665;  // the guild's damage is short of the cooperation box
        public const int NoTotalWarRefresh = (20 << 24) + 1690;        // the day's challenger refreshes all used
        public const int GuildTotalWarTicketsLeft = (20 << 24) + 1691; // an entry bought while the day's entries are not spent
        public const int NoGuildTotalWarLastWeek = (20 << 24) + 1692;  // a competition reward for a guild that dealt no damage last week
        // Event, fish, sales and roulette shops (indexes 1450..1499).
        public const int EventShopClosed = (20 << 24) + 1450;   // the item's event is not open now
        public const int EventCoinsShort = (20 << 24) + 1451;   // fewer coins than the item's price
        public const int FishShort = (20 << 24) + 1452;         // fewer fish of the kind than the item's price
        public const int AdventureCoinShort = (20 << 24) + 1453;    // fewer adventure coins than the total war shop item's price
        public const int TotalwarShopSoldOut = (20 << 24) + 1454;   // the total war shop item's stock of the day bought
        public const int TotalwarShopNoRefresh = (20 << 24) + 1455; // the day's total war shop refreshes used
        public const int RaidCoinShort = (20 << 24) + 1480;         // fewer raid coins than the raid shop equipment's price
        // Expeditions, guild hall and shop, relationships (indexes 1550..1599).
        public const int ExpeditionNotFound = (20 << 24) + 1550;  // no such region in expedition_table
        public const int ExpeditionLocked = (20 << 24) + 1551;    // the region's stage 7 not cleared yet
        public const int ExpeditionBusy = (20 << 24) + 1552;      // the avatar or supporter is already out
        public const int ExpeditionFull = (20 << 24) + 1553;      // ten already out
        public const int GuildShopItemNotFound = (20 << 24) + 1554; // no such row in guild_shop_table
        public const int GuildCoinShort = (20 << 24) + 1555;        // fewer guild coins than the price
        public const int GuildShopSoldOut = (20 << 24) + 1556;      // the item's stock of the day bought
        public const int RelationshipNotFound = (20 << 24) + 1557;  // no such row in relationship_table
        public const int RelationshipMembersMissing = (20 << 24) + 1558; // a member's npc group not among the supporters
        public const int RelationshipActive = (20 << 24) + 1559;    // already activated
        public const int ExpeditionNotDone = (20 << 24) + 1560;     // an expedition cleared before its time is over
        public const int NoSuchExpedition = (20 << 24) + 1561;      // no running expedition of that key
        // Guild managing, guild shop refresh (indexes 1580..1599).
        public const int GuildTextTooLong = (20 << 24) + 1580;      // a notice over 48 characters, an introduction over 24
        public const int GuildShopNoRefresh = (20 << 24) + 1581;    // the day's guild shop refreshes used
        public const int NoSuchExpeditionEvent = (20 << 24) + 1590; // no event in that slot of the expedition
        public const int ExpeditionEventNotYet = (20 << 24) + 1591; // an event started before its time has come
        public const int ExpeditionEventCleared = (20 << 24) + 1592; // an event whose battle is cleared already
        // Compose, prefix attach, costumes (indexes 1250..1299).
        public const int NotComposable = (20 << 24) + 1250;     // compose materials not two unlocked bag equipments of one grade and category at the top enchant
        public const int PrefixSlotFilled = (20 << 24) + 1251;  // the item's prefix slot holds a prefix already, or there is no such slot
        public const int PrefixNotRankable = (20 << 24) + 1252; // fewer than two scrolls of the prefix bag, of one grade below legend
        // Costumes worn (1270..1279).
        public const int CostumeNotOwned = (20 << 24) + 1270;   // a costume the account does not own
        public const int CostumeNotForJob = (20 << 24) + 1271;  // a costume of another job than the avatar's
        public const int CostumeAtTop = (20 << 24) + 1272;      // no costume of the next grade in the group (costume_table)
        // Recycling and catalog rewards (1280..1299).
        public const int NoCatalogReward = (20 << 24) + 1280;   // an equipment never had, without a catalog reward, or its reward taken
        // Supporter growth (1370..1399).
        public const int SupporterAtTop = (20 << 24) + 1370;      // no next step in the supporter's group
        public const int NotEnoughCards = (20 << 24) + 1371;      // fewer cards than the supporter's step asks
        public const int SupporterNotEvolved = (20 << 24) + 1372; // a grade reset of a supporter at its group's first step
        public const int NotFriendSupporter = (20 << 24) + 1373;  // a friend supporter not a friend's representative
        public const int FriendSupporterResting = (20 << 24) + 1374; // a friend supporter taken within the day
        public const int PetAtTopGrade = (20 << 24) + 1375;       // no next grade of the pet's group
        public const int NotEnoughLightStones = (20 << 24) + 1376; // fewer light stones than the pet's evolution asks
        public const int PetSkillTop = (20 << 24) + 1377;         // a pet's active skill already at level 20
        public const int SupporterSkillTop = (20 << 24) + 1378;   // a supporter skill level past supporter_skill_table
        public const int NotEnoughEssence = (20 << 24) + 1379;    // less essence of the supporter's element than the levels ask
        public const int PetKept = (20 << 24) + 1380;             // a pet let go while in a slot or locked
        public const int SupporterNotAtTop = (20 << 24) + 1381;   // a max-grade reward of a supporter below its group's top step
        public const int PetSlotNotNext = (20 << 24) + 1382;      // a pet slot other than the next one, or past the two
        public const int ComposeStackNotFull = (20 << 24) + 1383; // a compose summon before the grade's stack is full
        public const int NotEnoughSummonStones = (20 << 24) + 1384; // fewer summon stones than the grade's compose summon asks
        public const int ExpNotMovable = (20 << 24) + 1385;       // an exp exchange of equal exps, a movement from no exp or to the top
        // World clear rewards (1180..1189).
        public const int WorldRewardNotFound = (20 << 24) + 1180;   // no such world_reward_table step
        public const int WorldRewardTaken = (20 << 24) + 1181;      // a step taken already, or one before it not taken yet
        public const int WorldRewardNotReached = (20 << 24) + 1182; // fewer VeryHard clears (of rank SSS) in the nation than the step's target
    }
}
