// Stand-in for the game server's guild total war: the guild's war of the day, the account's tickets and rewards taken, and the
// damage each member of the guild dealt in it. Only a guild's member is answered.
using System;
using System.Linq;

namespace StandIns
{
    public static partial class GameServerStandIn
    {
        static readonly (string method, string path, Func<Call, object> answer)[] multi4Routes =
        {
            // GuildTotalWarInfo: the war of the server's weekday (guild_totalwar_table: CodeType 82, one a weekday).
            ("GET", "/game/accounts/{account}/guild_total_war", c =>
            {
                AccountRecord a = GuildTotalWarMember(c);
                return new { guildTotalWarCode = (82 << 24) + (int)DateTime.Now.DayOfWeek, rewardCount = a.GuildTotalWarRewards, ticket = a.GuildTotalWarTickets, hasPrevBattle = 0 };
            }),
            // GuildTotalWarCoopDamageList: the damage of each member of the player's guild.
            ("GET", "/game/accounts/{account}/guild_total_war/coop/damages", c =>
            {
                GuildTotalWarMember(c);
                return new { totalDamageList = c.State.GuildOf(c.Session.Id).Members.Select(id => new { accountId = (long)id, totalDamage = c.State.Accounts.Find(a => a.Id == id)?.GuildTotalWarDamage ?? 0L }).ToList() };
            }),
        };

        static AccountRecord GuildTotalWarMember(Call c)
        {
            AccountRecord a = c.Own();
            return c.State.GuildOf(a.Id) != null ? a : throw new Refusal(400, GameErrors.NotInGuild);
        }
    }

    sealed partial class AccountRecord
    {
        public int GuildTotalWarTickets = 5; // the day's entries (property count.max.guild.totalwar.ticket)
        public int GuildTotalWarRewards;     // cooperation rewards taken
        public long GuildTotalWarDamage;     // damage dealt in the guild's wars
    }
}
