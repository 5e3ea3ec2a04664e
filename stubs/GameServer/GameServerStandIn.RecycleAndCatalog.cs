// Stand-in for the game server: bag equipments recycled into shards by grade and category, and the equipment catalog's
// rewards (equip_table's catalog_reward, given once to the post box); answered from GameState in the protocol's JSON shape.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace StandIns
{
    sealed partial class AccountRecord
    {
        // The equipments of the catalog whose reward the account has taken.
        public readonly HashSet<uint> CatalogRewarded = new HashSet<uint>();
    }

    public static partial class GameServerStandIn
    {
        static readonly (string method, string path, Func<Call, object> answer)[] recycleAndCatalogRoutes =
        {
            ("PUT", "/game/accounts/{account}/items/recycle", Recycle),
            ("PUT", "/game/accounts/{account}/catalog/reward", CatalogReward),
        };

        // A test's own call: the avatar's experience set, as if gained in battles, and its level by exp_table.
        public static void SetExperienceForTest(string avatarName, ulong exp)
        {
            lock (gate)
            {
                AvatarRecord avatar = state.Accounts.SelectMany(a => a.Avatars).First(v => v.Name == avatarName);
                avatar.Experience = exp;
                avatar.Level = (ushort)levels.Value.Where(l => l.minExp <= exp).Max(l => l.level);
            }
        }

        // The category of DialogBundle's buttons (weapons, gear, accessories: CategoryType 1 to 3) by the code's EquipPart.
        static int BundleCategory(uint code) => ((code >> 16) & 0xFF) switch { >= 1 and <= 3 => 1, >= 4 and <= 7 => 2, _ => 3 };

        // The unlocked bag equipments of the grades and categories asked (grade_list[], type_list[]), without prefixes
        // unless prefix is 1: what DialogBundle's sell and recycle take.
        static List<JObject> BundleItems(Call c)
        {
            var grades = (c.Fields.GetValues("grade_list[]") ?? new string[0]).Select(g => (int)c.Number(g)).ToList();
            var types = (c.Fields.GetValues("type_list[]") ?? new string[0]).Select(t => (int)c.Number(t)).ToList();
            bool withPrefix = c.Fields["prefix"] == "1";
            return c.Own().Bag.Where(i => ItemRules.IsEquipment((uint)i["itemCode"]) && (int)i["lockState"] == 0 && grades.Contains((int)i["rarity"])
                && types.Contains(BundleCategory((uint)i["itemCode"])) && (withPrefix || ((uint?)i["prefixCode1"] ?? 0) + ((uint?)i["prefixCode2"] ?? 0) == 0)).ToList();
        }

        // RecycleItemsResult: the bundle's equipments taken, each giving the shards of its part as Inventory.getDisassembleAmount
        // counts them (its level times its grade's rate, rounded as Mathf.RoundToInt); createdItems the shards added a kind.
        static object Recycle(Call c)
        {
            AccountRecord a = c.Own();
            List<JObject> items = BundleItems(c);
            var shards = new int[4];
            foreach (JObject item in items)
            {
                float rate = (int)item["rarity"] switch { 1 => 0.1f, 2 => 0.5f, 3 => 1f, 4 => 5f, 5 => 10f, _ => 0f };
                shards[BundleCategory((uint)item["itemCode"])] += (int)Math.Round((int)item["level"] * rate, MidpointRounding.ToEven);
                a.Bag.Remove(item);
            }
            var created = new[] { "code.weapon.shard", "code.armor.shard", "code.accessory.shard" }.Select((key, i) => (code: c.State.Rules.Property(key), count: shards[i + 1]))
                .Where(s => s.count > 0).Select(s => new { itemId = (ulong)c.State.GiveItem(a, s.code, s.count)["uid"], itemCode = s.code, itemCount = s.count }).ToList();
            return new
            {
                recycleTypeList = items.Select(i => new { type = BundleCategory((uint)i["itemCode"]), rarity = (int)i["rarity"] }).Distinct().ToList(),
                recycleItemList = items.Select(i => new { uid = (ulong)i["uid"] }).ToList(),
                createdItems = created,
            };
        }

        // The reward of an equipment of the account's catalog (equip_table's catalog_reward and catalog_reward_value), or 0.
        static (uint code, int count) CatalogRewardOf(uint equip) =>
            Table("tables/equip_table", "equip_template").Where(r => (uint)r.Attribute("equip_code") == equip)
                .Select(r => ((uint)r.Attribute("catalog_reward"), (int)r.Attribute("catalog_reward_value"))).FirstOrDefault();

        // An equipment had whose catalog reward is not taken yet (CatalogData.hasReward).
        static bool HasCatalogReward(AccountRecord a, uint equip) => a.Catalog.Contains(equip) && !a.CatalogRewarded.Contains(equip) && CatalogRewardOf(equip).code != 0;

        // CatalogReward: an equipment catalog's reward (type equip, idx the equipment's code) sent to the post box, once. Supporter
        // groups carry no reward (npc_table has no reward of the catalog).
        static object CatalogReward(Call c)
        {
            AccountRecord a = c.Own();
            uint equip = (uint)c.Number(c.Field("idx"));
            if (c.Field("type") != "equip" || !HasCatalogReward(a, equip))
                throw new Refusal(400, GameErrors.NoCatalogReward);
            var (code, count) = CatalogRewardOf(equip);
            a.CatalogRewarded.Add(equip);
            c.State.SendPost(a, code, count);
            return new { item = new { uid = 0, itemCode = code, itemCount = count } };
        }
    }
}
