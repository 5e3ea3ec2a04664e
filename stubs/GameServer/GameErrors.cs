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
        public const int ItemNotFound = (20 << 24) + 1200;    // no such item in the bag or on the avatar
        public const int CannotEquip = (20 << 24) + 1201;     // not an equipment of this job, or not for that slot
        public const int InventoryFull = (20 << 24) + 1202;   // the bag has no room for the item
        public const int CannotUse = (20 << 24) + 1203;       // not a consumable, or none left
        public const int FatigueFull = (20 << 24) + 1204;     // a candy while fatigue is at its maximum
        public const int ExpandMax = (20 << 24) + 1205;       // the bag is at count.max.equip.expand
        public const int ItemLocked = (20 << 24) + 1206;      // a locked equipment cannot be sold
        public const int EnchantMax = (20 << 24) + 1207;      // no enchant step past the last row of equip_enhance_table
        public const int NotEnoughShards = (20 << 24) + 1208; // fewer shards of the item's part than the enchant asks
        public const int NotMythic = (20 << 24) + 1209;       // no mythic equipment with a myth option
        public const int NotEnoughMaterials = (20 << 24) + 1210; // fewer materials than the myth option asks
        public const int MythMax = (20 << 24) + 1211;         // the myth option is at its group's top tier
    }
}
