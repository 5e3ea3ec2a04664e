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
        // Multiplayer (1600..1699); 1610 is the client's own "not connected to the match server".
        public const int NoPvPTicket = (20 << 24) + 1600;         // a PvP match without a ticket left
        public const int NoPvPReward = (20 << 24) + 1601;         // no ranking reward to receive
        public const int NotInMatchQueue = (20 << 24) + 1602;     // a cancel or a room login without a match
    }
}
