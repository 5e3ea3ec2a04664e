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
        public const int StageNotFound = (20 << 24) + 1100;   // no scene_table row of that code
        public const int StageNotStarted = (20 << 24) + 1101; // a clear of a stage the avatar is not playing
        public const int NotEnoughFatigue = (20 << 24) + 1102;
        public const int DailyDungeonClosed = (20 << 24) + 1103; // a daily dungeon not of today's element
        public const int TowerNotFound = (20 << 24) + 1104;
        public const int TowerFloorClosed = (20 << 24) + 1105;  // past the next floor, or under its level limit
    }
}
