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
        // Summons and pet mixing (issue 13: indexes 1350..1399).
        public const int PetMaterialKept = (20 << 24) + 1350;   // a locked pet, or a material pet in a slot
        public const int PetGradeDiffers = (20 << 24) + 1351;   // a material pet of another grade
        // Shops, rewards, coupons (issue 14: indexes 1400..1499).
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
    }
}
