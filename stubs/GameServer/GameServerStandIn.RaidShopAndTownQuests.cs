// Stand-in for the game server: the raid shop's equipment bought with raid coins (its price by equipshop_price_table's level row),
// and the town quests of a new day once the day's have ended; answered from GameState in the protocol's JSON shape.
using System;
using System.Linq;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;

namespace StandIns
{
    sealed partial class AccountRecord
    {
        // When the day's town quests end (the next midnight, UTC), and the shop buys and days attended before they began.
        public DateTime TownQuestsEndUTC = DateTime.UtcNow.Date.AddDays(1);
        public (int shop, int attended) TownQuestsBase;
    }

    public static partial class GameServerStandIn
    {
        static readonly (string method, string path, Func<Call, object> answer)[] raidShopAndTownQuestsRoutes =
        {
            ("POST", "/game/accounts/{account}/avatars/{avatar}/shop/equipments", BuyRaidEquipment),
            ("PUT", "/game/accounts/{account}/avatars/{avatar}/quests/town/reset", ResetTownQuests),
        };

        const int RaidCoinPayment = 11; // PaymentMethod.RaidCoin

        // ShopItemResult: a raid shop equipment (shop item code: equip type in bits 16..23) at a level of equipshop_price_table,
        // paid in raid coins at that row's price for its kind; the piece is given into the bag at that level.
        static object BuyRaidEquipment(Call c)
        {
            AccountRecord a = c.Own();
            c.Avatar();
            ShopRow row = c.State.Rules.ShopItem((uint)c.Number(c.Field("shop_item_code")));
            if (row == null || row.Payment != RaidCoinPayment || (int)c.Number(c.Field("payment_type")) != RaidCoinPayment || !ItemRules.IsEquipment(row.Target))
                throw new Refusal(400, GameErrors.ShopItemUnknown);
            int level = (int)c.Number(c.Field("level"));
            XElement price = Table("tables/equipshop_price_table", "equipshop_price_template").FirstOrDefault(r => (int)r.Attribute("level") == level)
                ?? throw new Refusal(400, GameErrors.BadRequest);
            int type = (int)(row.Code >> 16) & 0xff;
            string kind = type <= 75 ? "weapon" : type <= 84 ? "subweapon" : type <= 104 ? "gear" : "accessary";
            uint cost = (uint)price.Attribute("raidcoin_" + kind);
            if (c.Number(c.Field("cost")) != cost)
                throw new Refusal(400, GameErrors.ShopPriceChanged);
            if (a.Bag.Count(i => ItemRules.IsEquipment((uint)i["itemCode"])) >= BagSize(c.State, a))
                throw new Refusal(400, GameErrors.InventoryFull);
            GameState.Spend(ref a.RaidCoins, cost, GameErrors.RaidCoinShort);
            JObject item = c.State.GiveItem(a, row.Target, 1);
            item["level"] = level;
            return new { item };
        }

        // QuestDataList: the town quests begin again until the next midnight, counting from now (the quests as TownQuests gives them).
        static object ResetTownQuests(Call c)
        {
            AccountRecord a = c.Own();
            a.TownQuestsEndUTC = DateTime.UtcNow.Date.AddDays(1);
            a.TownQuestsBase = (a.ShopBuyCounts.Values.Sum(), a.AttendanceDays);
            return TownQuests(c);
        }

        // A test's own calls: raid coins won in raids; the day's town quests over (as midnight passing ends them).
        public static void GiveRaidCoinsForTest(uint coins)
        {
            lock (gate)
                state.Accounts.Last(a => state.Sessions.ContainsValue(a)).RaidCoins += coins;
        }

        public static void EndTownQuestsForTest()
        {
            lock (gate)
                state.Accounts.Last(a => state.Sessions.ContainsValue(a)).TownQuestsEndUTC = DateTime.UtcNow.AddMinutes(-1);
        }
    }
}
