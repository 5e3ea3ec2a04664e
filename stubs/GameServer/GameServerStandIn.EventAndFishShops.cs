// Stand-in for the game server's other shops: the season events whose shop is open, and buying in an event shop with
// the event's coins (event_shop_table), the goods sent to the post box; the fish bowl, whose fish pay in the fish shop.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;

namespace StandIns
{
    sealed partial class GameState
    {
        // What a new account's fish bowl holds (kind, count): silver carp, for the fish shop.
        public static readonly (int kind, int count)[] StartFish = { (145, 3) };

        // The season events with a shop (SeasonEventCommonInfo): group code, open from a day ago for a week.
        public readonly List<(uint group, DateTime startUTC, DateTime endUTC)> SeasonEvents = new List<(uint, DateTime, DateTime)>
        {
            ((90u << 24) + 1450, DateTime.UtcNow.Date.AddDays(-1), DateTime.UtcNow.Date.AddDays(7)), // the harvest festival
        };
    }

    // An event_shop_table row, as the server reads it.
    sealed record EventShopRow(uint Code, uint Group, uint Target, int Amount, uint Payment, int Price);

    sealed partial class GameRules
    {
        readonly Lazy<Dictionary<uint, EventShopRow>> eventShopRows = new Lazy<Dictionary<uint, EventShopRow>>(() => Rows("tables/event_shop_table", "event_shop_template")
            .Select(r => new EventShopRow((uint)r.Attribute("event_shopitem_code"), (uint)r.Attribute("event_shop_group_code"), (uint)r.Attribute("shopitem_target_code"),
                (int)r.Attribute("shopitem_amount"), (uint)r.Attribute("payment_code"), (int)r.Attribute("shopitem_price")))
            .ToDictionary(r => r.Code));

        public EventShopRow EventShopItem(uint code) => eventShopRows.Value.TryGetValue(code, out var row) ? row : null;
    }

    public static partial class GameServerStandIn
    {
        static readonly (string method, string path, Func<Call, object> answer)[] eventAndFishShopsRoutes =
        {
            ("GET", "/season_event/shop", c => new { list = c.State.SeasonEvents.Select(e => new { eventGroup = e.group, startDateUTC = e.startUTC, endDateUTC = e.endUTC }) }),
            ("POST", "/game/accounts/{account}/season_event/shop", BuyEventShopItem),
        };

        // A test's own call: another device's guest account with an avatar of that name and job, as its own login and create would
        // make it; the avatar's id.
        public static ulong NewPlayerForTest(string avatarName, uint playerCode)
        {
            lock (gate)
                return state.NewAvatar(state.Login(1, "").account, avatarName, playerCode).Id;
        }

        // Payment methods 101..499 are kinds of fish, paid from the fish bowl; any other is not sold.
        static void PayOther(AccountRecord a, int payment, uint cost)
        {
            if (payment < 101 || payment > 499)
                throw new Refusal(400, GameErrors.ShopItemUnknown);
            int held = a.FishBowl.TryGetValue(payment, out int n) ? n : 0;
            if (held < cost)
                throw new Refusal(409, GameErrors.FishShort);
            a.FishBowl[payment] = held - (int)cost;
        }

        // SeasonEventShopBuyResult: the item of an open event, paid with the coins in the bag; the goods go to the post box.
        static object BuyEventShopItem(Call c)
        {
            AccountRecord a = c.Own();
            EventShopRow row = c.State.Rules.EventShopItem((uint)c.Number(c.Field("shop_item_code")));
            if (row == null || row.Group != (uint)c.Number(c.Field("shop_group_code")))
                throw new Refusal(404, GameErrors.ShopItemUnknown);
            DateTime now = DateTime.UtcNow;
            if (!c.State.SeasonEvents.Any(e => e.group == row.Group && e.startUTC <= now && now <= e.endUTC))
                throw new Refusal(409, GameErrors.EventShopClosed);
            JObject coins = a.Bag.Find(i => (uint)i["itemCode"] == row.Payment);
            int held = coins == null ? 0 : (int)coins["itemCount"];
            if (held < row.Price)
                throw new Refusal(409, GameErrors.EventCoinsShort);
            coins["itemCount"] = held - row.Price;
            c.State.SendPost(a, row.Target, row.Amount);
            return new { paymentCode = row.Payment, remainCount = held - row.Price, itemCode = row.Target, itemCount = row.Amount };
        }
    }
}
