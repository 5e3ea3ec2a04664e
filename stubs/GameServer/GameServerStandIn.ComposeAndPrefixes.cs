// Stand-in for the game server: equipment compose (two pieces at the top enchant into one of the next grade), equipment
// selection boxes bought in a shop (the piece and level picked), a prefix scroll attached to an equipment, prefix scrolls ranked up
// into one of the next grade (rerolled, then confirmed), the account's costumes, supporter cards put into a grade's compose
// stack; answered from GameState in the protocol's JSON shape.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace StandIns
{
    sealed partial class AccountRecord
    {
        // The scroll a rank-up made, rerolled until it is confirmed into the prefix bag (PrefixScroll).
        public JObject PromotedPrefix;
        // ItemInfo of each costume the account owns (costume_table), one a costume group.
        public readonly List<JObject> Costumes = new List<JObject>();
        // The supporter compose stack of each grade (cards put in so far).
        public readonly Dictionary<int, int> ComposeStacks = new Dictionary<int, int>();
    }

    sealed partial class GameState
    {
        public ulong NewItemId() => ++lastItemId;

        public JObject GiveCostume(AccountRecord account, uint code)
        {
            var costume = new JObject { ["uid"] = NewItemId(), ["itemCode"] = code, ["itemCount"] = 1, ["level"] = 1, ["slot"] = -1 };
            account.Costumes.Add(costume);
            return costume;
        }
    }

    public static partial class GameServerStandIn
    {
        static readonly (string method, string path, Func<Call, object> answer)[] composeAndPrefixesRoutes =
        {
            ("POST", "/game/accounts/{account}/items/compose", ComposeEquipment),
            ("POST", "/game/accounts/{account}/avatars/{avatar}/shop/selection_equipments", BuySelectionEquipment),
            ("PUT", "/game/accounts/{account}/items/{item}/prefixes", AttachPrefix),
            ("PUT", "/game/accounts/{account}/prefixes/rankup", RankUpPrefixes),
            ("PUT", "/game/accounts/{account}/prefixes/{prefix}/reroll", RerollPrefix),
            ("PUT", "/game/accounts/{account}/prefixes/{prefix}/confirm", ConfirmPrefix),
            ("GET", "/game/accounts/{account}/costumes", c => new { list = c.Own().Costumes }),
            ("POST", "/game/accounts/{account}/supporters/compose", ComposeSupporters),
        };

        // A test's own call: an equipment put in the avatar's bag at an enchant, as if enhanced over many days, or a consumable's count.
        public static void GiveItemForTest(string avatarName, uint code, int enchant, int count = 1)
        {
            lock (gate)
            {
                JObject item = state.GiveItem(state.Accounts.First(x => x.Avatars.Any(v => v.Name == avatarName)), code, count);
                if (ItemRules.IsEquipment(code))
                    item["enchant"] = enchant;
            }
        }

        // The compose popup's tabs: main weapons, sub weapons, gear, accessories.
        static int ComposeCategory(byte type) => type <= 75 ? 0 : type <= 84 ? 1 : type <= 104 ? 2 : 3;

        // equipshop_price_table's row of a level: the compose price (gold) or shards (shard) of a target grade.
        static uint ComposeCost(int level, int targetGrade, string kind) =>
            (uint?)ItemRules.Rows("tables/equipshop_price_table", "equipshop_price_template").FirstOrDefault(r => (int)r.Attribute("level") == level)
                ?.Attribute(kind + "_" + (targetGrade switch { 2 => "master", 3 => "relic", _ => "legend" }) + "_compose") ?? 0;

        // ComposeEquipmentResult: two unlocked bag equipments of one grade (below legend) and one category, both at the top enchant
        // (the last row of equip_enhance_table), become one equipment of the next grade and that category, at the lower level;
        // gold (the price at the lower level) and each piece's shards of its part are taken. cost is the gold left, shard1 and
        // shard2 the shard stacks after.
        static object ComposeEquipment(Call c)
        {
            AccountRecord a = c.Own();
            JObject first = BagItem(a, c.Number(c.Field("item_id1"))), second = BagItem(a, c.Number(c.Field("item_id2")));
            var row1 = ItemRules.Equip((uint)first["itemCode"]);
            var row2 = ItemRules.Equip((uint)second["itemCode"]);
            int top = Enumerable.Range(0, 100).Last(i => i == 0 || ItemRules.Enhance(i) != null);
            if (first == second || row1 == null || row2 == null || row1.grade != row2.grade || row1.grade >= 4 || ComposeCategory(row1.type) != ComposeCategory(row2.type)
                || new[] { first, second }.Any(i => (int)i["lockState"] != 0 || (int)i["enchant"] < top))
                throw new Refusal(400, GameErrors.NotComposable);
            int grade = row1.grade + 1, category = ComposeCategory(row1.type);
            var results = ItemRules.Equips.Where(r => r.grade == grade && ComposeCategory(r.type) == category).ToList();
            if (results.Count == 0)
                throw new Refusal(400, GameErrors.NotComposable);
            int level = Math.Min((int)first["level"], (int)second["level"]);
            uint gold = ComposeCost(level, grade, "price");
            uint shardCode = c.State.Rules.Property(category <= 1 ? "code.weapon.shard" : category == 2 ? "code.armor.shard" : "code.accessory.shard");
            int shards = (int)(ComposeCost((int)first["level"], grade, "shard") + ComposeCost((int)second["level"], grade, "shard"));
            JObject stack = a.Bag.Find(i => (uint)i["itemCode"] == shardCode) ?? new JObject { ["uid"] = 0, ["itemCode"] = shardCode, ["itemCount"] = 0 };
            if (a.Gold < gold)
                throw new Refusal(400, GameErrors.NotEnoughGold);
            if ((int)stack["itemCount"] < shards)
                throw new Refusal(400, GameErrors.NotEnoughShards);
            a.Gold -= gold;
            stack["itemCount"] = (int)stack["itemCount"] - shards;
            a.Bag.Remove(first);
            a.Bag.Remove(second);
            JObject reward = c.State.GiveItem(a, results[chance.Next(results.Count)].code, 1);
            reward["level"] = level;
            return new { shard1 = stack, shard2 = stack, reward, cost = a.Gold };
        }

        // ShopItemResult: a shop's equipment selection box (its target a consumable whose effect codes are the equip_selection_table
        // group and the level range), paid as the shop item asks; the piece of that group and equipment type is given at the level picked.
        static object BuySelectionEquipment(Call c)
        {
            AccountRecord a = c.Own();
            c.Avatar();
            ShopRow row = c.State.Rules.ShopItem((uint)c.Number(c.Field("item_code")));
            int payment = (int)c.Number(c.Field("payment_type"));
            var box = row == null ? null : ItemRules.Rows("tables/consumable_item_table", "consumable_item_template").FirstOrDefault(r => (uint)r.Attribute("consumable_item_code") == row.Target);
            if (box == null || payment != row.Payment || (string)box.Attribute("effect_code_1") != c.Field("group_code"))
                throw new Refusal(400, GameErrors.ShopItemUnknown);
            if (c.Number(c.Field("cost")) != row.Cost)
                throw new Refusal(400, GameErrors.ShopPriceChanged);
            int level = (int)c.Number(c.Field("level"));
            var piece = ItemRules.Rows("tables/equip_selection_table", "equip_selection_template")
                .FirstOrDefault(r => (string)r.Attribute("group_id") == c.Field("group_code") && (string)r.Attribute("equip_type") == c.Field("type"));
            if (piece == null || level < (int)box.Attribute("effect_code_2") || level > (int)box.Attribute("effect_code_3"))
                throw new Refusal(400, GameErrors.BadRequest);
            if (a.Bag.Count(i => ItemRules.IsEquipment((uint)i["itemCode"])) >= BagSize(c.State, a))
                throw new Refusal(400, GameErrors.InventoryFull);
            Pay(a, payment, row.Cost);
            JObject item = c.State.GiveItem(a, (uint)piece.Attribute("reward_id"), 1);
            item["level"] = level;
            return new { item };
        }

        // ItemInfo: a scroll of the prefix bag attached to an empty prefix slot (0 or 1) of an equipment, worn or in the bag;
        // the scroll is used up.
        static object AttachPrefix(Call c)
        {
            AccountRecord a = c.Own();
            ulong id = c.Number(c.Path["item"]), prefixId = c.Number(c.Field("prefix_id"));
            JObject item = a.Bag.Concat(a.Avatars.SelectMany(v => v.Equipments)).FirstOrDefault(i => (ulong)i["uid"] == id) ?? throw new Refusal(404, GameErrors.ItemNotFound);
            JObject scroll = a.Prefixes.Find(p => (ulong)p["prefixId"] == prefixId) ?? throw new Refusal(404, GameErrors.ItemNotFound);
            int slot = (int)c.Number(c.Field("slot"));
            if (!ItemRules.IsEquipment((uint)item["itemCode"]) || slot > 1 || ((uint?)item["prefixCode" + (slot + 1)] ?? 0) != 0)
                throw new Refusal(400, GameErrors.PrefixSlotFilled);
            a.Prefixes.Remove(scroll);
            item["prefixCode" + (slot + 1)] = scroll["itemCode"];
            item["blessed" + (slot + 1)] = scroll["blessed"];
            return item;
        }

        // Gold of a rank-up from a grade, as PrefixRankUpCostRate.getCost: 5000 x the grade's rate x 5.
        static uint PrefixRankUpGold(int grade) => (uint)(5000 * 5 * (grade switch { 1 => 0.5, 2 => 2, 3 => 8, 4 => 20, _ => 0 }));

        // A prefix of prefix_table's grade, another than the one it has when there is another.
        static uint RandomPrefix(int grade, uint other)
        {
            var codes = ItemRules.Rows("tables/prefix_table", "prefix_template").Where(r => (int)r.Attribute("grade") == grade).Select(r => (uint)r.Attribute("prefix_code")).ToList();
            if (codes.Count > 1)
                codes.Remove(other);
            return codes.Count == 0 ? 0 : codes[chance.Next(codes.Count)];
        }

        // PrefixRankupResult: two or more scrolls of the prefix bag of one grade (below legend), as the rank-up field sends them,
        // become one scroll of the next grade for its gold (gold: what is left); the new scroll waits for the player's reroll or confirm.
        static object RankUpPrefixes(Call c)
        {
            AccountRecord a = c.Own();
            int grade = (int)c.Number(c.Field("grade"));
            var ids = (c.Fields.GetValues("prefixes[]") ?? new string[0]).Select(c.Number).Distinct().ToList();
            var scrolls = ids.Select(id => a.Prefixes.Find(p => (ulong)p["prefixId"] == id) ?? throw new Refusal(404, GameErrors.ItemNotFound)).ToList();
            uint code = RandomPrefix(grade + 1, 0);
            if (scrolls.Count < 2 || grade >= 4 || code == 0 || scrolls.Any(p => ItemRules.PrefixGrade((uint)p["itemCode"]) != grade))
                throw new Refusal(400, GameErrors.PrefixNotRankable);
            GameState.Spend(ref a.Gold, PrefixRankUpGold(grade), GameErrors.NotEnoughGold);
            a.Prefixes.RemoveAll(scrolls.Contains);
            a.PromotedPrefix = new JObject { ["prefixId"] = c.State.NewItemId(), ["itemCode"] = code, ["blessed"] = 0 };
            return new { prefix = a.PromotedPrefix, gold = a.Gold };
        }

        static JObject PromotedPrefix(Call c)
        {
            AccountRecord a = c.Own();
            return a.PromotedPrefix != null && (ulong)a.PromotedPrefix["prefixId"] == c.Number(c.Path["prefix"]) ? a.PromotedPrefix : throw new Refusal(404, GameErrors.ItemNotFound);
        }

        // PrefixRerollResult: the waiting scroll turned into another prefix of its grade, for cost.prefix_reroll_<grade> in cash (cash: what is left).
        static object RerollPrefix(Call c)
        {
            JObject scroll = PromotedPrefix(c);
            AccountRecord a = c.Session;
            int grade = ItemRules.PrefixGrade((uint)scroll["itemCode"]);
            GameState.Spend(ref a.Cash, c.State.Rules.Property("cost.prefix_reroll_" + grade), GameErrors.NotEnoughCash);
            scroll["itemCode"] = RandomPrefix(grade, (uint)scroll["itemCode"]);
            return new { prefix = scroll, cash = a.Cash };
        }

        // PublicResult: the waiting scroll put in the prefix bag.
        static object ConfirmPrefix(Call c)
        {
            JObject scroll = PromotedPrefix(c);
            c.Session.Prefixes.Add(scroll);
            c.Session.PromotedPrefix = null;
            return new { result = 0 };
        }

        // A test's own call: spare cards of one of the account's supporters (its group in npc_table), as summons would give them.
        public static void GiveSupporterCardsForTest(string avatarName, int group, int count)
        {
            lock (gate)
            {
                JObject supporter = state.Accounts.First(x => x.Avatars.Any(v => v.Name == avatarName)).Supporters.First(s => ((uint)s["npcCode"] >> 8 & 0xFFFF) == group);
                supporter["cardCount"] = (int)supporter["cardCount"] + count;
            }
        }

        // ComposeResult: spare cards of the account's supporters put into a grade's compose stack (up to the grade's need_supporter_card of
        // supporter_compose_table, its rows from Normal up), each card for the row's gold and need_attribute essences of the
        // supporter's element (consumables 9<<24 | 5<<16 | element). gold is what is left, point the stack.
        static object ComposeSupporters(Call c)
        {
            AccountRecord a = c.Own();
            int grade = (int)c.Number(c.Field("grade"));
            var row = ItemRules.Rows("tables/supporter_compose_table", "supporter_compose_template").ElementAtOrDefault(grade - 1) ?? throw new Refusal(400, GameErrors.BadRequest);
            var groups = (c.Fields.GetValues("supporters[]") ?? new string[0]).Select(c.Number).ToList();
            var amounts = (c.Fields.GetValues("amounts[]") ?? new string[0]).Select(c.Number).ToList();
            if (groups.Count == 0 || groups.Count != amounts.Count)
                throw new Refusal(400, GameErrors.BadRequest);
            var picked = groups.Select((g, i) => (supporter: a.Supporters.Find(s => ((uint)s["npcCode"] >> 8 & 0xFFFF) == g) ?? throw new Refusal(404, GameErrors.BadRequest), amount: (int)amounts[i])).ToList();
            int stack = a.ComposeStacks.TryGetValue(grade, out int held) ? held : 0, cards = picked.Sum(p => p.amount);
            if (picked.Any(p => p.amount <= 0 || (int)p.supporter["cardCount"] < p.amount) || stack + cards > (int)row.Attribute("need_supporter_card"))
                throw new Refusal(400, GameErrors.NotComposable);
            uint gold = (uint)(cards * (int)row.Attribute("price_for_one_card"));
            var npcs = ItemRules.Rows("tables/npc_table", "npc_template").ToDictionary(r => (uint)r.Attribute("npc_code"), r => (int?)r.Attribute("monster_element_type") ?? 0);
            var essences = picked.GroupBy(p => 151322624u + (uint)npcs.GetValueOrDefault((uint)p.supporter["npcCode"])).Select(e => (code: e.Key, need: e.Sum(p => p.amount) * (int)row.Attribute("need_attribute"))).ToList();
            JObject Stack(uint code) => a.Bag.Find(i => (uint)i["itemCode"] == code);
            if (essences.Any(e => ((int?)Stack(e.code)?["itemCount"] ?? 0) < e.need))
                throw new Refusal(400, GameErrors.NotEnoughMaterials);
            GameState.Spend(ref a.Gold, gold, GameErrors.NotEnoughGold);
            foreach (var (code, need) in essences)
                Stack(code)["itemCount"] = (int)Stack(code)["itemCount"] - need;
            foreach (var (supporter, amount) in picked)
                supporter["cardCount"] = (int)supporter["cardCount"] - amount;
            a.ComposeStacks[grade] = stack + cards;
            return new { gold = a.Gold, point = stack + cards, compose_event = 0 };
        }
    }
}
