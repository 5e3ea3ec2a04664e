// Stand-in for the game server's PvP: each avatar's PvP record, the ranking with the server's rivals, the ranking reward, and
// the match results the match server (MatchServerStandIn) reports.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace StandIns
{
    public static partial class GameServerStandIn
    {
        static readonly (string method, string path, Func<Call, object> answer)[] multiRoutes =
        {
            ("GET", "/game/accounts/{account}/avatars/{avatar}/pvp", c => PvPInfo(c.State, c.Avatar())),
            ("GET", "/game/accounts/{account}/avatars/{avatar}/pvp/rank", c => new { list = c.State.PvPRanking(c.Avatar().PvpLeague) }),
            ("GET", "/game/accounts/{account}/avatars/{avatar}/pvp/top_rank", c => new { list = c.State.PvPRanking(0).Take(GameState.PvPTopCount) }),
            ("PUT", "/game/accounts/{account}/avatars/{avatar}/pvp/ranking_reward", PvPRankingReward),
            // The account's representative supporter (what other players see of it in a match), its first supporter at the start.
            ("GET", "/game/accounts/{account}/get_represent", Represent),
            ("PUT", "/game/accounts/{account}/set_represent", SetRepresent),
            // TutorialEndCategoryResult: a help page closed at a content's first visit (PvP's) is recorded as played.
            ("PUT", "/game/accounts/{account}/tutorials/{category}/clear", ClearTutorial),
        };

        // PvPMyInfo: the record, its place among the players of its league, tickets refilled up to now.
        static object PvPInfo(GameState state, AvatarRecord avatar)
        {
            state.RefillPvPTickets(avatar);
            var league = state.PvPRanking(avatar.PvpLeague);
            var mine = league.FirstOrDefault(r => (ulong)r["avatarId"] == avatar.Id);
            return new
            {
                rank = mine == null ? 0 : (ulong)mine["rank"], total = (ulong)league.Count, score = avatar.PvpScore, league = avatar.PvpLeague, room = 1u,
                ticket = avatar.PvpTickets, ticketUpdateTime = avatar.PvpTicketUpdateUTC, win = avatar.PvpWin, lose = avatar.PvpLose,
                winContinue = avatar.PvpWinStreak, hasReward = avatar.PvpRewardLeague > 0 ? (byte)1 : (byte)0, winRewardCount = avatar.PvpWin % 5,
            };
        }

        // PvPRankReward: the league of last week's ranking and its reward, given once.
        static object PvPRankingReward(Call c)
        {
            AccountRecord account = c.Own();
            AvatarRecord avatar = c.Avatar();
            if (avatar.PvpRewardLeague == 0)
                throw new Refusal(400, GameErrors.NoPvPReward);
            uint league = avatar.PvpRewardLeague, gold = GameState.PvPRewardGold * league;
            avatar.PvpRewardLeague = 0;
            account.Gold += gold;
            return new { league, leagueRank = 1u, itemList = new[] { new { itemId = 0ul, itemDataCode = GameState.GoldCode } } };
        }

        static object ClearTutorial(Call c)
        {
            int category = (int)c.Number(c.Path["category"]);
            c.Own().Tutorials |= 1L << category;
            return new { result = category };
        }

        // RepresentSupporterInfo of the target account: group index, grade and experience of the supporter.
        static object Represent(Call c)
        {
            c.Own();
            AccountRecord target = c.State.Accounts.Find(a => a.Id == c.Number(c.Field("target_id"))) ?? throw new Refusal(404, GameErrors.BadRequest);
            JObject supporter = target.Supporters.Find(s => (uint)s["npcCode"] == target.Represent) ?? target.Supporters.FirstOrDefault() ?? throw new Refusal(404, GameErrors.SupporterNotOwned);
            uint code = (uint)supporter["npcCode"];
            return new { supporterId = (int)((code >> 8) & 0xFFFF), grade = (byte)(code & 0xFF), experience = (ulong)supporter["experience"] };
        }

        // PublicResult: an owned supporter made the representative, with its battle power.
        static object SetRepresent(Call c)
        {
            AccountRecord account = c.Own();
            uint code = (uint)c.Number(c.Field("npc_code"));
            if (!account.Supporters.Any(s => (uint)s["npcCode"] == code))
                throw new Refusal(400, GameErrors.SupporterNotOwned);
            account.Represent = code;
            account.RepresentPower = (int)c.Number(c.Field("battle_power"));
            return new { result = 0 };
        }

        // For the match server: the session's avatar and the opponent the state gives it (a rival of its league nearest in score
        // that is not busy), a ticket taken; null when the session is unknown or no rival waits.
        public static (ulong account, ulong avatar, JObject opponent)? PvPMatch(string session, ulong avatarId)
        {
            lock (gate)
            {
                AccountRecord account = state?.SessionAccount(session);
                AvatarRecord avatar = account?.Avatars.Find(a => a.Id == avatarId);
                if (avatar == null)
                    return null;
                state.RefillPvPTickets(avatar);
                if (avatar.PvpTickets <= 0)
                    throw new Refusal(400, GameErrors.NoPvPTicket);
                var rival = state.PvPRivals.Where(r => r.League == avatar.PvpLeague && !r.Busy).OrderBy(r => Math.Abs((long)r.Score - avatar.PvpScore)).FirstOrDefault();
                if (rival == null)
                    return null;
                rival.Busy = true;
                if (avatar.PvpTickets-- == GameState.PvPTickets)
                    avatar.PvpTicketUpdateUTC = state.Now;
                return (account.Id, avatar.Id, rival.UserInfo());
            }
        }

        // The match's result (PlayResult: 1 win, 2 lose, 4 cancel counted as a loss) on both records; the rival is free again.
        public static void PvPFinished(string session, ulong avatarId, string rivalName, int result)
        {
            lock (gate)
            {
                AvatarRecord avatar = state?.SessionAccount(session)?.Avatars.Find(a => a.Id == avatarId);
                var rival = state?.PvPRivals.Find(r => r.Name == rivalName);
                if (avatar == null || rival == null)
                    return;
                rival.Busy = false;
                bool win = result == 1;
                int gain = win ? GameState.PvPWinScore : -GameState.PvPLoseScore;
                avatar.PvpScore = (uint)Math.Max(0, avatar.PvpScore + gain);
                rival.Score = (uint)Math.Max(0, rival.Score - gain);
                if (win) { avatar.PvpWin++; avatar.PvpWinStreak++; }
                else { avatar.PvpLose++; avatar.PvpWinStreak = 0; }
            }
        }

        // A test's own call: no rival of the league waits, so a match request waits in the match server's queue.
        public static void PvPRivalsBusyForTest()
        {
            lock (gate)
                state.PvPRivals.ForEach(r => r.Busy = true);
        }
    }

    sealed partial class AccountRecord
    {
        public long Tutorials; // the played tutorials, a bit a category
        public uint Represent; // npc code of the representative supporter, 0 for the first one
        public int RepresentPower;
    }

    sealed partial class AvatarRecord
    {
        public uint PvpScore, PvpLeague = 1, PvpRewardLeague;
        public int PvpTickets = GameState.PvPTickets, PvpWin, PvpLose, PvpWinStreak;
        public DateTime PvpTicketUpdateUTC = DateTime.UtcNow;
    }

    // A rival the server keeps in each league's ranking, matched when no other player waits.
    sealed class PvPRival
    {
        public ulong AccountId, AvatarId;
        public string Name;
        public uint PlayerCode, League = 1, Score;
        public ushort Level;
        public bool Busy;

        public JObject UserInfo() => JObject.FromObject(new
        {
            accountId = AccountId, nickname = Name, level = (short)Level,
            avatarInfo = new { avatarId = AvatarId, accountId = AccountId, name = Name, playerCode = PlayerCode, level = Level, experience = 0, equipments = new object[0], skills = new object[0] },
            isValidSupporter1 = false, isValidSupporter2 = false, pets = new object[0], petSkills = new object[0],
        });
    }

    sealed partial class GameState
    {
        // Five tickets, one back every 30 minutes (Account.getRestTimeTicketUpdate); a win's and a loss's score; the top ranking's length;
        // the ranking reward's gold a league (code.gold).
        public const int PvPTickets = 5, PvPWinScore = 20, PvPLoseScore = 10, PvPTopCount = 50;
        public const uint PvPRewardGold = 1000, GoldCode = 151650305;
        static readonly TimeSpan PvPTicketStep = TimeSpan.FromMinutes(30);
        // The server's rivals of the bronze league: a swordsman and an archer (player_table).
        public readonly List<PvPRival> PvPRivals = new List<PvPRival>
        {
            new PvPRival { AccountId = 900001, AvatarId = 900001, Name = "Brannoc", PlayerCode = 16842752, Level = 5, Score = 120 },
            new PvPRival { AccountId = 900002, AvatarId = 900002, Name = "Ysolde", PlayerCode = 17104896, Level = 3, Score = 60 },
        };

        // PvPRank rows of a league (0: every league), by score: the players who fought and the rivals.
        public List<JObject> PvPRanking(uint league)
        {
            var rows = Accounts.SelectMany(a => a.Avatars.Where(v => v.PvpWin + v.PvpLose > 0 && (league == 0 || v.PvpLeague == league))
                    .Select(v => (account: a.Id, avatar: v.Id, name: v.Name, code: v.PlayerCode, level: (int)v.Level, score: v.PvpScore, league: v.PvpLeague)))
                .Concat(PvPRivals.Where(r => league == 0 || r.League == league).Select(r => (account: r.AccountId, avatar: r.AvatarId, name: r.Name, code: r.PlayerCode, level: (int)r.Level, score: r.Score, league: r.League)))
                .OrderByDescending(r => r.score).ToList();
            return rows.Select((r, i) => JObject.FromObject(new { accountId = r.account, avatarId = r.avatar, name = r.name, score = r.score, playerCode = r.code,
                level = r.level, league = r.league, room = 1, rank = i + 1, total = rows.Count })).ToList();
        }

        public void RefillPvPTickets(AvatarRecord avatar)
        {
            DateTime now = Now;
            while (avatar.PvpTickets < PvPTickets && avatar.PvpTicketUpdateUTC + PvPTicketStep <= now)
            {
                avatar.PvpTickets++;
                avatar.PvpTicketUpdateUTC += PvPTicketStep;
            }
        }
    }
}
