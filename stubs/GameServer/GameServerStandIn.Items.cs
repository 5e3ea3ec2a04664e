// Stand-in for the game server: the account's bag (equipments and consumables), equipping on an avatar, use, lock, sell,
// bag expansion, enchant, myth options, the prefix bag and the equipment and supporter catalogs; answered from GameState in the protocol's JSON shape.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace StandIns
{
    sealed partial class AccountRecord
    {
        // ItemInfo of each item in the bag (not worn): equipments one a row, consumables stacked by itemCount.
        public readonly List<JObject> Bag = new List<JObject>();
        public uint EquipExpandCount;
        // PrefixScroll of each prefix scroll in the prefix bag.
        public readonly List<JObject> Prefixes = new List<JObject>();
        public uint PrefixExpandCount;
        // Every equipment the account has had, for the equipment catalog.
        public readonly SortedSet<uint> Catalog = new SortedSet<uint>();
    }

    sealed partial class GameState
    {
        ulong lastItemId;

        public JObject GivePrefix(AccountRecord account, uint code)
        {
            var scroll = new JObject { ["prefixId"] = ++lastItemId, ["itemCode"] = code, ["blessed"] = 0 };
            account.Prefixes.Add(scroll);
            return scroll;
        }

        // A new item in the account's bag: equipment at level 1 of its table's grade, or the stack of a consumable grown.
        public JObject GiveItem(AccountRecord account, uint code, int count)
        {
            if (ItemRules.IsEquipment(code))
                account.Catalog.Add(code);
            JObject stack = ItemRules.IsEquipment(code) ? null : account.Bag.Find(i => (uint)i["itemCode"] == code);
            if (stack != null)
            {
                stack["itemCount"] = (int)stack["itemCount"] + count;
                return stack;
            }
            var item = new JObject
            {
                ["uid"] = ++lastItemId, ["itemCode"] = code, ["itemCount"] = count, ["level"] = 1, ["lockState"] = 0,
                ["rarity"] = ItemRules.Equip(code)?.grade ?? 0, ["enchant"] = 0, ["slot"] = -1,
            };
            // A mythic equipment comes with the first myth option of its category (optionCode4, EquipmentItem.options[3]).
            if (ItemRules.Equip(code)?.grade == 5)
                item["optionCode4"] = ItemRules.MythOptions(ItemRules.Equip(code).type).FirstOrDefault(o => o.Rate == 0)?.Code ?? 0;
            account.Bag.Add(item);
            return item;
        }
    }

    // The rows of the client's own tables that the item rules read: equip_table, player_table, equip_enhance_table,
    // prefix_table, item_myth_option_table and myth_option_enhance_table.
    static class ItemRules
    {
        public sealed record EquipRow(uint code, byte type, byte grade);

        static readonly Lazy<Dictionary<uint, EquipRow>> equips = new Lazy<Dictionary<uint, EquipRow>>(() =>
            Rows("tables/equip_table", "equip_template").Select(r => new EquipRow((uint)r.Attribute("equip_code"), (byte)(int)r.Attribute("equip_type"), (byte)(int)r.Attribute("item_grade")))
                .ToDictionary(r => r.code));
        static readonly Lazy<Dictionary<uint, (byte main, byte sub)>> weapons = new Lazy<Dictionary<uint, (byte, byte)>>(() =>
            Rows("tables/player_table", "player_template").ToDictionary(r => (uint)r.Attribute("player_code"), r => ((byte)(int)r.Attribute("weapon_type"), (byte)(int)r.Attribute("subweapon_type"))));

        public sealed record EnhanceRow(float Shard, float[] GoldByGrade)
        {
            public float Gold(int grade) => grade >= 1 && grade <= GoldByGrade.Length ? GoldByGrade[grade - 1] : 0;
        }

        static readonly Lazy<Dictionary<int, EnhanceRow>> enhances = new Lazy<Dictionary<int, EnhanceRow>>(() =>
            Rows("tables/equip_enhance_table", "equip_enhance_template").ToDictionary(r => (int)r.Attribute("index"), r => new EnhanceRow((float)r.Attribute("shard_base"),
                new[] { "normal", "masterpiece", "artifact", "legend", "mythic" }.Select(g => (float)r.Attribute("gold_base_" + g)).ToArray())));

        static readonly Lazy<Dictionary<uint, int>> prefixGrades = new Lazy<Dictionary<uint, int>>(() =>
            Rows("tables/prefix_table", "prefix_template").ToDictionary(r => (uint)r.Attribute("prefix_code"), r => (int)r.Attribute("grade")));

        public static int PrefixGrade(uint code) => prefixGrades.Value.TryGetValue(code, out int grade) ? grade : 0;

        public static EnhanceRow Enhance(int enchant) => enhances.Value.TryGetValue(enchant, out var row) ? row : null;

        public sealed record MythRow(uint Code, uint Category, uint Group, uint Rate, uint Material1, int Amount1, uint Material2, int Amount2, uint Gold);

        static readonly Lazy<List<MythRow>> myths = new Lazy<List<MythRow>>(() => Rows("tables/item_myth_option_table", "item_myth_option_template")
            .Select(r => new MythRow((uint)r.Attribute("info_equip_option_code"), (uint)r.Attribute("equip_category"), (uint)r.Attribute("group_id"), (uint)r.Attribute("addition_rate"),
                (uint)r.Attribute("addition_material1"), (int)r.Attribute("material_amount1"), (uint)r.Attribute("addition_material2"), (int)r.Attribute("material_amount2"), (uint)r.Attribute("gold_cost"))).ToList());
        static readonly Lazy<Dictionary<uint, uint>> mythChances = new Lazy<Dictionary<uint, uint>>(() =>
            Rows("tables/myth_option_enhance_table", "myth_option_enhance_template").ToDictionary(r => (uint)r.Attribute("info_id"), r => (uint)r.Attribute("info_enhance_rate")));

        // The myth options of an equipment type's category (1 weapons, 2 gear, 3 accessories), in table order.
        public static IEnumerable<MythRow> MythOptions(byte type) => myths.Value.Where(m => m.Category == (type <= 84 ? 1u : type <= 104 ? 2u : 3u));

        public static MythRow Myth(uint code) => myths.Value.Find(m => m.Code == code);

        // The tier after the option's own in its group (MythOptionTable.getNextTemplateGroup), none at the top.
        public static MythRow NextMyth(uint code)
        {
            var row = Myth(code);
            var group = row == null ? new List<MythRow>() : myths.Value.Where(m => m.Group == row.Group).ToList();
            int at = group.IndexOf(row);
            return at >= 0 && at + 1 < group.Count ? group[at + 1] : null;
        }

        // myth_option_enhance_table's chance, in percent, of a step up from the tier.
        public static uint MythChance(uint rate) => mythChances.Value.TryGetValue(rate, out uint chance) ? chance : 0;

        public static bool IsEquipment(uint code) => code >> 24 == 2;

        public static EquipRow Equip(uint code) => equips.Value.TryGetValue(code, out var row) ? row : null;

        public static IEnumerable<EquipRow> Equips => equips.Value.Values;

        // As EquipSlot.getEquipSlot: weapons by hand, gear and accessories by their type; rings may take either ring slot.
        public static int[] Slots(byte type) => type switch
        {
            >= 1 and <= 75 => new[] { 0 },
            >= 81 and <= 84 => new[] { 1 },
            >= 101 and <= 104 => new[] { type - 99 },
            121 => new[] { 6 },
            122 => new[] { 7 },
            123 => new[] { 8, 9 },
            _ => new int[0],
        };

        // As EquipmentItem.canEquip: gear and accessories fit every job, weapons only the job's own types.
        public static bool CanEquip(uint playerCode, byte type) =>
            type > 100 || (weapons.Value.TryGetValue(playerCode, out var w) && (type == w.main || type == w.sub));

        // As Inventory.getSellGoldAmount: 10 a level, times the grade's rate.
        public static uint SellGold(int level, byte grade) =>
            (uint)Math.Round(10f * level * grade switch { 1 => 1f, 2 => 1.2f, 3 => 1.5f, 4 => 3f, 5 => 6f, _ => 0f });

        internal static IEnumerable<XElement> Rows(string asset, string row)
        {
            string text = Resources.Load<TextAsset>(asset)?.text;
            return text == null ? Enumerable.Empty<XElement>() : XDocument.Parse(text).Root.Elements(row);
        }
    }

    public static partial class GameServerStandIn
    {
        static readonly (string method, string path, Func<Call, object> answer)[] itemRoutes =
        {
            ("GET", "/game/accounts/{account}/inventory", Inventory),
            ("PUT", "/game/accounts/{account}/inventory/expand", ExpandInventory),
            ("PUT", "/game/accounts/{account}/avatars/{avatar}/equipments", Equip),
            ("DELETE", "/game/accounts/{account}/avatars/{avatar}/equipments/{item}", Unequip),
            ("PUT", "/game/accounts/{account}/items/{item}/use", UseItem),
            ("PUT", "/game/accounts/{account}/items/sell_by_grade", SellByGrade),
            ("PUT", "/game/accounts/{account}/items/{item}/lock", LockItem),
            ("PUT", "/game/accounts/{account}/items/{item}/sell", SellItem),
            ("PUT", "/game/accounts/{account}/items/{item}/enchant", Enchant),
            // The equipment catalog, and the supporter catalog: the groups of the supporters held.
            ("GET", "/game/accounts/{account}/catalog", c => new { list = c.Own().Catalog.Select(code => new { dataCode = code, supporterId = 0, hasReward = HasCatalogReward(c.Own(), code) ? 1 : 0 })
                .Concat(c.Own().Supporters.Select(s => (int)((uint)s["npcCode"] >> 8 & 0xFFFF)).Distinct().Select(g => new { dataCode = 0u, supporterId = g, hasReward = 0 })).ToList() }),
            ("PUT", "/game/accounts/{account}/items/{item}/myth/option", MythChangeOption),
            ("PUT", "/game/accounts/{account}/items/{item}/myth/amplification", MythAmplification),
            ("GET", "/game/accounts/{account}/prefixes", c => new { list = c.Own().Prefixes }),
            ("DELETE", "/game/accounts/{account}/prefixes/{prefix}", SellPrefix),
            ("PUT", "/game/accounts/{account}/prefixes/expand", ExpandPrefixes),
        };

        // A test's own call: the avatar's fatigue set, as if it had been spent in battles.
        public static void SetFatigueForTest(string avatarName, int fatigue)
        {
            lock (gate)
                state.Accounts.SelectMany(a => a.Avatars).First(v => v.Name == avatarName).Fatigue = (ushort)fatigue;
        }

        // A test's own call: the account's bag filled up to its size with copies of an equipment.
        public static void FillBagForTest(string avatarName, uint code)
        {
            lock (gate)
            {
                AccountRecord a = state.Accounts.First(x => x.Avatars.Any(v => v.Name == avatarName));
                while (a.Bag.Count(i => ItemRules.IsEquipment((uint)i["itemCode"])) < BagSize(state, a))
                    state.GiveItem(a, code, 1);
            }
        }

        static uint BagSize(GameState s, AccountRecord a) => s.Rules.Property("count.inventory.equip") + a.EquipExpandCount * s.Rules.Property("amount.equip.expand");

        static JObject BagItem(AccountRecord a, ulong id) => a.Bag.Find(i => (ulong)i["uid"] == id) ?? throw new Refusal(404, GameErrors.ItemNotFound);

        // InventoryInfo: the bag's consumables and equipments.
        static object Inventory(Call c)
        {
            AccountRecord a = c.Own();
            return new
            {
                items = a.Bag.Where(i => !ItemRules.IsEquipment((uint)i["itemCode"])).ToList(),
                equipments = a.Bag.Where(i => ItemRules.IsEquipment((uint)i["itemCode"])).ToList(),
            };
        }

        // ExpandInventoryResult: one more step of amount.equip.expand, paid in cash as InventoryController.gevBuyInvenSlot prices it.
        static object ExpandInventory(Call c) => Expand(c, ref c.Own().EquipExpandCount, "cost.equip.expand.ratio");

        // One more step of a bag, up to count.max.equip.expand, for cash: the ratio times the step.
        static object Expand(Call c, ref uint count, string ratioKey)
        {
            AccountRecord a = c.Own();
            GameRules rules = c.State.Rules;
            if (count >= rules.Property("count.max.equip.expand"))
                throw new Refusal(400, GameErrors.ExpandMax);
            uint cost = rules.Property(ratioKey) * (count + 1);
            GameState.Spend(ref a.Cash, cost, GameErrors.NotEnoughCash);
            count++;
            return new { cost };
        }

        // EquipResult: each bag item put on in its slot; what the slot held goes back to the bag (unequips).
        static object Equip(Call c)
        {
            AvatarRecord avatar = c.Avatar();
            return PutOn(c.Session, c.Field("equips"), type => ItemRules.CanEquip(avatar.PlayerCode, type),
                slot => avatar.Equipments.Find(e => (int)e["slot"] == slot), e => avatar.Equipments.Remove(e), avatar.Equipments.Add);
        }

        // The bag items asked for put on a wearer in their slots, where it may wear their type; what a slot held goes back to the bag.
        static object PutOn(AccountRecord a, string asked, Func<byte, bool> wears, Func<int, JObject> inSlot, Action<JObject> takeOff, Action<JObject> putOn)
        {
            var equips = new List<object>();
            var unequips = new List<ulong>();
            foreach (JObject want in JArray.Parse(asked).Cast<JObject>())
            {
                JObject item = BagItem(a, (ulong)want["itemId"]);
                int slot = (int)want["slot"];
                var row = ItemRules.Equip((uint)item["itemCode"]) ?? throw new Refusal(400, GameErrors.CannotEquip);
                if (!ItemRules.Slots(row.type).Contains(slot) || !wears(row.type))
                    throw new Refusal(400, GameErrors.CannotEquip);
                JObject worn = inSlot(slot);
                if (worn != null)
                {
                    takeOff(worn);
                    worn["slot"] = -1;
                    a.Bag.Add(worn);
                    unequips.Add((ulong)worn["uid"]);
                }
                a.Bag.Remove(item);
                item["slot"] = slot;
                putOn(item);
                equips.Add(new { itemId = (ulong)item["uid"], slot });
            }
            return new { equips, unequips };
        }

        // ItemBase of the item taken off into the bag, which must have room for it. A supporter has no avatar id (0, as
        // EquipController.reqUnEquip sends it): the item comes off the account's supporter that wears it.
        static object Unequip(Call c)
        {
            bool supporter = c.Number(c.Path["avatar"]) == 0;
            AvatarRecord avatar = supporter ? null : c.Avatar();
            AccountRecord a = c.Own();
            ulong id = c.Number(c.Path["item"]);
            JObject worn = (supporter ? a.Supporters.SelectMany(s => s["equipments"]).Cast<JObject>() : avatar.Equipments).FirstOrDefault(e => (ulong)e["uid"] == id) ?? throw new Refusal(404, GameErrors.ItemNotFound);
            if (a.Bag.Count(i => ItemRules.IsEquipment((uint)i["itemCode"])) >= BagSize(c.State, a))
                throw new Refusal(400, GameErrors.InventoryFull);
            if (supporter)
                worn.Remove();
            else
                avatar.Equipments.Remove(worn);
            worn["slot"] = -1;
            a.Bag.Add(worn);
            return new { itemId = id, itemDataCode = (uint)worn["itemCode"] };
        }

        // One of a consumable used: a fatigue candy (code.fatigue) gives the selected avatar its level's full fatigue on top.
        static object UseItem(Call c)
        {
            AccountRecord a = c.Own();
            JObject item = BagItem(a, c.Number(c.Path["item"]));
            if (ItemRules.IsEquipment((uint)item["itemCode"]) || (int)item["itemCount"] <= 0)
                throw new Refusal(400, GameErrors.CannotUse);
            if ((uint)item["itemCode"] == c.State.Rules.Property("code.fatigue"))
            {
                AvatarRecord avatar = a.Avatars.Find(v => v.Id == a.SelectedAvatarId) ?? throw new Refusal(404, GameErrors.AvatarNotFound);
                c.State.RefillFatigue(avatar);
                uint max = c.State.Rules.MaxFatigue(avatar.Level);
                if (avatar.Fatigue >= max)
                    throw new Refusal(400, GameErrors.FatigueFull);
                avatar.Fatigue = (ushort)(avatar.Fatigue + max);
            }
            item["itemCount"] = (int)item["itemCount"] - 1;
            if ((int)item["itemCount"] == 0)
                a.Bag.Remove(item);
            return new { };
        }

        // An equipment, worn or in the bag, locked (state 1) or unlocked (0): a locked one is never sold.
        static object LockItem(Call c)
        {
            AccountRecord a = c.Own();
            ulong id = c.Number(c.Path["item"]);
            JObject item = a.Bag.Concat(a.Avatars.SelectMany(v => v.Equipments)).FirstOrDefault(i => (ulong)i["uid"] == id) ?? throw new Refusal(404, GameErrors.ItemNotFound);
            int lockState = (int)c.Number(c.Field("state"));
            if (!ItemRules.IsEquipment((uint)item["itemCode"]) || lockState > 1)
                throw new Refusal(400, GameErrors.BadRequest);
            item["lockState"] = lockState;
            return new { result = lockState };
        }

        // One bag equipment sold; PublicResult's result is the gold it gave.
        static object SellItem(Call c)
        {
            AccountRecord a = c.Own();
            JObject item = BagItem(a, c.Number(c.Path["item"]));
            if (!ItemRules.IsEquipment((uint)item["itemCode"]))
                throw new Refusal(400, GameErrors.BadRequest);
            if ((int)item["lockState"] != 0)
                throw new Refusal(400, GameErrors.ItemLocked);
            uint gold = ItemRules.SellGold((int)item["level"], (byte)(int)item["rarity"]);
            a.Bag.Remove(item);
            a.Gold += gold;
            return new { result = gold };
        }

        // EnchantEquipmentResult: one enchant step of an equipment, worn or in the bag, paid as equip_enhance_table's row of its
        // enchant asks (ItemEnhanceCostRate): shards of its part (weapon, armor or accessory) and gold by its grade, times its level.
        static object Enchant(Call c)
        {
            AccountRecord a = c.Own();
            ulong id = c.Number(c.Path["item"]);
            JObject item = a.Bag.Concat(a.Avatars.SelectMany(v => v.Equipments)).FirstOrDefault(i => (ulong)i["uid"] == id) ?? throw new Refusal(404, GameErrors.ItemNotFound);
            var row = ItemRules.Enhance((int)item["enchant"]);
            if (!ItemRules.IsEquipment((uint)item["itemCode"]) || row == null || ItemRules.Enhance((int)item["enchant"] + 1) == null)
                throw new Refusal(400, GameErrors.EnchantMax);
            int level = (int)item["level"];
            uint gold = (uint)Math.Round(row.Gold((int)item["rarity"]) * level), shards = (uint)Math.Round(row.Shard * level);
            uint part = ((uint)item["itemCode"] >> 16) & 0xFF;
            uint shardCode = c.State.Rules.Property(part <= 3 ? "code.weapon.shard" : part <= 7 ? "code.armor.shard" : "code.accessory.shard");
            JObject shard = a.Bag.Find(i => (uint)i["itemCode"] == shardCode);
            if (a.Gold < gold)
                throw new Refusal(400, GameErrors.NotEnoughGold);
            if (shards > 0 && (shard == null || (int)shard["itemCount"] < shards))
                throw new Refusal(400, GameErrors.NotEnoughShards);
            a.Gold -= gold;
            if (shard != null)
                shard["itemCount"] = (int)shard["itemCount"] - (int)shards;
            item["enchant"] = (int)item["enchant"] + 1;
            return new { uid = id, shardId = shard == null ? 0 : (ulong)shard["uid"], shard_cost = shards, gold_cost = gold };
        }

        static readonly System.Random chance = new System.Random();

        // A mythic equipment, worn or in the bag.
        static JObject MythItem(AccountRecord a, ulong id)
        {
            JObject item = a.Bag.Concat(a.Avatars.SelectMany(v => v.Equipments)).FirstOrDefault(i => (ulong)i["uid"] == id) ?? throw new Refusal(404, GameErrors.ItemNotFound);
            if (ItemRules.Equip((uint)item["itemCode"])?.grade != 5 || ItemRules.Myth((uint?)item["optionCode4"] ?? 0) == null)
                throw new Refusal(400, GameErrors.NotMythic);
            return item;
        }

        // Takes the myth row's two materials from the bag; the counts left are what the answer carries (DialogMythOptionPopup.decreaseMaterial).
        static (int left1, int left2) TakeMaterials(AccountRecord a, ItemRules.MythRow row)
        {
            int Left(uint code) => (int?)a.Bag.Find(i => (uint)i["itemCode"] == code)?["itemCount"] ?? 0;
            if (Left(row.Material1) < row.Amount1 || Left(row.Material2) < row.Amount2)
                throw new Refusal(400, GameErrors.NotEnoughMaterials);
            foreach (var (code, amount) in new[] { (row.Material1, row.Amount1), (row.Material2, row.Amount2) })
            {
                JObject stack = a.Bag.Find(i => (uint)i["itemCode"] == code);
                if (stack != null)
                    stack["itemCount"] = (int)stack["itemCount"] - amount;
            }
            return (Left(row.Material1), Left(row.Material2));
        }

        // MythChangeOptionResult: the item's myth option changed to the first tier of another group of its category, for
        // cost.gear.transcend.option.change.cash and that option's materials; cash is what is left.
        static object MythChangeOption(Call c)
        {
            AccountRecord a = c.Own();
            JObject item = MythItem(a, c.Number(c.Path["item"]));
            var want = ItemRules.Myth((uint)c.Number(c.Field("option_code")));
            var now = ItemRules.Myth((uint)item["optionCode4"]);
            byte type = ItemRules.Equip((uint)item["itemCode"]).type;
            if (want == null || want.Rate != 0 || want.Group == now.Group || !ItemRules.MythOptions(type).Contains(want))
                throw new Refusal(400, GameErrors.BadRequest);
            uint cost = c.State.Rules.Property("cost.gear.transcend.option.change.cash");
            if (a.Cash < cost)
                throw new Refusal(400, GameErrors.NotEnoughCash);
            var (left1, left2) = TakeMaterials(a, want);
            a.Cash -= cost;
            item["optionCode4"] = want.Code;
            return new { option = want.Code, cash = a.Cash, materialCode1 = want.Material1, materialCount1 = left1, materialCode2 = want.Material2, materialCount2 = left2 };
        }

        // MythAmplificationResult: one try at the next tier of the item's myth option, for its gold and materials, with the
        // chance of myth_option_enhance_table; result 1 when it rose. Gold is what is left.
        static object MythAmplification(Call c)
        {
            AccountRecord a = c.Own();
            JObject item = MythItem(a, c.Number(c.Path["item"]));
            var now = ItemRules.Myth((uint)item["optionCode4"]);
            var next = ItemRules.NextMyth(now.Code) ?? throw new Refusal(400, GameErrors.MythMax);
            if (a.Gold < next.Gold)
                throw new Refusal(400, GameErrors.NotEnoughGold);
            var (left1, left2) = TakeMaterials(a, next);
            a.Gold -= next.Gold;
            bool rose = chance.Next(100) < ItemRules.MythChance(now.Rate);
            if (rose)
                item["optionCode4"] = next.Code;
            return new
            {
                result = rose ? 1 : 0, option = (uint)item["optionCode4"], point = 0, gold = a.Gold, materialCode1 = next.Material1, materialCount1 = left1,
                materialCode2 = next.Material2, materialCount2 = left2, blessCode = 0, blessCount = 0,
            };
        }

        // PrefixSellResult: a scroll of the prefix bag sold for its grade's price (cost.prefix_sell_<grade>, PrefixData.getPrefixPrice).
        static object SellPrefix(Call c)
        {
            AccountRecord a = c.Own();
            ulong id = c.Number(c.Path["prefix"]);
            JObject scroll = a.Prefixes.Find(p => (ulong)p["prefixId"] == id) ?? throw new Refusal(404, GameErrors.ItemNotFound);
            a.Prefixes.Remove(scroll);
            a.Gold += c.State.Rules.Property("cost.prefix_sell_" + ItemRules.PrefixGrade((uint)scroll["itemCode"]));
            return new { uid = id };
        }

        // ExpandInventoryResult: the prefix bag one step (amount.prefix.expand) larger, for cash as PrefixRankUp.gevBuyInvenSlot prices and caps it.
        static object ExpandPrefixes(Call c) => Expand(c, ref c.Own().PrefixExpandCount, "cost.prefix.expand.ratio");

        // SoldItemByGradeResult: every equipment of the bundle asked (BundleItems) sold for its gold.
        static object SellByGrade(Call c)
        {
            AccountRecord a = c.Own();
            var grades = (c.Fields.GetValues("grade_list[]") ?? new string[0]).Select(g => (int)c.Number(g)).ToList();
            var sold = BundleItems(c);
            uint gold = 0;
            foreach (JObject item in sold)
            {
                gold += ItemRules.SellGold((int)item["level"], (byte)(int)item["rarity"]);
                a.Bag.Remove(item);
            }
            a.Gold += gold;
            return new { gradeList = grades, sellItemList = sold.Select(i => new { uid = (ulong)i["uid"] }).ToList(), gold };
        }
    }
}
