// Stand-in for the game server, summons: a supporter summon bought in gold or cash, the supporter it calls added to the
// account (a new one while the account lacks one, else a card of one it holds).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace StandIns
{
    sealed partial class GameRules
    {
        // npc_table's supporters (npc_type 2): what a supporter summon calls.
        readonly Lazy<List<uint>> summonable = new Lazy<List<uint>>(() => Rows("tables/npc_table", "npc_template")
            .Where(r => (int)r.Attribute("npc_type") == 2).Select(r => (uint)r.Attribute("npc_code")).ToList());

        public List<uint> Summonable => summonable.Value;

        // ConsumableItemType ItemCoupon (6) and ItemCoupon10 (8): a consumable code is 9<<24 | type<<16 | index.
        public static bool IsSummonTicket(uint code) => code >> 24 == 9 && ((code >> 16) & 0xff) is 6 or 8;
    }

    public static partial class GameServerStandIn
    {
        static readonly (string method, string path, Func<Call, object> answer)[] summonRoutes =
        {
            ("POST", "/game/accounts/{account}/shop/coupons", BuySummon),
        };

        // ShopItemResult: a supporter summon of the shop paid in its first or second payment at the table's price; the item
        // is the supporter called.
        static object BuySummon(Call c)
        {
            AccountRecord a = c.Own();
            ShopRow row = c.State.Rules.ShopItem((uint)c.Number(c.Field("shop_item_code")));
            int payment = (int)c.Number(c.Field("payment_type"));
            if (row == null || !GameRules.IsSummonTicket(row.Target) || (payment != row.Payment && (row.Payment2 == 0 || payment != row.Payment2)))
                throw new Refusal(400, GameErrors.ShopItemUnknown);
            uint cost = payment == row.Payment ? row.Cost : row.Cost2;
            if (c.Number(c.Field("cost")) != cost)
                throw new Refusal(400, GameErrors.ShopPriceChanged);
            Pay(a, payment, cost);
            a.ShopBuyCounts[row.Code] = a.ShopBuyCounts.TryGetValue(row.Code, out int n) ? n + 1 : 1;

            // One of a group (code >> 8) is one supporter, as the client counts them.
            List<uint> pool = c.State.Rules.Summonable;
            JObject Held(uint code) => a.Supporters.Find(s => (uint)s["npcCode"] >> 8 == code >> 8);
            uint[] lacking = pool.Where(code => Held(code) == null).ToArray();
            uint called = lacking.Length > 0 ? lacking[0] : pool[Random.Shared.Next(pool.Count)];
            if (Held(called) is JObject held)
                held["cardCount"] = (int)held["cardCount"] + 1;
            else
                a.Supporters.Add(JObject.FromObject(new { npcCode = called, level = 1, experience = 0, skillLevel = 1, equipments = new object[0], cardCount = 0, state = 0 }));
            return new { item = new { uid = 0, itemCode = called, itemCount = 1 } };
        }
    }
}
