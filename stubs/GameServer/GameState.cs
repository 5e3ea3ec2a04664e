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
        // Two supporters (npc_table: group << 8 | grade step), the first the main supporter of normal party 1.
        // Then the total war's thirteen (groups 1400-1412), with the two the fifteen of different groups its three teams of five need.
        public static readonly uint[] StartSupporters = new uint[] { 1300, 1301 }.Concat(Enumerable.Range(1400, 13).Select(g => (uint)g)).Select(g => (4u << 24) | (g << 8) | 1).ToArray();
        // The first's spare cards: its first step's raise (and the grade reset that gives them back), the essence exchange, or the
        // normal grade's compose stack filled.
        public const int StartSpareCards = 10;
        // Two pets of one group (pet_table) at grade 1, the first the main pet (slot 1).
        const uint StartPetGroup = 1302;
        // A new avatar: level 1, no experience, the full fatigue of its level (exp_table), nothing equipped, the starting
        // skills of its job step (AvatarInfo.initSkills) and its job's skills (skill_group_table) at level 1, a few skill
        // points, no job quest cleared.
        public const ushort StartLevel = 1, StartSkillPoints = 10, StartTransSkillPoints = 10;
        // Welcome posts in the post box (item code, count): raid tickets and gold, for the post job.
        static readonly (uint itemCode, int count)[] StartPosts = { (151584769, 3), (151650305, 1000) };
        // Its bag: a one-handed sword and an armor a swordsman can wear, a bow it cannot, a mythic plate with its myth option,
        // fatigue candies (code.fatigue), weapon, armor and accessory shards for an enchant and the myth option, festival
        // coins for the event shop, small and large exp potions, and the neutral essence and summon stones of the compose summon
        // (supporter_compose_table's normal row: an essence a card of its full stack, five stones).
        public static readonly (uint code, int count)[] StartItems =
            { (33686704, 1), (33883312, 1), (33621169, 1), (33883313, 1), (151453697, 3), (151060481, 10), (151060482, 5), (151060483, 5), (151324074, 20), (151257089, 5), (151257090, 3),
              (151322624, 10), (151322825, 5) };
        // Its prefix bag: two scrolls of grade 1 and one of grade 2 (prefix_table).
        public static readonly uint[] StartPrefixes = { 167773360, 167773361, 167773362 };
        // Its costumes: a swordsman's and an archer's festival garb (costume_table).
        public static readonly uint[] StartCostumes = { 419750401, 419750657 };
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
            foreach (uint npcCode in StartSupporters)
                account.Supporters.Add(JObject.FromObject(new { npcCode, level = 1, experience = 0, skillLevel = 1, equipments = new object[0], cardCount = npcCode == StartSupporters[0] ? StartSpareCards : 0, state = 0 }));
            account.Parties[1] = new[] { StartSupporters[0], 0u };
            for (int slot = 1; slot >= 0; slot--)
                account.Pets.Add(JObject.FromObject(new { petId = ++account.LastPetId, petCode = StartPetGroup, grade = 1, lockState = 0, partyNo = -1,
                    slot = slot == 1 ? 1 : -1, activeSkill = 0, skillLevel = 1, activePoint = 100, lastUseAPTime = DateTime.UtcNow }));
            Accounts.Add(account);
            foreach (var (code, count) in StartItems)
                GiveItem(account, code, count);
            foreach (var (itemCode, count) in StartPosts)
                SendPost(account, itemCode, count);
            StartSocial(account);
            StartOtherSupporters();
            foreach (uint code in StartPrefixes)
                GivePrefix(account, code);
            foreach (var (kind, count) in StartFish)
                account.FishBowl[kind] = count;
            foreach (uint code in StartCostumes)
                GiveCostume(account, code);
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
                SkillPoint = StartSkillPoints, TransSkillPoint = StartTransSkillPoints,
            };
            avatar.Skills.AddRange(StartSkills(playerCode));
            RenewSkills(avatar, false);
            account.Avatars.Add(avatar);
            return avatar;
        }

        // An entry's fatigue, refused when the avatar (brought up to now) has less.
        public void SpendFatigue(AvatarRecord avatar, ushort cost)
        {
            RefillFatigue(avatar);
            if (avatar.Fatigue < cost)
                throw new Refusal(400, GameErrors.NotEnoughFatigue);
            avatar.Fatigue -= cost;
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
