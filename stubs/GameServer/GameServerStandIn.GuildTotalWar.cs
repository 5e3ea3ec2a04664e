// Stand-in for the game server's guild total war: the guild's war of the day, the account's tickets and rewards taken, and the
// damage each member of the guild dealt in it. Only a guild's member is answered.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace StandIns
{
    public static partial class GameServerStandIn
    {
        static readonly (string method, string path, Func<Call, object> answer)[] guildTotalWarRoutes =
        {
            // GuildTotalWarInfo: the war of the server's weekday (guild_totalwar_table: CodeType 82, one a weekday).
            ("GET", "/game/accounts/{account}/guild_total_war", c =>
            {
                AccountRecord a = GuildTotalWarMember(c);
                return new { guildTotalWarCode = (82 << 24) + (int)c.State.Now.ToLocalTime().DayOfWeek, rewardCount = a.GuildTotalWarRewards, ticket = a.GuildTotalWarTickets, hasPrevBattle = a.GuildTotalWarPrevRank > 0 ? 1 : 0 };
            }),
            // GuildTotalWarCoopDamageList: the damage of each member of the player's guild.
            ("GET", "/game/accounts/{account}/guild_total_war/coop/damages", c =>
            {
                GuildTotalWarMember(c);
                return new { totalDamageList = c.State.GuildOf(c.Session.Id).Members.Select(id => new { accountId = (long)id, totalDamage = c.State.Accounts.Find(a => a.Id == id)?.GuildTotalWarDamage ?? 0L }).ToList() };
            }),
            // GuildTotalWarCompetLobbyInfo: the guild's damage this week and its place among the guilds that dealt any (0: none yet),
            // its place last week.
            ("GET", "/game/accounts/{account}/guild_total_war/compet", c =>
            {
                AccountRecord a = GuildTotalWarMember(c);
                GuildRecord g = c.State.GuildOf(c.Session.Id);
                long Damage(GuildRecord x) => x.Members.Sum(id => c.State.Accounts.Find(a => a.Id == id)?.GuildTotalWarDamage ?? 0L);
                long damage = Damage(g);
                int rank = damage == 0 ? 0 : 1 + c.State.Guilds.Count(x => Damage(x) > damage);
                return new { totalDamage = damage, rank, guildId = (long)g.Id, guildName = g.Name, guildEmblem = g.Emblem, prevRank = a.GuildTotalWarPrevRank };
            }),
            // The three guild total war teams (party_type the first, PartyType 201), five places each (0 empty), kept with the
            // account's parties: the account's own supporters, none in two teams.
            ("PUT", "/game/accounts/{account}/guild_total_war/team", c =>
            {
                AccountRecord a = GuildTotalWarMember(c);
                int first = (int)c.Number(c.Field("party_type"));
                var teams = new[] { "party1[]", "party2[]", "party3[]" }.Select(k => (c.Fields.GetValues(k) ?? new string[0]).Select(m => (uint)c.Number(m)).ToArray()).ToArray();
                if (first != GameState.GuildTotalWarParty1 || teams.Any(t => t.Length != 5))
                    throw new Refusal(400, GameErrors.BadRequest);
                var members = teams.SelectMany(t => t).Where(m => m != 0).ToList();
                if (members.Any(m => !a.Supporters.Any(s => (uint)s["npcCode"] == m)))
                    throw new Refusal(400, GameErrors.SupporterNotOwned);
                if (members.Distinct().Count() != members.Count)
                    throw new Refusal(400, GameErrors.SupporterTwiceInParty);
                for (int i = 0; i < 3; i++)
                    a.Parties[first + i] = teams[i];
                return new { result = 1 };
            }),
        };

        static AccountRecord GuildTotalWarMember(Call c)
        {
            AccountRecord a = c.Own();
            c.State.SettleGuildTotalWarWeek();
            return c.State.GuildOf(a.Id) != null ? a : throw new Refusal(400, GameErrors.NotInGuild);
        }
    }

    sealed partial class GameState
    {
        public const int GuildTotalWarParty1 = 201; // PartyType.GuildTotalWarParty1
    }

    sealed partial class AccountRecord
    {
        public int GuildTotalWarTickets = 5; // the day's entries (property count.max.guild.totalwar.ticket)
        public int GuildTotalWarRewards;     // cooperation rewards taken
        public long GuildTotalWarDamage;     // damage dealt in the guild's wars
    }
}
