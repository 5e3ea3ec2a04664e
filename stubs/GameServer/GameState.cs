// Stand-in for the game server's database: accounts and their avatars, the open sessions and the server's own lists, in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace StandIns
{
    // Each area of the game adds its own fields in a file of its own (partial).
    sealed partial class AccountRecord
    {
        public ulong Id, SelectedAvatarId;
        public int Platform;
        public string UserId, GuestId, Uuid, Nickname = "", Language, Settings = "";
        public byte Visible = 1;
        public uint Gold, Cash, SubCash, SlotCount;
        public readonly List<AvatarRecord> Avatars = new List<AvatarRecord>();
        public readonly List<JObject> Buffs = new List<JObject>(), Posts = new List<JObject>(); // BuffInfo, PostData
    }

    sealed partial class AvatarRecord
    {
        public ulong Id, AccountId, Experience;
        public string Name;
        public uint PlayerCode;
        public ushort Level, Fatigue;
        public DateTime FatigueUpdateUTC;
        public int BattlePower;
        public readonly List<JObject> Equipments = new List<JObject>(), Skills = new List<JObject>(); // ItemInfo, SkillInfo
    }

    sealed partial class GameState
    {
        // What a new account starts with, for the start jobs (login, character select/create/delete/slots, lobby).
        public const uint StartGold = 100000, StartCash = 1000, StartSubCash = 1000, StartSlots = 2;
        // A new avatar: level 1, no experience, the full fatigue of its level (exp_table), its job's main weapon, no skills.
        public const ushort StartLevel = 1;
        // Fatigue comes back one point every 10 minutes, as GameManager.updateFatigue counts it.
        static readonly TimeSpan FatigueStep = TimeSpan.FromMinutes(10);
        const int GuestPlatform = 1; // Rs2AppInfo.PlatformCode.Guest

        public readonly GameRules Rules = new GameRules();
        public readonly List<AccountRecord> Accounts = new List<AccountRecord>();
        public readonly Dictionary<string, AccountRecord> Sessions = new Dictionary<string, AccountRecord>();
        public readonly List<JObject> GameEvents = new List<JObject>(); // GameEventInfo
        public readonly Dictionary<uint, List<JObject>> Campfires = new Dictionary<uint, List<JObject>>(); // CampfireInfo by chat channel
        ulong lastAccountId, lastAvatarId;

        // The account of a platform's user, made at its first login; none for a user without a token. A guest is known by its
        // guest id, and gets one when it comes without.
        public (AccountRecord account, bool isNew) Login(int platform, string token)
        {
            bool guest = platform == GuestPlatform;
            if (token.Length == 0 && !guest)
                return (null, false);
            if (token.Length == 0)
                token = Guid.NewGuid().ToString("N");
            AccountRecord account = Accounts.Find(a => a.Platform == platform && a.UserId == token);
            if (account != null)
                return (account, false);
            account = new AccountRecord
            {
                Id = ++lastAccountId, Platform = platform, UserId = token, GuestId = guest ? token : null, Uuid = Guid.NewGuid().ToString(),
                Gold = StartGold, Cash = StartCash, SubCash = StartSubCash, SlotCount = StartSlots,
            };
            Accounts.Add(account);
            return (account, true);
        }

        public string OpenSession(AccountRecord account)
        {
            string token = Guid.NewGuid().ToString("N");
            Sessions[token] = account;
            return token;
        }

        public AccountRecord SessionAccount(string token) => token != null && Sessions.TryGetValue(token, out AccountRecord account) ? account : null;

        public bool IsNameTaken(string name) => Accounts.Any(a => a.Avatars.Any(v => string.Equals(v.Name, name, StringComparison.OrdinalIgnoreCase)));

        public AvatarRecord NewAvatar(AccountRecord account, string name, uint playerCode)
        {
            var avatar = new AvatarRecord
            {
                Id = ++lastAvatarId, AccountId = account.Id, Name = name, PlayerCode = playerCode, Level = StartLevel,
                Fatigue = (ushort)Rules.MaxFatigue(StartLevel), FatigueUpdateUTC = DateTime.UtcNow,
            };
            // It holds its player template's main weapon (the battle jobs).
            avatar.Equipments.Add(StartWeapon(playerCode));
            account.Avatars.Add(avatar);
            return avatar;
        }

        // Brings the avatar's fatigue up to now; the seconds to its next point, 0 when it is full.
        public int RefillFatigue(AvatarRecord avatar)
        {
            DateTime now = DateTime.UtcNow;
            uint max = Rules.MaxFatigue(avatar.Level);
            long steps = Math.Max(0, (now - avatar.FatigueUpdateUTC).Ticks / FatigueStep.Ticks);
            if (avatar.Fatigue + steps >= max)
            {
                avatar.Fatigue = (ushort)Math.Max(avatar.Fatigue, max);
                avatar.FatigueUpdateUTC = now;
                return 0;
            }
            avatar.Fatigue += (ushort)steps;
            avatar.FatigueUpdateUTC += TimeSpan.FromTicks(steps * FatigueStep.Ticks);
            return (int)Math.Ceiling((avatar.FatigueUpdateUTC + FatigueStep - now).TotalSeconds);
        }

        public static void Spend(ref uint purse, uint cost, int refusal)
        {
            if (purse < cost)
                throw new Refusal(400, refusal);
            purse -= cost;
        }
    }
}
