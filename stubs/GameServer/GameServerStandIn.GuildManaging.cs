// Stand-in for the game server's guild managing routes (DialogGuildManagingPopup): the notice and introduction, the apply
// type, the emblem (for cash), the master handed over (for cash), the guild dismissed; and the guild shop's stock renewed by
// a paid refresh (DialogGuildShop), answered from GameState in the protocol's JSON.
using System;
using System.Collections.Generic;
using System.Linq;

namespace StandIns
{
    sealed partial class AccountRecord
    {
        public (DateTime day, int count) GuildShopRefreshes;
    }

    public static partial class GameServerStandIn
    {
        // The notice and introduction lengths the managing popup allows (GUIDE_NOTICE_MAX, GUIDE_INTRODUCTION_MAX).
        const int GuildNoticeMax = 48, GuildIntroductionMax = 24;

        static readonly (string method, string path, Func<Call, object> answer)[] guildManagingRoutes =
        {
            ("PUT", "/game/accounts/{account}/guilds/{guild}/notice", c => GuildText(c, "notice", GuildNoticeMax, (g, text) => g.Notice = text)),
            ("PUT", "/game/accounts/{account}/guilds/{guild}/introduction", c => GuildText(c, "introduction", GuildIntroductionMax, (g, text) => g.Introduction = text)),
            ("PUT", "/game/accounts/{account}/guilds/{guild}/apply_type", ChangeApplyType),
            ("PUT", "/game/accounts/{account}/guilds/{guild}/emblem", ChangeEmblem),
            ("PUT", "/game/accounts/{account}/guilds/{guild}/master/{member}", DelegateMaster),
            ("DELETE", "/game/accounts/{account}/guilds/{guild}", DisbandGuild),
            ("PUT", "/game/accounts/{account}/guild_shop/refresh", RefreshGuildShop),
        };

        // The account's guild, when it is its master.
        static GuildRecord Mastered(Call c)
        {
            GuildRecord g = Guild(c);
            return g.Master == c.Own().Id ? g : throw new Refusal(403, GameErrors.NotGuildManager);
        }

        // The notice or introduction, by the master or sub-master: within its length and without a prohibited word.
        static object GuildText(Call c, string field, int max, Action<GuildRecord, string> set)
        {
            GuildRecord g = Managed(c);
            string text = c.Field(field);
            if (text.Length > max)
                throw new Refusal(400, GameErrors.GuildTextTooLong);
            if (text.Length > 0 && c.State.Rules.IsProhibited(text, c.Session.Language))
                throw new Refusal(400, GameErrors.NameProhibited);
            set(g, text);
            return new { result = text.Length };
        }

        // apply_type 1: anyone joins at once; 0: a manager takes each request.
        static object ChangeApplyType(Call c)
        {
            GuildRecord g = Managed(c);
            string type = c.Field("apply_type");
            if (type != "0" && type != "1")
                throw new Refusal(400, GameErrors.BadRequest);
            g.ApplyType = (byte)(type == "1" ? 1 : 0);
            return new { result = g.ApplyType };
        }

        // The master changes the emblem for cost.guild.change.mark.cash; result: the cash left.
        static object ChangeEmblem(Call c)
        {
            GuildRecord g = Mastered(c);
            string emblem = c.Field("emblem");
            if (emblem.Length == 0 || emblem == g.Emblem)
                throw new Refusal(400, GameErrors.BadRequest);
            GameState.Spend(ref c.Session.Cash, c.State.Rules.Property("cost.guild.change.mark.cash"), GameErrors.NotEnoughCash);
            g.Emblem = emblem;
            return new { result = (int)c.Session.Cash };
        }

        // The master hands the guild to another member for cost.guild.delegation.manager.cash; a sub-master made master
        // leaves the sub-master's place empty.
        static object DelegateMaster(Call c)
        {
            GuildRecord g = Mastered(c);
            ulong id = c.Number(c.Path["member"]);
            if (id == g.Master || !g.Members.Contains(id))
                throw new Refusal(400, GameErrors.NotInGuild);
            GameState.Spend(ref c.Session.Cash, c.State.Rules.Property("cost.guild.delegation.manager.cash"), GameErrors.NotEnoughCash);
            g.Master = id;
            if (g.SubMaster == id)
                g.SubMaster = 0;
            return new { result = (int)c.Session.Cash };
        }

        // The master dismisses the guild: its members and applicants are free of it.
        static object DisbandGuild(Call c)
        {
            GuildRecord g = Mastered(c);
            c.State.Guilds.Remove(g);
            return new { result = g.Members.Count };
        }

        // PublicResult: the day's refreshes so far. A guild member's refresh costs the base price of its payment (sub-cash or
        // cash) doubled for each one before it that day, up to count.max.guild.store.refresh, and renews the day's stock.
        static object RefreshGuildShop(Call c)
        {
            AccountRecord a = c.Own();
            if (c.State.GuildOf(a.Id) == null)
                throw new Refusal(403, GameErrors.NotInGuild);
            return RefreshShop(c, a, ref a.GuildShopRefreshes, a.GuildShopBuys, "guild", GameErrors.GuildShopNoRefresh);
        }

        // The buy records of the guild shop, each with its last buy (the client counts those of the server's day).
        static IEnumerable<object> GuildShopBuyInfo(AccountRecord a) =>
            a.GuildShopBuys.Select(b => new { shopItemCode = b.Key, buycount = b.Value.count, endTimeUTC = b.Value.day });

        // A test's own call: guild coins earned in guild contents.
        public static void GiveGuildCoinsForTest(uint coins)
        {
            lock (gate)
                state.Accounts.Last(a => state.Sessions.ContainsValue(a)).GuildCoin += coins;
        }
    }
}
