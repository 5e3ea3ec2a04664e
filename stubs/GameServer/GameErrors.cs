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
    }
}
