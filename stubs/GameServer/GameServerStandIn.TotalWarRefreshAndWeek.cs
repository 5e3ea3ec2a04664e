// Stand-in for the game server's total war challengers refreshed (for gold, a day's few), a guild total war entry bought once
// the day's are spent, and the guild total war competition's week: at its end (Monday 00:00, the server's time) each guild
// that dealt damage gets its place, the week's damage starts again, and its members may take the place's reward once
// (guild_totalwar_compete_reward_table).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace StandIns
{
    public static partial class GameServerStandIn
    {
        static readonly (string method, string path, Func<Call, object> answer)[] totalWarRefreshAndWeekRoutes =
        {
            // RefreshTotalwarListResult: the challengers again; the refresh costs cost.totalwar.matching.refresh gold times the
            // day's refreshes with it, up to count.max.totalwar.refresh a day.
            ("PUT", "/game/accounts/{account}/totalwar/targets/refresh", c =>
            {
                AccountRecord a = c.Own();
                int done = a.TotalWarRefreshes.day == c.State.Now.ToLocalTime().Date ? a.TotalWarRefreshes.count : 0;
                int max = (int)c.State.Rules.Property("count.max.totalwar.refresh");
                if (done >= max)
                    throw new Refusal(400, GameErrors.NoTotalWarRefresh);
                uint cost = c.State.Rules.Property("cost.totalwar.matching.refresh") * (uint)(done + 1);
                GameState.Spend(ref a.Gold, cost, GameErrors.NotEnoughGold);
                a.TotalWarRefreshes = (c.State.Now.ToLocalTime().Date, done + 1);
                return new { list = TotalWarTargets(c.State, a), remainCount = max - done - 1, cost };
            }),
            // PublicResult: a guild total war entry for cost.guild.totalwar.retry.subcash (payment 3) or .cash (2), only once
            // the day's entries are spent.
            ("POST", "/game/accounts/{account}/guild_total_war/ticket", c =>
            {
                AccountRecord a = GuildTotalWarMember(c);
                int payment = (int)c.Number(c.Field("payment_type"));
                if (payment != 2 && payment != 3)
                    throw new Refusal(400, GameErrors.BadRequest);
                if (a.GuildTotalWarTickets > 0)
                    throw new Refusal(400, GameErrors.GuildTotalWarTicketsLeft);
                Pay(a, payment, c.State.Rules.Property(payment == 3 ? "cost.guild.totalwar.retry.subcash" : "cost.guild.totalwar.retry.cash"));
                a.GuildTotalWarTickets++;
                return new { result = a.GuildTotalWarTickets };
            }),
            // GuildTotalWarCompetReward: the reward of the guild's place last week, once.
            ("PUT", "/game/accounts/{account}/guild_total_war/compet/reward", c =>
            {
                AccountRecord a = GuildTotalWarMember(c);
                int rank = a.GuildTotalWarPrevRank;
                if (rank == 0)
                    throw new Refusal(400, GameErrors.NoGuildTotalWarLastWeek);
                if (a.GuildTotalWarCompetPaid)
                    throw new Refusal(400, GameErrors.RewardTaken);
                XElement row = Table("tables/guild_totalwar_compete_reward_table", "guild_totalwar_compete_reward_template")
                    .First(r => (uint)r.Attribute("rank_min") <= rank && rank <= (uint)r.Attribute("rank_max"));
                a.GuildTotalWarCompetPaid = true;
                return new { recvDate = DateTime.Now, rank, rewards = GiveRewards(c.State, a, row) };
            }),
        };

        // A test's own call: the guild total war week ended now, so the next guild total war request settles it.
        public static void GuildTotalWarWeekEndForTest()
        {
            lock (gate)
                state.GuildTotalWarWeek = state.GuildTotalWarWeek.AddDays(-7);
        }
    }

    sealed partial class AccountRecord
    {
        public (DateTime day, int count) TotalWarRefreshes; // the challenger refreshes of the day
        public int GuildTotalWarPrevRank;                   // the guild's place last week (0: it dealt no damage)
        public bool GuildTotalWarCompetPaid;                // last week's competition reward taken
    }

    sealed partial class GameState
    {
        public DateTime GuildTotalWarWeek = WeekStart(DateTime.UtcNow);
        // Last week's guilds that dealt damage, by their damage (GuildTotalWarCompetInfo).
        public List<(GuildRecord guild, long damage)> GuildTotalWarLastWeek = new List<(GuildRecord, long)>();

        public long GuildTotalWarDamageOf(GuildRecord g) => g.Members.Sum(id => Accounts.Find(x => x.Id == id)?.GuildTotalWarDamage ?? 0L);

        // Once a new week starts: last week's places kept and given to the members, the damage and cooperation boxes start again.
        public void SettleGuildTotalWarWeek()
        {
            DateTime week = WeekStart(Now);
            if (week <= GuildTotalWarWeek)
                return;
            GuildTotalWarWeek = week;
            GuildTotalWarLastWeek = Guilds.Select(g => (g, GuildTotalWarDamageOf(g))).Where(g => g.Item2 > 0).OrderByDescending(g => g.Item2).ToList();
            foreach (AccountRecord a in Accounts)
            {
                a.GuildTotalWarPrevRank = 1 + GuildTotalWarLastWeek.FindIndex(g => g.guild.Members.Contains(a.Id));
                (a.GuildTotalWarCompetPaid, a.GuildTotalWarDamage, a.GuildTotalWarRewards) = (false, 0, 0);
            }
        }
    }
}
