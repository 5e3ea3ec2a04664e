// Stand-in for the game server's total war shop (totalwar_shop_table, paid in adventure coins, the goods to the post box,
// the day's stock renewed by a paid refresh), the roulette's use info and connected time of the day, and the publisher's
// (Four33) UDW check and notices at the game server's address, answered from GameState in the protocol's JSON.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace StandIns
{
    sealed partial class AccountRecord
    {
        public uint AdventureCoin; // the total war's coins, earned in total wars; a new account has none
        public readonly Dictionary<uint, (DateTime lastUTC, int count)> TotalwarShopBuys = new Dictionary<uint, (DateTime, int)>();
        public (DateTime day, int count) TotalwarShopRefreshes;
        public DateTime RouletteConnectUTC = DateTime.MinValue; // the last connect of the day, and the minutes connected before it
        public int RouletteMinutes, RouletteUses;
    }

    sealed partial class GameState
    {
        // The publisher's notices (NoticeOutput): event banners and text pages; the UDW check's versionStatus "5" turns them off.
        public readonly List<(bool banner, string page)> Notices = new List<(bool, string)> { (true, "harvest_festival"), (false, "welcome") };
        public bool NoticesDisabled;
    }

    public static partial class GameServerStandIn
    {
        // The servers the UDW check names (game||chatHost:port||match), as the host started them.
        public static string ServerList = "";

        static readonly (string method, string path, Func<Call, object> answer)[] totalWarShopAndRouletteRoutes =
        {
            ("POST", "/game/accounts/{account}/totalwar/shop", BuyTotalwarShopItem),
            ("PUT", "/game/accounts/{account}/totalwar/shop/refresh", RefreshTotalwarShop),
            ("GET", "/game/accounts/{account}/roulette", c => RouletteInfo(c.Own())),
            ("PUT", "/game/accounts/{account}/roulette/connect_time", RouletteConnect),
            // UDWOutput: Code "0" (no maintenance, no newer app), the server list, no other update address.
            ("GET", "/udw", c => new { Code = "0", Url = ServerList, Msg = "", ext = "", data = new { versionStatus = c.State.NoticesDisabled ? "5" : "0" } }),
            ("GET", "/notices", Notices),
        };

        // The buy records of the total war shop, each with its last buy (the client counts those of the server's day).
        static IEnumerable<object> TotalwarShopBuyInfo(AccountRecord a) =>
            a.TotalwarShopBuys.Select(b => new { shopItemCode = b.Key, buycount = b.Value.count, endTimeUTC = b.Value.lastUTC });

        static int TotalwarShopBought(AccountRecord a, uint code) =>
            a.TotalwarShopBuys.TryGetValue(code, out var b) && b.lastUTC.Date == DateTime.UtcNow.Date ? b.count : 0;

        // TotalwarShopBuyResult: the item bought with adventure coins within its stock of the day, the coins it cost; the goods
        // go to the post box.
        static object BuyTotalwarShopItem(Call c)
        {
            AccountRecord a = c.Own();
            uint code = (uint)c.Number(c.Field("shop_code"));
            XElement row = Table("tables/totalwar_shop_table", "totalwar_shop_template").FirstOrDefault(r => (uint)r.Attribute("totalwar_shopitem_code") == code)
                ?? throw new Refusal(404, GameErrors.ShopItemUnknown);
            int bought = TotalwarShopBought(a, code);
            if (bought >= (int)(uint)row.Attribute("shopitem_sell_count"))
                throw new Refusal(400, GameErrors.TotalwarShopSoldOut);
            uint price = (uint)row.Attribute("shopitem_price");
            GameState.Spend(ref a.AdventureCoin, price, GameErrors.AdventureCoinShort);
            a.TotalwarShopBuys[code] = (DateTime.UtcNow, bought + 1);
            uint itemCode = (uint)row.Attribute("shopitem_target_index");
            int itemCount = (int)(uint)row.Attribute("shopitem_amount");
            c.State.SendPost(a, itemCode, itemCount);
            return new { adventureCoin = price, itemCode, itemCount, buycount = bought + 1 };
        }

        // PublicResult: the day's refreshes so far. A refresh costs the base price of its payment (sub-cash or cash) doubled for
        // each one before it that day, up to the day's maximum, and renews the stock of the day.
        static object RefreshTotalwarShop(Call c)
        {
            AccountRecord a = c.Own();
            return RefreshShop(c, a, ref a.TotalwarShopRefreshes, a.TotalwarShopBuys, "totalwar", GameErrors.TotalwarShopNoRefresh);
        }

        // A shop's refresh (the total war's, the guild's): paid as above, the day's count kept, the day's buys forgotten.
        static object RefreshShop<T>(Call c, AccountRecord a, ref (DateTime day, int count) refreshes, Dictionary<uint, T> buys, string shop, int noRefresh)
        {
            int payment = (int)c.Number(c.Field("payment_type"));
            if (payment != 2 && payment != 3)
                throw new Refusal(400, GameErrors.BadRequest);
            int done = refreshes.day == DateTime.UtcNow.Date ? refreshes.count : 0;
            if (done >= c.State.Rules.Property("count.max." + shop + ".store.refresh"))
                throw new Refusal(400, noRefresh);
            Pay(a, payment, c.State.Rules.Property("cost." + shop + ".shop.refresh." + (payment == 3 ? "subcash" : "cash")) << done);
            buys.Clear();
            refreshes = (DateTime.UtcNow.Date, done + 1);
            return new { result = done + 1 };
        }

        // AccountRouletteInfo: the spins and minutes connected of the day; the day's first ask starts its count.
        static object RouletteInfo(AccountRecord a)
        {
            if (a.RouletteConnectUTC.Date != DateTime.UtcNow.Date)
                (a.RouletteConnectUTC, a.RouletteMinutes, a.RouletteUses) = (DateTime.UtcNow, 0, 0);
            return new { useCount = a.RouletteUses, connectMinute = a.RouletteMinutes, connectTimeUTC = a.RouletteConnectUTC };
        }

        // RouletteConnectTime: the whole minutes since the day's last count added to it (the connect time moved on by them);
        // refused (code.error.roulette.time) within a minute of it.
        static object RouletteConnect(Call c)
        {
            AccountRecord a = c.Own();
            DateTime now = DateTime.UtcNow;
            if (a.RouletteConnectUTC.Date != now.Date)
                (a.RouletteConnectUTC, a.RouletteMinutes, a.RouletteUses) = (now, 0, 0);
            else if (now - a.RouletteConnectUTC < TimeSpan.FromMinutes(1))
                throw new Refusal(400, (int)c.State.Rules.Property("code.error.roulette.time"));
            else
            {
                int minutes = (int)(now - a.RouletteConnectUTC).TotalMinutes; // the seconds left over count toward the next minute
                (a.RouletteMinutes, a.RouletteConnectUTC) = (a.RouletteMinutes + minutes, a.RouletteConnectUTC.AddMinutes(minutes));
            }
            return new { connectMinute = a.RouletteMinutes, connectTimeUTC = a.RouletteConnectUTC };
        }

        // NoticeOutput: the banners (their pictures at /banners) and the text pages.
        static object Notices(Call c)
        {
            string site = c.Request.Url.GetLeftPart(UriPartial.Authority);
            object list(bool banner) => new
            {
                Count = c.State.Notices.Count(n => n.banner == banner),
                List = c.State.Notices.Where(n => n.banner == banner).Select(n => new { URL = site + (banner ? "/banners/" : "/notices/") + n.page, Link = "" }),
            };
            return new { Text = list(false), Banner = list(true) };
        }

        // A test's own calls: adventure coins won in total wars; the account connected that many minutes earlier today;
        // notices turned off by the UDW check.
        public static void GiveAdventureCoinsForTest(uint coins)
        {
            lock (gate)
                state.Accounts.Last(a => state.Sessions.ContainsValue(a)).AdventureCoin += coins;
        }

        public static void ConnectedForTest(int minutes)
        {
            lock (gate)
            {
                AccountRecord a = state.Accounts.Last(x => state.Sessions.ContainsValue(x));
                RouletteInfo(a);
                // Back to the day's start at most; the rest counts as minutes connected earlier today.
                TimeSpan back = TimeSpan.FromMinutes(Math.Min(minutes, (int)(a.RouletteConnectUTC - a.RouletteConnectUTC.Date).TotalMinutes));
                (a.RouletteConnectUTC, a.RouletteMinutes) = (a.RouletteConnectUTC - back, a.RouletteMinutes + minutes - (int)back.TotalMinutes);
            }
        }

        public static void DisableNoticesForTest()
        {
            lock (gate)
                state.NoticesDisabled = true;
        }
    }
}
