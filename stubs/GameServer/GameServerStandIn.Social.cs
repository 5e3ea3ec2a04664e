// Stand-in for the game server's social routes: friends (lists, recommended, search, requests, accept, reject, cancel,
// delete, cash points) and guilds (mine, search, found, apply, leave, applicants accepted or refused, sub-master, send
// away), the carrot farm and fishing, answered from GameState in the protocol's JSON (Pelteto.Protocol).
using System;
using System.Collections.Generic;
using System.Linq;

namespace StandIns
{
    sealed partial class AccountRecord
    {
        // Friends by account id, with when this account last sent them cash points (MinValue: never).
        public readonly Dictionary<ulong, DateTime> Friends = new Dictionary<ulong, DateTime>();
        public readonly HashSet<ulong> FriendRequestsIn = new HashSet<ulong>(); // accounts that asked to be friends
        public uint FriendPoints; // cash points received from friends
        public int CarrotSteps; // harvest steps of the carrot farm taken today (CarrotDay)
        public DateTime CarrotDay;
        public readonly Dictionary<int, int> FishBowl = new Dictionary<int, int>(); // fish type (PaymentMethod) -> count
        public int Casts; // casts of the line today (FishingDay)
        public DateTime FishingDay, FishUpUTC; // FishUpUTC: when the fish on the line bites, MinValue when no line is out
        public Random FishDraws; // the catches' draws, made at the first catch (seeded by the account id)
    }

    // A guild: its master and sub-master, its members (the master first) and the accounts that asked to join.
    sealed class GuildRecord
    {
        public int Id;
        public string Name, Emblem, Notice = "", Introduction = "";
        public ulong Master, SubMaster;
        public byte ApplyType; // 1: anyone joins at once (auto accept); 0: a master takes the request
        public long Point;
        public DateTime Founded = DateTime.UtcNow;
        public readonly List<ulong> Members = new List<ulong>(), Applicants = new List<ulong>();
    }

    sealed partial class GameState
    {
        public readonly List<GuildRecord> Guilds = new List<GuildRecord>();

        public GuildRecord GuildOf(ulong account) => Guilds.Find(g => g.Members.Contains(account));

        // The other players a new account meets: each is made once, with one avatar; the first has asked every new account to
        // be friends, the others are there to be recommended.
        public static readonly (string name, uint playerCode, ushort level)[] OtherPlayers = { ("Mira", 16973824, 12), ("Rowan", 16908288, 8) };

        public void StartSocial(AccountRecord account)
        {
            foreach (var (name, playerCode, level) in OtherPlayers)
            {
                if (Accounts.Any(a => a.UserId == "player:" + name))
                    continue;
                var other = new AccountRecord { Id = ++lastAccountId, UserId = "player:" + name, Nickname = name, Uuid = Guid.NewGuid().ToString(), SlotCount = StartSlots };
                Accounts.Add(other);
                NewAvatar(other, name, playerCode).Level = level;
                other.SelectedAvatarId = other.Avatars[0].Id;
            }
            account.FriendRequestsIn.Add(Accounts.First(a => a.UserId == "player:" + OtherPlayers[0].name).Id);
            // Rowan's guild takes anyone; Mira, in no guild, asks to join each guild founded.
            if (Guilds.Count == 0)
            {
                ulong rowan = Accounts.First(a => a.UserId == "player:" + OtherPlayers[1].name).Id;
                Guilds.Add(new GuildRecord { Id = 1, Name = "Embers", Emblem = "Guildmark03", Master = rowan, Notice = "Camp at dusk.", ApplyType = 1 });
                Guilds[0].Members.Add(rowan);
            }
        }

        public AccountRecord Account(ulong id) => Accounts.Find(a => a.Id == id);
    }

    public static partial class GameServerStandIn
    {
        static readonly (string method, string path, Func<Call, object> answer)[] socialRoutes =
        {
            ("GET", "/game/accounts/{account}/friends", c => FriendList(c, c.Own().Friends.Keys)),
            ("GET", "/game/accounts/{account}/friends/new", c => FriendList(c, c.Own().Friends.Keys)),
            ("GET", "/game/accounts/{account}/friends/requested", c => FriendList(c, c.Own().FriendRequestsIn)),
            ("GET", "/game/accounts/{account}/friends/requested/new", c => FriendList(c, c.Own().FriendRequestsIn)),
            ("GET", "/game/accounts/{account}/friends/requested_by_me", c => FriendList(c, c.State.Accounts.Where(a => a.FriendRequestsIn.Contains(c.Own().Id)).Select(a => a.Id))),
            ("GET", "/game/accounts/{account}/friends/recommend", RecommendFriends),
            ("GET", "/game/accounts/{account}/friends/search", SearchFriend),
            ("POST", "/game/accounts/{account}/friends/{friend}", RequestFriend),
            ("PUT", "/game/accounts/{account}/friends/{friend}/accept", AcceptFriend),
            ("PUT", "/game/accounts/{account}/friends/{friend}/reject", c => new { result = c.Own().FriendRequestsIn.Remove(Other(c).Id) ? 1 : 0 }),
            ("PUT", "/game/accounts/{account}/friends/{friend}/cancel", c => new { result = Other(c).FriendRequestsIn.Remove(c.Own().Id) ? 1 : 0 }),
            ("DELETE", "/game/accounts/{account}/friends/{friend}", DeleteFriend),
            ("PUT", "/game/accounts/{account}/friends/{friend}/cash_point", SendCashPoint),
            ("PUT", "/game/accounts/{account}/friends/cash_point", SendCashPointToAll),
            ("PUT", "/game/accounts/{account}/cash_point", HarvestCarrots),
            ("GET", "/game/accounts/{account}/fish_bowl", c => new { list = c.Own().FishBowl.Select(f => new { type = f.Key, value = f.Value }).ToList() }),
            ("POST", "/game/accounts/{account}/fishing", CastLine),
            ("PUT", "/game/accounts/{account}/fishing", CatchFish),
            ("GET", "/game/accounts/{account}/guild", MyGuild),
            ("GET", "/game/accounts/{account}/guilds/search", SearchGuild),
            ("GET", "/game/accounts/{account}/guilds/applies", c => new { list = c.State.Guilds.Where(g => g.Applicants.Contains(c.Own().Id)).Select(g => GuildSimple(c.State, g)).ToList() }),
            ("GET", "/game/accounts/{account}/guilds/{guild}/objects", GuildObjects),
            ("POST", "/game/accounts/{account}/guilds", MakeGuild),
            ("POST", "/game/accounts/{account}/guilds/{guild}/apply", ApplyGuild),
            ("DELETE", "/game/accounts/{account}/guilds/{guild}/members/{member}", LeaveGuild),
            ("GET", "/game/accounts/{account}/guilds/{guild}/applies", c => new { memberList = Managed(c).Applicants.Select(id => GuildMember(c.State, id)).ToList() }),
            ("PUT", "/game/accounts/{account}/guilds/{guild}/applies/{member}/accept", AcceptApplicant),
            ("DELETE", "/game/accounts/{account}/guilds/{guild}/applies/{member}", c => new { result = Managed(c).Applicants.Remove(c.Number(c.Path["member"])) ? 1 : 0 }),
            ("PUT", "/game/accounts/{account}/guilds/{guild}/sub_master/{member}", AppointSubMaster),
        };

        // The account's guild, when it is its master or sub-master.
        static GuildRecord Managed(Call c)
        {
            ulong me = c.Own().Id;
            GuildRecord g = Guild(c);
            return g.Master == me || g.SubMaster == me ? g : throw new Refusal(403, GameErrors.NotGuildManager);
        }

        // GuildMemberInfo.
        static object GuildMember(GameState state, ulong id)
        {
            AccountRecord a = state.Account(id);
            AvatarRecord v = a.Avatars.Find(x => x.Id == a.SelectedAvatarId) ?? a.Avatars.FirstOrDefault();
            return new { accountId = a.Id, avatarId = v?.Id ?? 0, nickname = a.Nickname, name = v?.Name ?? "", level = v?.Level ?? 0, playerCode = v?.PlayerCode ?? 0, user_id = a.UserId, updateTimeUTC = DateTime.UtcNow };
        }

        static object AcceptApplicant(Call c)
        {
            GuildRecord g = Managed(c);
            ulong id = c.Number(c.Path["member"]);
            if (!g.Applicants.Remove(id))
                throw new Refusal(400, GameErrors.NoGuildApplication);
            if (c.State.GuildOf(id) != null)
                throw new Refusal(400, GameErrors.AlreadyInGuild);
            if (g.Members.Count >= c.State.Rules.Property("count.guild.max.member"))
                throw new Refusal(400, GameErrors.GuildFull);
            g.Members.Add(id);
            foreach (GuildRecord other in c.State.Guilds)
                other.Applicants.Remove(id);
            return GuildMember(c.State, id);
        }

        // appoint 1 names a member sub-master, 0 takes the title back; the master only.
        static object AppointSubMaster(Call c)
        {
            GuildRecord g = Guild(c);
            ulong id = c.Number(c.Path["member"]);
            if (g.Master != c.Own().Id)
                throw new Refusal(403, GameErrors.NotGuildManager);
            if (!g.Members.Contains(id) || id == g.Master)
                throw new Refusal(400, GameErrors.NotInGuild);
            g.SubMaster = c.Fields["appoint"] == "0" ? 0 : id;
            return new { result = 1 };
        }

        // subcash_reward_table: the carrot farm's steps, each a target of cash points and its sub-cash.
        static readonly Lazy<(uint target, uint reward)[]> carrotSteps = new Lazy<(uint, uint)[]>(() =>
        {
            string text = UnityEngine.Resources.Load<UnityEngine.TextAsset>("tables/subcash_reward_table")?.text;
            return text == null ? new (uint, uint)[0] : System.Xml.Linq.XDocument.Parse(text).Root.Elements("subcash_reward_template")
                .Select(e => ((uint?)e.Attribute("target_amount") ?? 0, (uint?)e.Attribute("reward_amount") ?? 0)).OrderBy(r => r.Item1).ToArray();
        });

        // CashPointExchangeResult: the next step of the day, once the points reach its target (two an hour of the day, as
        // the farm shows them, and the cash points friends sent); its sub-cash goes to the account.
        static object HarvestCarrots(Call c)
        {
            AccountRecord a = c.Own();
            DateTime now = DateTime.Now;
            if (a.CarrotDay != now.Date)
            {
                a.CarrotDay = now.Date;
                a.CarrotSteps = 0;
            }
            var steps = carrotSteps.Value;
            if (a.CarrotSteps >= steps.Length)
                throw new Refusal(400, GameErrors.CarrotsAllHarvested);
            var step = steps[a.CarrotSteps];
            if (step.target > (uint)(now.Hour + 1) * 2 + a.FriendPoints)
                throw new Refusal(400, GameErrors.CarrotsNotGrown);
            a.SubCash += step.reward;
            a.CarrotSteps++;
            return new { step = a.CarrotSteps, count = step.reward };
        }

        // fish_table: the fish (their type, the code's index, a PaymentMethod) and their grades, from the plainest grade up.
        static readonly Lazy<(int type, int grade)[]> fishTypes = new Lazy<(int, int)[]>(() =>
        {
            string text = UnityEngine.Resources.Load<UnityEngine.TextAsset>("tables/fish_table")?.text;
            return text == null ? new (int, int)[0] : System.Xml.Linq.XDocument.Parse(text).Root.Elements("fish_template")
                .Select(e => (type: (int)(((uint?)e.Attribute("fish_code") ?? 0) & 0xFFFFFF), grade: (int?)e.Attribute("grade") ?? 0)).OrderBy(f => f.grade).ToArray();
        });

        // A catch's odds: each fish weighs half as much as a fish a grade below it; the chance button makes the best grade's
        // fish weigh four times as much.
        const int FishChanceFactor = 4;

        static int DrawFish((int type, int grade)[] fish, bool chance, Random draws)
        {
            int best = fish[fish.Length - 1].grade;
            int[] weights = fish.Select(f => (1 << (best - f.grade)) * (chance && f.grade == best ? FishChanceFactor : 1)).ToArray();
            int roll = draws.Next(weights.Sum());
            int i = 0;
            while (roll >= weights[i])
                roll -= weights[i++];
            return fish[i].type;
        }

        // Seconds from a cast to the bite.
        const int BiteSeconds = 2;

        // FishingStartResult: a cast takes one bait of the day (count.fish.bait).
        static object CastLine(Call c)
        {
            AccountRecord a = c.Own();
            DateTime now = DateTime.UtcNow;
            if (a.FishingDay != DateTime.Now.Date)
            {
                a.FishingDay = DateTime.Now.Date;
                a.Casts = 0;
            }
            int max = (int)c.State.Rules.Property("count.fish.bait");
            if (a.Casts >= max)
                throw new Refusal(400, GameErrors.NoBait);
            a.Casts++;
            a.FishUpUTC = now.AddSeconds(BiteSeconds);
            return new { fishUpTimeUTC = a.FishUpUTC, count = a.Casts, maxCount = max };
        }

        // Fish: the catch, drawn from fish_table (DrawFish; the chance button raises the best grade's odds), and the count of its
        // kind now in the bowl.
        static object CatchFish(Call c)
        {
            AccountRecord a = c.Own();
            if (a.FishUpUTC == DateTime.MinValue || DateTime.UtcNow < a.FishUpUTC)
                throw new Refusal(400, GameErrors.NothingBiting);
            a.FishUpUTC = DateTime.MinValue;
            var types = fishTypes.Value;
            if (types.Length == 0)
                return new { type = 0, value = 0 };
            a.FishDraws = a.FishDraws ?? new Random((int)a.Id);
            int type = DrawFish(types, c.Fields["chance"] == "1", a.FishDraws);
            a.FishBowl[type] = a.FishBowl.TryGetValue(type, out int held) ? held + 1 : 1;
            return new { type, value = a.FishBowl[type] };
        }

        const int GuildNameMin = 2, GuildNameMax = 8;

        static GuildRecord Guild(Call c) => c.State.Guilds.Find(g => g.Id == (int)Math.Min(c.Number(c.Path["guild"]), int.MaxValue)) ?? throw new Refusal(404, GameErrors.NoSuchGuild);

        static string PlayerName(GameState state, ulong id)
        {
            AccountRecord a = state.Account(id);
            return (a?.Avatars.Find(v => v.Id == a.SelectedAvatarId) ?? a?.Avatars.FirstOrDefault())?.Name ?? "";
        }

        // GuildSimpleInfo.
        static object GuildSimple(GameState state, GuildRecord g) =>
            new { guildId = g.Id, guildName = g.Name, guildEmblem = g.Emblem, masterName = PlayerName(state, g.Master), applyType = g.ApplyType };

        // MyGuildInfoResult: guildId 0 without a guild. The guild hall's objects come with GuildObjects.
        static object MyGuild(Call c)
        {
            GuildRecord g = c.State.GuildOf(c.Own().Id);
            if (g == null)
                return new { guildId = 0, memberList = new object[0], history = new object[0], attendance = new object[0] };
            var info = new
            {
                guildId = g.Id, guildName = g.Name, guildEmblem = g.Emblem, masterName = PlayerName(c.State, g.Master), applyType = g.ApplyType,
                guildLv = 1, introduction = g.Introduction, master = g.Master, subMaster = g.SubMaster, guildPoint = g.Point,
                maxMember = c.State.Rules.Property("count.guild.max.member"), notice = g.Notice, reg_dateUTC = g.Founded, guildObjectInfo = new { },
            };
            var members = g.Members.Select(id => GuildMember(c.State, id)).ToList();
            return new { guildId = g.Id, info, memberList = members, history = new object[0], attendance = new object[0] };
        }

        // GetObjectAllResult: each object of guildhall_table (the hall, its shop) at level 1.
        static object GuildObjects(Call c)
        {
            GuildRecord g = Guild(c);
            if (!g.Members.Contains(c.Own().Id))
                throw new Refusal(403, GameErrors.NotInGuild);
            return new { list = Table("tables/guildhall_table", "guildhall_template").Select(r => (int)r.Attribute("object_type")).Distinct().Select(type => new { objectId = type, lv = 1 }).ToList() };
        }

        static object SearchGuild(Call c)
        {
            c.Own();
            string name = c.Field("name");
            GuildRecord g = c.State.Guilds.Find(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase)) ?? throw new Refusal(404, GameErrors.NoSuchGuild);
            return GuildSimple(c.State, g);
        }

        // MakeGuildResult: the gold left and the new guild, led by the account.
        static object MakeGuild(Call c)
        {
            AccountRecord a = c.Own();
            string name = (c.Fields["name"] ?? "").Trim();
            if (c.State.GuildOf(a.Id) != null)
                throw new Refusal(400, GameErrors.AlreadyInGuild);
            if (name.Length < GuildNameMin || name.Length > GuildNameMax)
                throw new Refusal(400, GameErrors.GuildNameLength);
            if (c.State.Rules.IsProhibited(name, a.Language))
                throw new Refusal(400, GameErrors.NameProhibited);
            if (c.State.Guilds.Any(g => string.Equals(g.Name, name, StringComparison.OrdinalIgnoreCase)))
                throw new Refusal(400, GameErrors.GuildNameTaken);
            GameState.Spend(ref a.Gold, c.State.Rules.Property("cost.guild.make.gold"), GameErrors.NotEnoughGold);
            var guild = new GuildRecord { Id = c.State.Guilds.Max(g => g.Id) + 1, Name = name, Emblem = c.Fields["emblem"] ?? "", Master = a.Id };
            guild.Members.Add(a.Id);
            c.State.Guilds.Add(guild);
            AccountRecord mira = c.State.Accounts.Find(x => x.UserId == "player:" + GameState.OtherPlayers[0].name);
            if (mira != null && c.State.GuildOf(mira.Id) == null)
                guild.Applicants.Add(mira.Id);
            foreach (GuildRecord other in c.State.Guilds)
                other.Applicants.Remove(a.Id);
            return new { gold = a.Gold, guildId = guild.Id };
        }

        // ApplyResult: a guild of apply type 1 takes the account; another keeps it among its applicants.
        static object ApplyGuild(Call c)
        {
            AccountRecord a = c.Own();
            GuildRecord g = Guild(c);
            if (c.State.GuildOf(a.Id) != null)
                throw new Refusal(400, GameErrors.AlreadyInGuild);
            if (g.Members.Count >= c.State.Rules.Property("count.guild.max.member"))
                throw new Refusal(400, GameErrors.GuildFull);
            if (g.ApplyType == 1)
            {
                g.Members.Add(a.Id);
                foreach (GuildRecord other in c.State.Guilds)
                    other.Applicants.Remove(a.Id);
            }
            else if (!g.Applicants.Contains(a.Id))
                g.Applicants.Add(a.Id);
            return new { guildId = g.Id, applyType = g.ApplyType };
        }

        // The account leaves (its master must hand the guild over or dismiss it first), or a master sends a member away.
        static object LeaveGuild(Call c)
        {
            AccountRecord a = c.Own();
            ulong id = c.Number(c.Path["member"]);
            GuildRecord g = id == a.Id ? Guild(c) : Managed(c);
            if (!g.Members.Contains(id))
                throw new Refusal(400, GameErrors.NotInGuild);
            if (g.Master == id)
                throw new Refusal(400, GameErrors.MasterCannotLeave);
            g.Members.Remove(id);
            if (g.SubMaster == id)
                g.SubMaster = 0;
            return new { result = g.Members.Count };
        }

        // The chat server's view of a game session: its account and selected avatar; none for an unknown session.
        internal static ChatUser ChatUser(string session)
        {
            lock (gate)
            {
                AccountRecord a = state?.SessionAccount(session);
                AvatarRecord v = a?.Avatars.Find(x => x.Id == a.SelectedAvatarId);
                return v == null ? null : new ChatUser { AccountId = a.Id, AvatarId = v.Id, PlayerCode = v.PlayerCode, Name = v.Name, Nickname = a.Nickname };
            }
        }

        static AccountRecord Other(Call c) => c.State.Account(c.Number(c.Path["friend"])) ?? throw new Refusal(404, GameErrors.NoSuchPlayer);

        // FriendAccountInfo: the account as its selected avatar shows it.
        static object FriendInfo(AccountRecord viewer, AccountRecord a)
        {
            AvatarRecord v = a.Avatars.Find(x => x.Id == a.SelectedAvatarId) ?? a.Avatars.FirstOrDefault();
            return new
            {
                nickname = v?.Name ?? a.Nickname, accountId = a.Id, avatarId = v?.Id ?? 0, level = v?.Level ?? 0, playerCode = v?.PlayerCode ?? 0,
                updateTimeUTC = DateTime.UtcNow, sendTimeUTC = viewer.Friends.TryGetValue(a.Id, out DateTime sent) ? sent : DateTime.MinValue,
                user_id = a.UserId, visible = a.Visible,
            };
        }

        static object FriendList(Call c, IEnumerable<ulong> ids) =>
            new { list = ids.Select(c.State.Account).Where(a => a != null).Select(a => FriendInfo(c.Session, a)).ToList() };

        // Players with an avatar that are neither this account, its friends, nor asked either way.
        static object RecommendFriends(Call c)
        {
            AccountRecord me = c.Own();
            return new
            {
                list = c.State.Accounts.Where(a => a != me && a.Avatars.Count > 0 && !me.Friends.ContainsKey(a.Id) && !me.FriendRequestsIn.Contains(a.Id) && !a.FriendRequestsIn.Contains(me.Id))
                    .Take(10).Select(a => FriendInfo(me, a)).ToList(),
            };
        }

        static object SearchFriend(Call c)
        {
            AccountRecord me = c.Own();
            string name = c.Field("name");
            AccountRecord found = c.State.Accounts.Find(a => a != me && a.Avatars.Any(v => string.Equals(v.Name, name, StringComparison.OrdinalIgnoreCase)))
                ?? throw new Refusal(404, GameErrors.NoSuchPlayer);
            return FriendInfo(me, found);
        }

        static object RequestFriend(Call c)
        {
            AccountRecord me = c.Own(), other = Other(c);
            GameRules rules = c.State.Rules;
            if (other == me || me.Friends.ContainsKey(other.Id))
                throw new Refusal(400, GameErrors.AlreadyFriend);
            if (c.State.Accounts.Count(a => a.FriendRequestsIn.Contains(me.Id)) >= rules.Property("count.max.propose.friend.count"))
                throw new Refusal(400, GameErrors.FriendRequestsFull);
            if (other.FriendRequestsIn.Count >= rules.Property("count.max.proposed.friend.count"))
                throw new Refusal(400, GameErrors.FriendRequestsFull);
            if (!other.FriendRequestsIn.Add(me.Id))
                throw new Refusal(400, GameErrors.AlreadyRequested);
            return new { result = other.FriendRequestsIn.Count };
        }

        static object AcceptFriend(Call c)
        {
            AccountRecord me = c.Own(), other = Other(c);
            if (!me.FriendRequestsIn.Contains(other.Id))
                throw new Refusal(400, GameErrors.NoFriendRequest);
            uint max = c.State.Rules.Property("count.max.friend.count");
            if (me.Friends.Count >= max || other.Friends.Count >= max)
                throw new Refusal(400, GameErrors.FriendsFull);
            me.FriendRequestsIn.Remove(other.Id);
            other.FriendRequestsIn.Remove(me.Id);
            me.Friends[other.Id] = DateTime.MinValue;
            other.Friends[me.Id] = DateTime.MinValue;
            return new { result = me.Friends.Count };
        }

        static object DeleteFriend(Call c)
        {
            AccountRecord me = c.Own(), other = Other(c);
            if (!me.Friends.Remove(other.Id))
                throw new Refusal(400, GameErrors.NotFriend);
            other.Friends.Remove(me.Id);
            return new { result = me.Friends.Count };
        }

        // Cash points go to a friend once a day (DialogFriendsItem counts 24 hours from the last send).
        static bool Give(GameState state, AccountRecord me, ulong friend, uint point, DateTime now)
        {
            if (now - me.Friends[friend] < TimeSpan.FromDays(1))
                return false;
            me.Friends[friend] = now;
            state.Account(friend).FriendPoints += point;
            return true;
        }

        static object SendCashPoint(Call c)
        {
            AccountRecord me = c.Own(), other = Other(c);
            if (!me.Friends.ContainsKey(other.Id))
                throw new Refusal(400, GameErrors.NotFriend);
            uint point = c.State.Rules.Property("count.friend.cash.point");
            DateTime now = DateTime.UtcNow;
            if (!Give(c.State, me, other.Id, point, now))
                throw new Refusal(400, GameErrors.PointsAlreadySent);
            return new { accountId = other.Id, point, sendTimeUTC = now };
        }

        // point: the cash points given in all.
        static object SendCashPointToAll(Call c)
        {
            AccountRecord me = c.Own();
            uint point = c.State.Rules.Property("count.friend.cash.point");
            DateTime now = DateTime.UtcNow;
            var sent = me.Friends.Keys.ToList().Where(id => Give(c.State, me, id, point, now)).ToList();
            if (sent.Count == 0)
                throw new Refusal(400, GameErrors.PointsAlreadySent);
            return new { sendedFriend = sent, point = point * sent.Count, sendTimeUTC = now };
        }
    }
}
