// Stand-in for the game server's PvP tickets and the raid ranking's weekly reward: the PvP record's short form (rank, score,
// tickets refilled up to now), a PvP ticket bought for the PvP fee, and the last week's raid rank paid in raid coins
// (raid_rank_reward_table) once a new week starts; the server's clock, which a test may move forward.
using System;
using System.Linq;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;

namespace StandIns
{
    public static partial class GameServerStandIn
    {
        static readonly (string method, string path, Func<Call, object> answer)[] pvpTicketsAndRaidRewardRoutes =
        {
            // PvPMyInfo_mini: the rank, score and tickets of the record (PvPMyInfo).
            ("GET", "/game/accounts/{account}/avatars/{avatar}/pvp/mini", c =>
            {
                JObject info = JObject.FromObject(PvPInfo(c.State, c.Avatar()));
                return new { rank = info["rank"], score = info["score"], ticket = info["ticket"], ticketUpdateTime = info["ticketUpdateTime"] };
            }),
            ("POST", "/game/accounts/{account}/avatars/{avatar}/pvp/ticket", BuyPvPTicket),
            ("PUT", "/game/accounts/{account}/raid/rank_reward", RaidRankReward),
        };

        // PvPTicketBuyResult: one ticket bought for the PvP fee (payment_type 1: cost.pvp.cash, else cost.pvp.subcash).
        static object BuyPvPTicket(Call c)
        {
            AccountRecord account = c.Own();
            AvatarRecord avatar = c.Avatar();
            bool cash = c.Number(c.Field("payment_type")) == 1;
            uint cost = c.State.Rules.Property(cash ? "cost.pvp.cash" : "cost.pvp.subcash");
            if (cash)
                GameState.Spend(ref account.Cash, cost, GameErrors.NotEnoughCash);
            else
                GameState.Spend(ref account.SubCash, cost, GameErrors.NotEnoughSubCash);
            c.State.RefillPvPTickets(avatar);
            avatar.PvpTickets++;
            return new { cost };
        }

        // RaidRankReward: the last week's rank, its ratio and the raid coins it paid, given once.
        static object RaidRankReward(Call c)
        {
            AccountRecord account = c.Own();
            c.State.SettleRaidWeek();
            var reward = account.RaidReward ?? throw new Refusal(400, GameErrors.NoRaidRankReward);
            account.RaidReward = null;
            account.RaidCoins += reward.coin;
            return new { reward.rank, rankRatio = reward.ratio, reward.coin };
        }

        // A test's own calls: the server's clock that many minutes ahead (its time and the PvP tickets' refill), as if the
        // device waited; the raid week ended now, so the next raid request pays its ranking.
        public static void ClockForwardForTest(int minutes)
        {
            lock (gate)
                state.Clock += TimeSpan.FromMinutes(minutes);
        }

        public static void RaidWeekEndForTest()
        {
            lock (gate)
                state.RaidWeek = state.RaidWeek.AddDays(-7);
        }
    }

    sealed partial class AccountRecord
    {
        public (long rank, float ratio, uint coin)? RaidReward; // the last week's raid rank and its coins, until received
    }

    sealed partial class GameState
    {
        public TimeSpan Clock; // the server's clock ahead of this machine's
        public DateTime Now => DateTime.UtcNow + Clock;
        // The raid week: from Monday 00:00 of the server's local time (the weekly settlement of TimeManager.isValidPvPTime).
        public DateTime RaidWeek = WeekStart(DateTime.UtcNow);

        static DateTime WeekStart(DateTime utc)
        {
            DateTime day = utc.ToLocalTime().Date;
            return day.AddDays(-(((int)day.DayOfWeek + 6) % 7));
        }

        // Once a new week starts, each account of the week's raid ranking gets its rank, ratio and the coins of the first
        // raid_rank_reward_table row it falls in (a bound of rank type 1 a percentage); every score starts again.
        public void SettleRaidWeek()
        {
            DateTime week = WeekStart(Now);
            if (week <= RaidWeek)
                return;
            RaidWeek = week;
            var ranked = Accounts.Where(a => a.RaidBattles > 0).OrderByDescending(a => a.RaidScore).ToList();
            var rows = GameServerStandIn.Table("tables/raid_rank_reward_table", "raid_rank_reward_template").ToList();
            for (int i = 0; i < ranked.Count; i++)
            {
                float ratio = 100f * (i + 1) / ranked.Count;
                float At(XElement x, string bound) => (uint)x.Attribute(bound + "_rank_type") == 1 ? ratio : i + 1;
                XElement row = rows.FirstOrDefault(r => (uint)r.Attribute("start_rank") <= At(r, "start") && At(r, "end") <= (uint)r.Attribute("end_rank"));
                if (row != null)
                    ranked[i].RaidReward = (i + 1, ratio, (uint)row.Attribute("coin_count"));
            }
            foreach (AccountRecord a in Accounts)
                (a.RaidScore, a.RaidBattles) = (0, 0);
        }
    }
}
