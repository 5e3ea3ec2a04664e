// Stand-in for the game server's multiplayer raid: the avatar's raid score and rank, and the raiders the server keeps waiting for a
// party, given to the match server (MatchServerStandIn) when a raid lobby is made.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace StandIns
{
    public static partial class GameServerStandIn
    {
        static readonly (string method, string path, Func<Call, object> answer)[] raidAndTotalWarLobbiesRoutes =
        {
            // RaidScoreInfo: the account's raid score this week, its place among the accounts that raided.
            ("GET", "/game/accounts/{account}/raid", c => RaidInfo(c.State, c.Own())),
            // TotalwarInfoResult: the account's three total war teams (result 0 while none is saved).
            ("GET", "/game/accounts/{account}/totalwar/team", c => TotalWarTeams(c.Own())),
            // TotalwarInfoList: the ten challenger places, the server's players first, bots (null) after them.
            ("GET", "/game/accounts/{account}/totalwar/targets", c => new { totalwarList = TotalWarTargets(c.State, c.Own()) }),
            // TotalwarInfo of a challenger: its three teams.
            ("GET", "/game/accounts/{account}/totalwar/enemies/{target}", TotalWarEnemy),
        };

        // A rival's teams: three teams of five supporters of the rival's level, fifteen of different groups (the new account's).
        static object TotalWarEnemy(Call c)
        {
            c.Own();
            ulong target = c.Number(c.Path["target"]);
            PvPRival rival = c.State.PvPRivals.Find(r => r.AccountId == target) ?? throw new Refusal(404, GameErrors.BadRequest);
            var teams = Enumerable.Range(0, 3).Select(t => new
            {
                teamInfo = Enumerable.Range(0, 5).Select(i => new { supporterId = (int)(GameState.StartSupporters[t * 5 + i] >> 8 & 0xffff), grade = 1, lv = (int)rival.Level, skillLevel = (short)1 }),
            });
            return new { accountId = rival.AccountId, supporters = teams, equip = new object[0] };
        }

        static object TotalWarTeams(AccountRecord account) => new
        {
            result = account.TotalWarTeams == null ? 0 : 1,
            info = new { accountId = account.Id, supporters = account.TotalWarTeams ?? new List<JObject>(), equip = new object[0] },
        };

        static List<object> TotalWarTargets(GameState state, AccountRecord account)
        {
            var players = state.PvPRivals.Select(r => (object)new { accountId = (int)r.AccountId, nickname = r.Name }).ToList();
            return players.Concat(Enumerable.Repeat<object>(null, GameState.TotalWarTargetCount - players.Count)).ToList();
        }

        static object RaidInfo(GameState state, AccountRecord account)
        {
            state.SettleRaidWeek();
            var scores = state.Accounts.Where(a => a.RaidScore > 0).OrderByDescending(a => a.RaidScore).ToList();
            int rank = scores.IndexOf(account) + 1;
            return new { score = account.RaidScore, rank = (long)rank, rankRatio = rank == 0 ? 0f : 100f * rank / scores.Count, isReward = account.RaidReward != null,
                total = (long)scores.Count, totalPage = (long)Math.Max(1, (scores.Count + 9) / 10) };
        }

        // For the match server: the raiders waiting for a party (at most count, none of those left out), each taken from the
        // waiting list, as MultiPlayUserInfo; none for an unknown session.
        public static List<JObject> RaidRaiders(string session, int count, ICollection<ulong> leftOut)
        {
            lock (gate)
            {
                if (state?.SessionAccount(session) == null)
                    return new List<JObject>();
                var raiders = state.Raiders.Where(r => !r.Busy && !leftOut.Contains(r.AvatarId)).Take(count).ToList();
                raiders.ForEach(r => r.Busy = true);
                return raiders.Select(r => r.UserInfo()).ToList();
            }
        }

        // A raider kicked or its lobby closed: it waits for a party again.
        public static void RaidRaiderFree(ulong avatarId)
        {
            lock (gate)
            {
                var raider = state?.Raiders.Find(r => r.AvatarId == avatarId);
                if (raider != null)
                    raider.Busy = false;
            }
        }
    }

    sealed partial class AccountRecord
    {
        public int RaidScore; // the week's raid score
        public List<JObject> TotalWarTeams; // TotalwarTeamInfo of the three teams, once saved
    }

    sealed partial class GameState
    {
        // A raid party's size.
        public const int RaidPartySize = 4;
        // The total war lobby's challenger places.
        public const int TotalWarTargetCount = 10;
        // The raiders waiting for a party: a swordsman, an archer and a magician (player_table), with the player a full party.
        public readonly List<PvPRival> Raiders = new List<PvPRival>
        {
            new PvPRival { AccountId = 900011, AvatarId = 900011, Name = "Corwin", PlayerCode = 16842752, Level = 4 },
            new PvPRival { AccountId = 900012, AvatarId = 900012, Name = "Elspeth", PlayerCode = 17104896, Level = 3 },
            new PvPRival { AccountId = 900013, AvatarId = 900013, Name = "Tamsin", PlayerCode = 16973824, Level = 5 },
        };
    }
}
