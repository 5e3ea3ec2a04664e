// Stand-in for the game server's side contents: expeditions (the account's list, an avatar or a supporter sent to a
// region of expedition_table once its stage 7 is cleared), the guild shop (guild_shop_table, paid in guild coins), the
// supporters' relationships (relationship_table: activated once a supporter of each member's group is held), answered from GameState in the protocol's JSON.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace StandIns
{
    // An expedition: who went (an avatar, or a supporter's npc code with avatar 0), where, and when it ends.
    sealed partial class ExpeditionRecord
    {
        public int Key;
        public uint Code, NpcCode;
        public ulong AvatarId;
        public DateTime Start, End;
    }

    sealed partial class AccountRecord
    {
        public readonly List<ExpeditionRecord> Expeditions = new List<ExpeditionRecord>();
        public readonly HashSet<uint> Relationships = new HashSet<uint>(); // activated relationship codes
        public uint GuildCoin; // earned in guild contents; a new account has none
        public readonly Dictionary<uint, (DateTime day, int count)> GuildShopBuys = new Dictionary<uint, (DateTime, int)>();
    }

    sealed partial class GameState
    {
        public int LastExpeditionKey;
    }

    public static partial class GameServerStandIn
    {
        const int MaxExpeditions = 10;

        static readonly (string method, string path, Func<Call, object> answer)[] expeditionsRoutes =
        {
            ("GET", "/game/accounts/{account}/expeditions", c => new { expeditions = c.Own().Expeditions.Select(ExpeditionInfo).ToList() }),
            ("POST", "/game/accounts/{account}/expeditions/{code}/avatars/{member}", c => StartExpedition(c, false)),
            ("POST", "/game/accounts/{account}/expeditions/{code}/supporters/{member}", c => StartExpedition(c, true)),
            ("PUT", "/game/accounts/{account}/expeditions/{key}/clear", ClearExpedition),
            ("POST", "/game/accounts/{account}/guilds/{guild}/shop", BuyGuildShopItem),
            ("GET", "/game/accounts/{account}/relationships", c => new { list = c.Own().Relationships.Select(code => new { relationshipCode = code }).ToList() }),
            ("PUT", "/game/accounts/{account}/relationships/{code}", ActivateRelationship),
        };

        static readonly Lazy<XElement[]> expeditions = new Lazy<XElement[]>(() => Table("tables/expedition_table", "expedition_template").ToArray());

        static object ExpeditionInfo(ExpeditionRecord e) =>
            new { expeditionCode = e.Code, expeditionKey = e.Key, avatarId = e.AvatarId, npcCode = e.NpcCode, startTime = e.Start, endTime = e.End,
                event1 = e.Events[0].type, event1Time = e.Events[0].time, event2 = e.Events[1].type, event2Time = e.Events[1].time, event3 = e.Events[2].type, event3Time = e.Events[2].time };

        // ExpeditionStartInfo: the member out until the region's time has passed. A region opens when an avatar of the account
        // cleared its stage 7 (any difficulty) or one of a later region, as Account.updateClearedRegion counts.
        static object StartExpedition(Call c, bool supporter)
        {
            AccountRecord account = c.Own();
            uint code = (uint)c.Number(c.Path["code"]);
            XElement region = expeditions.Value.FirstOrDefault(r => (uint)r.Attribute("expedition_code") == code)
                ?? throw new Refusal(404, GameErrors.ExpeditionNotFound);
            int wanted = (int)(code & 0xffffff);
            int cleared = account.Avatars.SelectMany(a => a.ClearedStages.Keys).Where(s => (s & 0x0f) >= 7)
                .Select(s => (int)((s >> 16) & 0xff) * 256 + (int)((s >> 8) & 0xff)).DefaultIfEmpty(0).Max();
            if (wanted > cleared)
                throw new Refusal(400, GameErrors.ExpeditionLocked);
            ulong member = c.Number(c.Path["member"]);
            if (supporter ? !account.Supporters.Any(s => (uint)s["npcCode"] == member) : !account.Avatars.Any(a => a.Id == member))
                throw new Refusal(404, supporter ? GameErrors.SupporterNotOwned : GameErrors.AvatarNotFound);
            // A supporter counts by its npc group (the code less its grade step), as the client blocks it.
            if (account.Expeditions.Any(e => supporter ? e.NpcCode >> 8 == member >> 8 : e.AvatarId == member))
                throw new Refusal(400, GameErrors.ExpeditionBusy);
            if (account.Expeditions.Count >= MaxExpeditions)
                throw new Refusal(400, GameErrors.ExpeditionFull);
            DateTime now = DateTime.UtcNow;
            var expedition = new ExpeditionRecord { Key = ++c.State.LastExpeditionKey, Code = code, AvatarId = supporter ? 0 : member, NpcCode = supporter ? (uint)member : 0, Start = now, End = now.AddSeconds((uint)region.Attribute("time")) };
            RollExpeditionEvents(expedition, region);
            account.Expeditions.Add(expedition);
            return new { expedition = ExpeditionInfo(expedition) };
        }

        // ExpeditionClearInfo: an expedition over its time comes back with its region's exp (the member's new total) and gold.
        static object ClearExpedition(Call c)
        {
            AccountRecord account = c.Own();
            ExpeditionRecord e = account.Expeditions.Find(x => x.Key == (int)Math.Min(c.Number(c.Path["key"]), int.MaxValue))
                ?? throw new Refusal(404, GameErrors.NoSuchExpedition);
            if (e.End > DateTime.UtcNow)
                throw new Refusal(400, GameErrors.ExpeditionNotDone);
            XElement region = expeditions.Value.First(r => (uint)r.Attribute("expedition_code") == e.Code);
            uint exp = (uint)region.Attribute("clear_exp"), gold = (uint)region.Attribute("clear_gold");
            ulong total;
            if (e.AvatarId != 0)
            {
                AvatarRecord avatar = account.Avatars.First(a => a.Id == e.AvatarId);
                total = avatar.Experience += exp;
            }
            else
            {
                var supporter = account.Supporters.First(s => (uint)s["npcCode"] == e.NpcCode);
                total = (ulong)supporter["experience"] + exp;
                supporter["experience"] = total;
            }
            account.Gold += gold;
            account.Expeditions.Remove(e);
            return new { success = 1, expeditionCode = e.Code, expeditionKey = e.Key, avatarId = e.AvatarId, npcCode = e.NpcCode, exp = total, gold,
                item = new { uid = 0, itemCode = 0u, itemCount = 0 } };
        }

        // A test's own call: every expedition of the account of that avatar over its time now.
        public static void FinishExpeditionsForTest(string avatarName)
        {
            lock (gate)
                foreach (ExpeditionRecord e in state.Accounts.First(a => a.Avatars.Any(v => v.Name == avatarName)).Expeditions)
                    e.End = DateTime.UtcNow;
        }

        // GuildShopBuyResult: the item bought with guild coins, within its stock of the day; the goods go to the post box.
        static object BuyGuildShopItem(Call c)
        {
            AccountRecord account = c.Own();
            if (!Guild(c).Members.Contains(account.Id))
                throw new Refusal(403, GameErrors.NotInGuild);
            uint code = (uint)c.Number(c.Field("guild_shop_code"));
            XElement row = Table("tables/guild_shop_table", "guild_shop_template").FirstOrDefault(r => (uint)r.Attribute("guild_shopitem_code") == code)
                ?? throw new Refusal(404, GameErrors.GuildShopItemNotFound);
            uint price = (uint)row.Attribute("shopitem_price");
            int bought = account.GuildShopBuys.TryGetValue(code, out var b) && b.day.Date == DateTime.UtcNow.Date ? b.count : 0;
            if (bought >= (int)(uint)row.Attribute("shopitem_sell_count"))
                throw new Refusal(400, GameErrors.GuildShopSoldOut);
            if (account.GuildCoin < price)
                throw new Refusal(400, GameErrors.GuildCoinShort);
            account.GuildCoin -= price;
            account.GuildShopBuys[code] = (DateTime.UtcNow, bought + 1);
            uint itemCode = (uint)row.Attribute("shopitem_target_index");
            int itemCount = (int)(uint)row.Attribute("shopitem_amount");
            c.State.SendPost(account, itemCode, itemCount);
            return new { guildCoin = (int)account.GuildCoin, itemCode, itemCount, buycount = bought + 1 };
        }

        // Relationship: activated when the account holds a supporter of each member's npc group.
        static object ActivateRelationship(Call c)
        {
            AccountRecord account = c.Own();
            uint code = (uint)c.Number(c.Path["code"]);
            XElement row = Table("tables/relationship_table", "relationship_template").FirstOrDefault(r => (uint)r.Attribute("relationship_code") == code)
                ?? throw new Refusal(404, GameErrors.RelationshipNotFound);
            var groups = Enumerable.Range(1, (int)row.Attribute("npc_count")).Select(i => (uint)row.Attribute("npc_group_" + i));
            if (!groups.All(g => account.Supporters.Any(s => ((uint)s["npcCode"] >> 8 & 0xffff) == g)))
                throw new Refusal(400, GameErrors.RelationshipMembersMissing);
            if (!account.Relationships.Add(code))
                throw new Refusal(400, GameErrors.RelationshipActive);
            return new { relationshipCode = code };
        }

        // A test's own call: a stage the avatar cleared (its best rank), as a played clear would record it.
        public static void ClearStageForTest(string avatarName, uint sceneCode)
        {
            lock (gate)
                state.Accounts.SelectMany(a => a.Avatars).First(v => v.Name == avatarName).ClearedStages[sceneCode] = 1;
        }
    }
}
