// Stand-in for the game server's total war and guild total war battles: the three total war teams saved, a war started (a
// free charge of the day, else a ticket) and ended (the challenger place's coins and experience, the next challengers); the
// guild total war of the day started (an entry) and cleared (its damage for the guild, the day's rewards).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;

namespace StandIns
{
    public static partial class GameServerStandIn
    {
        static readonly (string method, string path, Func<Call, object> answer)[] totalWarRoutes =
        {
            // The three teams (TotalwarTeamInfo in team1..team3): five of the account's supporters each, no group twice.
            ("PUT", "/game/accounts/{account}/totalwar/team", SaveTotalWarTeams),
            // A war against a challenger (0: a bot place) with the saved teams full.
            ("POST", "/game/accounts/{account}/totalwar/{target}/start", StartTotalWar),
            // EndTotalwarResult: the place's coins and experience (win or defeat, totalwar_target_table).
            ("POST", "/game/accounts/{account}/totalwar/{target}/end", EndTotalWar),
            // GuildTotalWarStartResult: the day's war (guild_totalwar_table) for one of the day's entries.
            ("POST", "/game/accounts/{account}/avatars/{avatar}/guild_total_war/{code}/start", StartGuildTotalWar),
            // GuildTotalWarClearResult: the damage dealt counts for the guild; the day's rewards go to the account.
            ("POST", "/game/accounts/{account}/avatars/{avatar}/guild_total_war/{code}/clear", ClearGuildTotalWar),
            // GuildTotalWarCoopReward: the next cooperation box (index from 1), once the guild's damage reaches it.
            ("PUT", "/game/accounts/{account}/guild_total_war/coop/reward", c => CoopRewards(c, (int)c.Number(c.Field("index")), (int)c.Number(c.Field("index")))),
            // GuildTotalWarCoopReward of the boxes start_index..end_index, taken in order.
            ("PUT", "/game/accounts/{account}/guild_total_war/coop/reward_all", c => CoopRewards(c, (int)c.Number(c.Field("start_index")), (int)c.Number(c.Field("end_index")))),
            // GuildTotalWarCompetList: this week's guilds that dealt damage, by their damage (prev_week 1: last week's).
            ("GET", "/game/accounts/{account}/guild_total_war/compet/ranks", CompetRanks),
        };

        static readonly Lazy<XElement[]> totalWarPlaces = new Lazy<XElement[]>(() => Table("tables/totalwar_target_table", "totalwar_target_template").ToArray());
        static readonly Lazy<XElement[]> coopRewards = new Lazy<XElement[]>(() => Table("tables/guild_totalwar_coop_reward_table", "guild_totalwar_coop_reward_template").ToArray());
        static readonly Lazy<XElement[]> guildTotalWars = new Lazy<XElement[]>(() => Table("tables/guild_totalwar_table", "guild_totalwar_template").ToArray());

        static object SaveTotalWarTeams(Call c)
        {
            AccountRecord a = c.Own();
            var teams = new[] { "team1", "team2", "team3" }.Select(k => JObject.Parse(c.Field(k))).ToList();
            var members = teams.SelectMany(t => (JArray)t["teamInfo"] ?? new JArray()).ToList();
            if (teams.Any(t => ((JArray)t["teamInfo"])?.Count != 5))
                throw new Refusal(400, GameErrors.TotalWarTeamNotFull);
            if (members.Any(m => !a.Supporters.Any(s => (uint)s["npcCode"] == ((4u << 24) | ((uint)m["supporterId"] << 8) | (uint)m["grade"]))))
                throw new Refusal(400, GameErrors.SupporterNotOwned);
            if (members.Select(m => (int)m["supporterId"]).Distinct().Count() != members.Count)
                throw new Refusal(400, GameErrors.SupporterTwiceInParty);
            a.TotalWarTeams = teams;
            return new { result = 1 };
        }

        static object StartTotalWar(Call c)
        {
            AccountRecord a = c.Own();
            ulong target = c.Number(c.Path["target"]);
            if (target != 0 && !c.State.PvPRivals.Any(r => r.AccountId == target))
                throw new Refusal(404, GameErrors.BadRequest);
            if (a.TotalWarTeams == null)
                throw new Refusal(400, GameErrors.TotalWarTeamNotFull);
            if (a.TotalWarChargeDay != DateTime.Today)
                (a.TotalWarChargeDay, a.TotalWarCharges) = (DateTime.Today, GameState.TotalWarDailyCharges);
            if (a.TotalWarCharges > 0)
                a.TotalWarCharges--;
            else if (a.TotalWarTickets > 0)
                a.TotalWarTickets--;
            else
                throw new Refusal(400, GameErrors.NoTotalWarTicket);
            a.TotalWarTarget = target;
            return new { result = 1 };
        }

        // A player's place is its place in the challenger list; a bot's (0) the one the client fought, among the bot places.
        static object EndTotalWar(Call c)
        {
            AccountRecord a = c.Own();
            ulong target = c.Number(c.Path["target"]);
            if (a.TotalWarTarget != target)
                throw new Refusal(400, GameErrors.TotalWarNotStarted);
            int players = c.State.PvPRivals.Count;
            int place = target != 0 ? c.State.PvPRivals.FindIndex(r => r.AccountId == target) : (int)c.Number(c.Field("difficulty"));
            if (target == 0 && (place < players || place >= GameState.TotalWarTargetCount))
                throw new Refusal(400, GameErrors.BadRequest);
            XElement row = totalWarPlaces.Value.First(r => (int)r.Attribute("target_difficulty") == place);
            bool win = c.Field("win") == "1";
            int exp = (int)row.Attribute(win ? "win_exp" : "defeat_exp");
            a.AdventureCoin += (uint)(int)row.Attribute(win ? "win_reward_amount" : "defeat_reward_amount");
            a.TotalWarTarget = null;
            var supporters = new List<object>();
            foreach (JToken member in a.TotalWarTeams.SelectMany(t => t["teamInfo"]))
            {
                JObject s = a.Supporters.First(x => (uint)x["npcCode"] >> 8 == ((4u << 16) | (uint)member["supporterId"]));
                ulong total = (ulong)s["experience"] + (ulong)exp;
                s["experience"] = total;
                s["level"] = levels.Value.Where(l => l.minExp <= total).Select(l => l.level).DefaultIfEmpty((int)s["level"]).Max();
                supporters.Add(new { supporterId = (int)member["supporterId"], exp = (long)total });
            }
            var next = TotalWarTargets(c.State, a);
            return new { coin = a.AdventureCoin, exp, next_list = next, totalwarList = next, supporters };
        }

        // A row's reward1 and reward2 (code, amount) given to the account, gold to its purse; as ItemInfo.
        static List<object> GiveRewards(GameState state, AccountRecord a, XElement row)
        {
            var rewards = new List<object>();
            foreach (int i in new[] { 1, 2 })
            {
                uint code = (uint)row.Attribute("reward" + i + "_type");
                int amount = (int)row.Attribute("reward" + i + "_amount");
                if (code == 0 || amount == 0)
                    continue;
                if (code == GameState.GoldCode)
                    a.Gold += (uint)amount;
                else
                    state.GiveItem(a, code, amount);
                rewards.Add(new { uid = 0, itemCode = code, itemCount = amount });
            }
            return rewards;
        }

        static object CoopRewards(Call c, int first, int last)
        {
            AccountRecord a = GuildTotalWarMember(c);
            long damage = c.State.GuildOf(a.Id).Members.Sum(id => c.State.Accounts.Find(x => x.Id == id)?.GuildTotalWarDamage ?? 0L);
            if (first != a.GuildTotalWarRewards + 1 || last < first || last > coopRewards.Value.Length)
                throw new Refusal(400, GameErrors.RewardTaken);
            if ((long)coopRewards.Value[last - 1].Attribute("total_damage") > damage)
                throw new Refusal(400, GameErrors.CoopRewardNotReached);
            var rewards = new List<object>();
            for (int i = first; i <= last; i++)
                rewards.AddRange(GiveRewards(c.State, a, coopRewards.Value[i - 1]));
            a.GuildTotalWarRewards = last;
            return new { recvDate = DateTime.Now, rewardCount = a.GuildTotalWarRewards, rewards };
        }

        static object CompetRanks(Call c)
        {
            GuildTotalWarMember(c);
            var guilds = c.Field("prev_week") == "1" ? c.State.GuildTotalWarLastWeek : c.State.Guilds.Select(g => (guild: g, damage: c.State.GuildTotalWarDamageOf(g)))
                .Where(g => g.damage > 0).OrderByDescending(g => g.damage).ToList();
            return new { list = guilds.Select((g, i) => new { totalDamage = g.damage, rank = i + 1, guildId = (long)g.guild.Id, guildName = g.guild.Name, guildEmblem = g.guild.Emblem }) };
        }

        static XElement GuildTotalWarOfToday(Call c)
        {
            uint code = (uint)c.Number(c.Path["code"]);
            if (code != (82u << 24) + (uint)c.State.Now.ToLocalTime().DayOfWeek)
                throw new Refusal(400, GameErrors.GuildTotalWarClosed);
            return guildTotalWars.Value.FirstOrDefault(r => (uint)r.Attribute("guild_totalwar_code") == code) ?? throw new Refusal(400, GameErrors.GuildTotalWarClosed);
        }

        static object StartGuildTotalWar(Call c)
        {
            AccountRecord a = GuildTotalWarMember(c);
            AvatarRecord avatar = c.Avatar();
            XElement war = GuildTotalWarOfToday(c);
            if (a.GuildTotalWarTickets <= 0)
                throw new Refusal(400, GameErrors.NoGuildTotalWarTicket);
            a.GuildTotalWarTickets--;
            avatar.PlayingScene = (uint)war.Attribute("scene_code");
            return new { sceneCode = avatar.PlayingScene, leftTicket = a.GuildTotalWarTickets, pet = new object[0] };
        }

        static object ClearGuildTotalWar(Call c)
        {
            AccountRecord a = GuildTotalWarMember(c);
            AvatarRecord avatar = c.Avatar();
            XElement war = GuildTotalWarOfToday(c);
            if (avatar.PlayingScene != (uint)war.Attribute("scene_code"))
                throw new Refusal(400, GameErrors.StageNotStarted);
            avatar.PlayingScene = 0;
            long damage = (long)c.Number(c.Field("damage"));
            bool newRecord = damage > a.GuildTotalWarBest;
            a.GuildTotalWarBest = Math.Max(a.GuildTotalWarBest, damage);
            a.GuildTotalWarDamage += damage;
            var rewards = GiveRewards(c.State, a, war);
            return new { guildTotalWarCode = (uint)war.Attribute("guild_totalwar_code"), newRecord = newRecord ? 1 : 0, rewards };
        }
    }

    sealed partial class AccountRecord
    {
        public int TotalWarCharges, TotalWarTickets; // the day's free wars left, the tickets held
        public DateTime TotalWarChargeDay;           // the day the free wars were counted for
        public ulong? TotalWarTarget;                // the challenger of the war under way (0 a bot)
        public long GuildTotalWarBest;               // the most damage dealt in one guild total war
    }

    sealed partial class GameState
    {
        public const int TotalWarDailyCharges = 10; // TotalWarChallengerPopup's fixed "/10"
    }
}
