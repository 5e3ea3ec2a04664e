// Stand-in for the game server's shop: the shop's items from shop_item_table, buying in gold or cash, and store (in-app)
// purchases that give their goods only with the store's receipt, service coupons, and the post box's claims.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;

namespace StandIns
{
    sealed partial class AccountRecord
    {
        public readonly Dictionary<uint, int> ShopBuyCounts = new Dictionary<uint, int>();         // ShopBuyItemInfo by shop item code
        public readonly List<StorePurchase> StorePurchases = new List<StorePurchase>();
        public readonly HashSet<string> UsedCoupons = new HashSet<string>();
        public readonly List<JObject> GmMessages = new List<JObject>(); // GmMessageData
        public int NormalMileage, PremiumMileage; // ShopBonusInfo
        public DateTime NormalBonusUTC = DateTime.MinValue, PremiumBonusUTC = DateTime.MinValue;
        public readonly HashSet<int> EventQuestsRewarded = new HashSet<int>();
        public readonly HashSet<uint> AchievementsCleared = new HashSet<uint>();
        public int StageClears;                   // AccountAchievementRecord.stage
        public int AttendanceDays;                // days attended in all
        public DateTime AttendanceLastUTC = DateTime.MinValue;
    }

    sealed class StorePurchase
    {
        public long Idx;
        public string ProductId;
        public uint ShopItemCode;
        public DateTime StartUTC, FinishUTC;
        public bool Finished;
    }

    sealed partial class GameState
    {
        long lastPurchaseIdx;
        ulong lastRewardPostId = 1UL << 40; // apart from other post ids

        // Service coupons: code, and the goods (item code, count) each account may take once, sent to its post box.
        public readonly Dictionary<string, (uint itemCode, int count)> Coupons = new Dictionary<string, (uint, int)>
        {
            ["PELTETOWELCOME01"] = (151650305, 5000), // gold
        };

        // The common event quests (CommonEventQuestInfo): code, what is counted, the target, the reward, open from a day ago
        // for a month. Counted: 1 days attended, 2 shop purchases.
        public readonly List<(int code, int targetType, int target, uint itemCode, int itemCount)> EventQuests = new List<(int, int, int, uint, int)>
        {
            ((35 << 24) + 1400, 1, 1, 151715841, 50),   // attend once: 50 gems
            ((35 << 24) + 1401, 2, 3, 151650305, 3000), // buy three times in the shop: 3,000 gold
        };
        public readonly DateTime EventQuestStartUTC = DateTime.UtcNow.Date.AddDays(-1);

        // A post of goods into the account's post box (PostData), kept for 30 days.
        public JObject SendPost(AccountRecord account, uint itemCode, int count)
        {
            DateTime now = DateTime.UtcNow;
            var post = JObject.FromObject(new { id = ++lastRewardPostId, itemCode, itemCount = count, sendTime = now, expireTime = now.AddDays(30) });
            account.Posts.Add(post);
            return post;
        }

        public long NextPurchaseIdx() => ++lastPurchaseIdx;
    }

    // A shop_item_table row and an iap_table row, as the server reads them.
    sealed record ShopRow(uint Code, int Category, int Display, int Order, int Payment, uint Cost, int Payment2, uint Cost2, uint Target, uint Count, string ProductId);
    sealed record IapRow(string ProductId, uint ItemCode, uint ItemCount);

    sealed partial class GameRules
    {
        const int RealMoney = 5; // PaymentMethod.RealMoney

        readonly Lazy<Dictionary<uint, ShopRow>> shopRows = new Lazy<Dictionary<uint, ShopRow>>(() => Rows("tables/shop_item_table", "shop_item_template")
            .Select(r => new ShopRow((uint)r.Attribute("shop_item_code"), (int)r.Attribute("category"), (int?)r.Attribute("display_in_shop") ?? 0,
                (int?)r.Attribute("item_display_number") ?? 0, (int)r.Attribute("payment_method"), (uint?)r.Attribute("item_cost") ?? 0,
                (int?)r.Attribute("payment_method2") ?? 0, (uint?)r.Attribute("item_cost2") ?? 0, (uint)r.Attribute("target_item_code"),
                (uint?)r.Attribute("item_count") ?? 0, (string)r.Attribute("product_id") ?? ""))
            .ToDictionary(r => r.Code));

        readonly Lazy<Dictionary<string, IapRow>> iapRows = new Lazy<Dictionary<string, IapRow>>(() => Rows("tables/iap_table", "iap_template")
            .Select(r => new IapRow((string)r.Attribute("product_id"), (uint)r.Attribute("item_code"), (uint?)r.Attribute("item_count") ?? 0))
            .ToDictionary(r => r.ProductId));

        public IEnumerable<ShopRow> ShopItems => shopRows.Value.Values;

        public ShopRow ShopItem(uint code) => shopRows.Value.TryGetValue(code, out ShopRow row) ? row : null;

        public IapRow Iap(string productId) => iapRows.Value.TryGetValue(productId ?? "", out IapRow row) ? row : null;

        public static bool IsRealMoney(ShopRow row) => row.Payment == RealMoney;

        // attendance_reward_table's goods by code (33<<24 | group<<8 | day), and each group's days (its code with day 0).
        readonly Lazy<Dictionary<uint, (uint itemCode, int count)>> attendanceRewards = new Lazy<Dictionary<uint, (uint, int)>>(() =>
            Rows("tables/attendance_reward_table", "attendance_reward_template")
                .ToDictionary(r => (uint)r.Attribute("attendance_reward_code"), r => ((uint)r.Attribute("item_code"), (int?)r.Attribute("item_count") ?? 0)));

        readonly Lazy<Dictionary<uint, int>> attendanceDays = new Lazy<Dictionary<uint, int>>(() =>
            Rows("tables/attendance_reward_group_table", "attendance_reward_group_template")
                .ToDictionary(r => (uint)r.Attribute("attendance_reward_group_code"), r => (int?)r.Attribute("total_days") ?? 0));

        // achievement_table: code, target type, value, count, bonus type and value.
        readonly Lazy<Dictionary<uint, (int type, uint value, uint count, int bonusType, int bonus)>> achievements = new Lazy<Dictionary<uint, (int, uint, uint, int, int)>>(() =>
            Rows("tables/achievement_table", "achievement_template").ToDictionary(r => (uint)r.Attribute("achievement_code"),
                r => ((int)r.Attribute("target_type"), (uint?)r.Attribute("target_value") ?? 0, (uint?)r.Attribute("target_count") ?? 0,
                    (int?)r.Attribute("bonus_type") ?? 0, (int?)r.Attribute("bonus_value") ?? 0)));

        public (int type, uint value, uint count, int bonusType, int bonus)? Achievement(uint code) => achievements.Value.TryGetValue(code, out var row) ? row : null;

        // quest_table's town quests (quest_type 1): code, what is counted, the target.
        readonly Lazy<List<(uint code, int targetType, uint target)>> townQuests = new Lazy<List<(uint, int, uint)>>(() =>
            Rows("tables/quest_table", "quest_template").Where(r => (int)r.Attribute("quest_type") == 1)
                .Select(r => ((uint)r.Attribute("quest_code"), (int)r.Attribute("target_type"), (uint?)r.Attribute("target_value") ?? 0)).ToList());

        public List<(uint code, int targetType, uint target)> TownQuests => townQuests.Value;

        public static uint AttendanceCode(int group, int day) => 0x21000000u + ((uint)group << 8) + (uint)day;

        public int AttendanceTotalDays(int group) => attendanceDays.Value.TryGetValue(AttendanceCode(group, 0), out int days) ? days : 0;

        public (uint itemCode, int count)? AttendanceReward(int group, int day) => attendanceRewards.Value.TryGetValue(AttendanceCode(group, day), out var goods) ? goods : null;
    }

    public static partial class GameServerStandIn
    {
        const int ShopVersion = 1;

        static readonly (string method, string path, Func<Call, object> answer)[] shopRoutes =
        {
            ("GET", "/game/accounts/{account}/shop", Shop),
            ("GET", "/game/accounts/{account}/shop/buy_info", c => new { list = c.Own().ShopBuyCounts.Select(b => (object)new { shopItemCode = b.Key, buycount = b.Value }).Concat(TotalwarShopBuyInfo(c.Own())).Concat(GuildShopBuyInfo(c.Own())) }),
            ("POST", "/game/accounts/{account}/avatars/{avatar}/shop/items", BuyShopItem),
            ("GET", "/game/accounts/{account}/shop/bonus", ShopBonus),
            ("POST", "/game/accounts/{account}/purchases", StartPurchase),
            ("PUT", "/game/accounts/{account}/purchases/finish", FinishPurchase),
            ("PUT", "/game/accounts/{account}/coupon", UseCoupon),
            ("PUT", "/game/accounts/{account}/posts/{post}", ReceivePost),
            ("PUT", "/game/accounts/{account}/posts", ReceivePostsAtOnce),
            ("GET", "/game/accounts/{account}/attendance", Attendance),
            ("GET", "/attendance/event", c => throw new Refusal(400, (int)c.State.Rules.Property("code.error.no.event.attendance"))),
            ("GET", "/game/accounts/{account}/attendance/event", c => throw new Refusal(400, (int)c.State.Rules.Property("code.error.no.event.attendance"))),
            ("GET", "/game/accounts/{account}/achievements", Achievements),
            ("PUT", "/game/accounts/{account}/achievements/{achievement}/clear", ClearAchievement),
            ("GET", "/game/accounts/{account}/avatars/{avatar}/quests", TownQuests),
            ("GET", "/game/accounts/{account}/event_quests", EventQuests),
            ("PUT", "/game/accounts/{account}/event_quests/{quest}/reward", EventQuestReward),
            ("GET", "/banners/{name}", c => new { banner = c.Path["name"] }), // no art: a banner names itself
            ("GET", "/game/accounts/{account}/gm_messages", c => new { list = c.Own().GmMessages.Where(m => (DateTime)m["expireDateUTC"] > DateTime.UtcNow).ToList() }),
        };

        // ReceivedPostItem: the post's goods given once; the post leaves the box, so a second claim finds nothing.
        static object ReceivePost(Call c)
        {
            AccountRecord a = c.Own();
            ulong id = c.Number(c.Path["post"]);
            JObject post = a.Posts.Find(p => (ulong)p["id"] == id && (DateTime)p["expireTime"] > DateTime.UtcNow) ?? throw new Refusal(400, GameErrors.PostNotFound);
            a.Posts.Remove(post);
            uint code = (uint)post["itemCode"];
            object item = Give(c.State, a, code, (uint)(int)post["itemCount"]);
            return new { id, postedItemCode = code, totalCount = TotalOf(c.State, a, code), item };
        }

        // ReceivePostsAtOnce: every gold, cash and sub-cash post; the others stay for one by one.
        static object ReceivePostsAtOnce(Call c)
        {
            AccountRecord a = c.Own();
            GameRules rules = c.State.Rules;
            uint gold = rules.Property("code.gold"), cash = rules.Property("code.cash"), subCash = rules.Property("code.subcash");
            uint addGold = 0, addCash = 0, addSubCash = 0;
            foreach (JObject post in a.Posts.Where(p => (DateTime)p["expireTime"] > DateTime.UtcNow).ToList())
            {
                uint code = (uint)post["itemCode"], count = (uint)(int)post["itemCount"];
                if (code == gold) addGold += count;
                else if (code == cash) addCash += count;
                else if (code == subCash) addSubCash += count;
                else continue;
                Give(c.State, a, code, count);
                a.Posts.Remove(post);
            }
            return new
            {
                addGold, totalGold = a.Gold, addCash, totalCash = a.Cash, addSubCash, totalSubCash = a.SubCash,
                addCashPoint = 0, totalCashPoint = 0, addRaidTicket = 0, totalRaidTicket = 0, updateTimeUTC = DateTime.UtcNow,
            };
        }

        static int TotalOf(GameState state, AccountRecord a, uint code)
        {
            GameRules rules = state.Rules;
            if (code == rules.Property("code.gold")) return (int)a.Gold;
            if (code == rules.Property("code.cash")) return (int)a.Cash;
            if (code == rules.Property("code.subcash")) return (int)a.SubCash;
            return (int?)a.Bag.Find(i => (uint)i["itemCode"] == code)?["itemCount"] ?? 0;
        }

        // AttendanceReward: once a day (UTC), the next day of property_table's attendance group, its goods sent to the post box;
        // a second claim the same day is refused with the code the client knows (code.error.already.received.attendance.reward).
        static object Attendance(Call c)
        {
            AccountRecord a = c.Own();
            GameRules rules = c.State.Rules;
            DateTime now = DateTime.UtcNow;
            if (a.AttendanceLastUTC.Date == now.Date)
                throw new Refusal(400, (int)rules.Property("code.error.already.received.attendance.reward"));
            int group = (int)rules.Property("attendance.group"), total = rules.AttendanceTotalDays(group);
            if (total == 0)
                throw new Refusal(400, (int)rules.Property("code.error.no.event.attendance"));
            int day = a.AttendanceDays % total + 1;
            a.AttendanceDays++;
            a.AttendanceLastUTC = now;
            if (rules.AttendanceReward(group, day) is { } goods)
                c.State.SendPost(a, goods.itemCode, goods.count);
            return AttendanceRecord(rules, a);
        }

        // AttendanceReward of the account's last day attended (none before its first), as the claim answered it.
        static object AttendanceRecord(GameRules rules, AccountRecord a)
        {
            int group = (int)rules.Property("attendance.group"), total = rules.AttendanceTotalDays(group);
            if (a.AttendanceDays == 0 || total == 0)
                return null;
            return new { recvTimeUTC = a.AttendanceLastUTC, type = 0, group, day = (a.AttendanceDays - 1) % total + 1, hasContReward = false, contRecvDay = 0, contCurrDay = a.AttendanceDays };
        }

        // AchievementList: the record (counts, and the stat bonuses of the achievements cleared, as AchievementManager adds them)
        // and the codes cleared.
        static object Achievements(Call c)
        {
            AccountRecord a = c.Own();
            int[] stats = new int[10]; // AchievementBonusType strength..maxCp at 2..10, less 1
            foreach (uint code in a.AchievementsCleared)
                if (c.State.Rules.Achievement(code) is { } row && row.bonusType >= 1 && row.bonusType <= 10)
                    for (int t = 2; t <= 10; t++)
                        if (row.bonusType == 1 || row.bonusType == t)
                            stats[t - 1] += row.bonus;
            return new
            {
                record = new
                {
                    stage = a.StageClears, minion = 0, boss = 0, raid = 0, guildRaid = 0, guildJoin = 0, expedition = 0, allStat = 0,
                    strength = stats[1], dexterity = stats[2], constitution = stats[3], intelligence = stats[4], wisdom = stats[5],
                    charisma = stats[6], lucky = stats[7], maxHp = stats[8], maxCp = stats[9],
                },
                cleared = a.AchievementsCleared.ToList(),
            };
        }

        // AchievementClearResult: an achievement whose target the account has reached, once.
        static object ClearAchievement(Call c)
        {
            AccountRecord a = c.Own();
            uint code = (uint)c.Number(c.Path["achievement"]);
            var row = c.State.Rules.Achievement(code) ?? throw new Refusal(404, GameErrors.AchievementUnknown);
            if (a.AchievementsCleared.Contains(code))
                throw new Refusal(400, GameErrors.RewardTaken);
            bool reached = row.type switch
            {
                1 => a.StageClears >= row.value,                                            // StageClearCount
                9 or 10 => a.Avatars.Count(v => v.Level >= row.value) >= row.count,         // AvatarsLevelCount, AvatarLevel_TowerFreeKey
                _ => false,
            };
            if (!reached)
                throw new Refusal(400, GameErrors.AchievementNotDone);
            a.AchievementsCleared.Add(code);
            return new { };
        }

        // QuestDataList: the town quests of the day, each accepted, with what the account has done toward it (target types the
        // stand-in counts: 101 days attended, 102 shop purchases, since the quests began; others count 0); they end at the
        // account's TownQuestsEndUTC, the next midnight (UTC) when they began.
        static object TownQuests(Call c)
        {
            AccountRecord a = c.Own();
            c.Avatar();
            DateTime end = a.TownQuestsEndUTC;
            return new
            {
                quest_list = c.State.Rules.TownQuests.Select(q =>
                {
                    int count = q.targetType == 102 ? a.ShopBuyCounts.Values.Sum() - a.TownQuestsBase.shop : q.targetType == 101 ? a.AttendanceDays - a.TownQuestsBase.attended : 0;
                    return new { questCode = q.code, questType = 1, count, isAccepted = true, isCleared = count >= q.target, endTimeUTC = end };
                }),
            };
        }

        // What an event quest counts, for the account.
        static int EventQuestCount(AccountRecord a, int targetType) => targetType switch
        {
            1 => a.AttendanceDays,
            2 => a.ShopBuyCounts.Values.Sum(),
            _ => 0,
        };

        // EventQuestList: the common quests, and the account's progress in each (is_cleared once its reward is taken).
        static object EventQuests(Call c)
        {
            AccountRecord a = c.Own();
            GameState s = c.State;
            string banners = c.Request.Url.GetLeftPart(UriPartial.Authority) + "/banners/";
            DateTime end = s.EventQuestStartUTC.AddDays(30);
            return new
            {
                common_list = s.EventQuests.Select(q => new
                {
                    quest_code = q.code, target_type = q.targetType, target_value = q.target, url = banners + q.code, itemCode = q.itemCode,
                    itemCount = q.itemCount, s_timeUTC = s.EventQuestStartUTC, e_timeUTC = end,
                }),
                personal_list = s.EventQuests.Select(q => new
                {
                    accountId = a.Id, quest_code = q.code, target_type = q.targetType, target_value = q.target, currentCount = EventQuestCount(a, q.targetType),
                    is_cleared = a.EventQuestsRewarded.Contains(q.code) ? 1 : 0, s_timeUTC = s.EventQuestStartUTC, e_timeUTC = end,
                }),
            };
        }

        // PostRewardResult: a reached quest's reward, once, sent to the post box.
        static object EventQuestReward(Call c)
        {
            AccountRecord a = c.Own();
            int code = (int)c.Number(c.Path["quest"]);
            var quest = c.State.EventQuests.Find(q => q.code == code);
            if (quest.code == 0)
                throw new Refusal(404, GameErrors.EventQuestUnknown);
            if (a.EventQuestsRewarded.Contains(code))
                throw new Refusal(400, GameErrors.RewardTaken);
            if (EventQuestCount(a, quest.targetType) < quest.target)
                throw new Refusal(400, GameErrors.EventQuestNotDone);
            a.EventQuestsRewarded.Add(code);
            c.State.SendPost(a, quest.itemCode, quest.itemCount);
            return new { itemCode = quest.itemCode, itemCount = quest.itemCount };
        }

        // CouponUseResult: a known code, once an account; its goods go to the post box.
        static object UseCoupon(Call c)
        {
            AccountRecord a = c.Own();
            string code = (c.Fields["code"] ?? "").Trim().ToUpperInvariant();
            if (code.Length == 0 || !c.State.Coupons.TryGetValue(code, out var goods))
                throw new Refusal(400, GameErrors.CouponUnknown);
            if (!a.UsedCoupons.Add(code))
                throw new Refusal(400, GameErrors.CouponUsed);
            c.State.SendPost(a, goods.itemCode, goods.count);
            return new { msg = code };
        }

        // ShopInfo: every item the shop shows to all (display_in_shop 0), in its display order.
        static object Shop(Call c)
        {
            c.Own();
            var list = c.State.Rules.ShopItems.Where(r => r.Display == 0).OrderBy(r => r.Category).ThenBy(r => r.Order)
                .Select(r => new { shopItemCode = r.Code, display_order = r.Order }).ToList();
            return new { version = ShopVersion, list };
        }

        // ShopBonusInfo: the account's mileage and its last free summons.
        static object ShopBonus(Call c)
        {
            AccountRecord a = c.Own();
            return new
            {
                normalMileage = a.NormalMileage, premiumMileage = a.PremiumMileage, normalSupporterCouponTimeInterval = 0, premiumSupporterCouponTimeInterval = 0,
                normalBuyTimeUTC = a.NormalBonusUTC, premiumBuyTimeUTC = a.PremiumBonusUTC,
            };
        }

        // ShopItemResult: paid in the table's payment (first or second) at the table's price; gold, cash and sub-cash go to the
        // purse, other goods to the bag. The item's count is what was added.
        static object BuyShopItem(Call c)
        {
            AccountRecord a = c.Own();
            c.Avatar();
            ShopRow row = c.State.Rules.ShopItem((uint)c.Number(c.Field("shop_item_code")));
            int payment = (int)c.Number(c.Field("payment_type"));
            if (row == null || GameRules.IsRealMoney(row) || (payment != row.Payment && (row.Payment2 == 0 || payment != row.Payment2)))
                throw new Refusal(400, GameErrors.ShopItemUnknown);
            uint cost = payment == row.Payment ? row.Cost : row.Cost2;
            if (c.Number(c.Field("cost")) != cost)
                throw new Refusal(400, GameErrors.ShopPriceChanged);
            if (ItemRules.IsEquipment(row.Target) && a.Bag.Count(i => ItemRules.IsEquipment((uint)i["itemCode"])) >= BagSize(c.State, a))
                throw new Refusal(400, GameErrors.InventoryFull);
            Pay(a, payment, cost);
            a.ShopBuyCounts[row.Code] = a.ShopBuyCounts.TryGetValue(row.Code, out int n) ? n + 1 : 1;
            return new { item = Give(c.State, a, row.Target, row.Count) };
        }

        static void Pay(AccountRecord a, int payment, uint cost)
        {
            switch (payment)
            {
                case 1: GameState.Spend(ref a.Gold, cost, GameErrors.NotEnoughGold); break;
                case 2: GameState.Spend(ref a.Cash, cost, GameErrors.NotEnoughCash); break;
                case 3: GameState.Spend(ref a.SubCash, cost, GameErrors.NotEnoughSubCash); break;
                default: PayOther(a, payment, cost); break; // fish (GameServerStandIn.EventAndFishShops.cs)
            }
        }

        // ItemInfo of goods given: gold, cash and sub-cash (property_table's codes) into the purse, the rest stacked in the bag
        // (its count what was added).
        static object Give(GameState state, AccountRecord a, uint code, uint count)
        {
            GameRules rules = state.Rules;
            if (code == rules.Property("code.gold"))
                a.Gold += count;
            else if (code == rules.Property("code.cash"))
                a.Cash += count;
            else if (code == rules.Property("code.subcash"))
                a.SubCash += count;
            else if (code >> 24 == GameState.PetCodeType)
                return state.GivePet(a, code);
            else if (ItemRules.IsEquipment(code))
                return state.GiveItem(a, code, (int)count); // an equipment box: the piece into the bag
            else
                return new { uid = (ulong)state.GiveItem(a, code, (int)count)["uid"], itemCode = code, itemCount = count }; // into the bag's stack
            return new { uid = 0, itemCode = code, itemCount = count };
        }

        // InAppPurchaseStartResult: a store product of the shop, started before the store is asked.
        static object StartPurchase(Call c)
        {
            AccountRecord a = c.Own();
            ShopRow row = c.State.Rules.ShopItem((uint)c.Number(c.Field("shop_item_code")));
            string productId = c.Field("product_id");
            if (row == null || !GameRules.IsRealMoney(row) || row.ProductId != productId || c.State.Rules.Iap(productId) == null)
                throw new Refusal(400, GameErrors.ShopItemUnknown);
            var purchase = new StorePurchase { Idx = c.State.NextPurchaseIdx(), ProductId = productId, ShopItemCode = row.Code, StartUTC = DateTime.UtcNow };
            a.StorePurchases.Add(purchase);
            return new { purchase_idx = purchase.Idx, start_time_utc = purchase.StartUTC };
        }

        // InAppPurchaseFinishResult: the started purchase of the product (by its index, or the last one when none is sent)
        // gives iap_table's goods once, and only with the store's receipt; a finished one answers alreadyComplete.
        static object FinishPurchase(Call c)
        {
            AccountRecord a = c.Own();
            string productId = c.Field("product_id");
            string idx = c.Fields["purchase_idx"] ?? "";
            StorePurchase purchase = idx.Length > 0
                ? a.StorePurchases.Find(p => p.Idx.ToString() == idx && p.ProductId == productId)
                : a.StorePurchases.LastOrDefault(p => p.ProductId == productId && !p.Finished) ?? a.StorePurchases.LastOrDefault(p => p.ProductId == productId);
            if (purchase == null)
                throw new Refusal(400, GameErrors.PurchaseNotStarted);
            if (purchase.Finished)
                return new { purchase_idx = purchase.Idx, items = new object[0], alreadyComplete = 1, recv_time_utc = purchase.FinishUTC };
            if (string.IsNullOrEmpty(c.Fields["signature"]))
                throw new Refusal(400, GameErrors.PurchaseUnpaid);
            IapRow iap = c.State.Rules.Iap(productId);
            purchase.Finished = true;
            purchase.FinishUTC = DateTime.UtcNow;
            a.ShopBuyCounts[purchase.ShopItemCode] = a.ShopBuyCounts.TryGetValue(purchase.ShopItemCode, out int n) ? n + 1 : 1;
            return new { purchase_idx = purchase.Idx, items = new[] { Give(c.State, a, iap.ItemCode, iap.ItemCount) }, alreadyComplete = 0, recv_time_utc = purchase.FinishUTC };
        }
    }
}
