// Stand-in for the game server: exp potions of the bag used on an avatar or a supporter, a costume upgraded to the next grade
// of its group, equipment put on a supporter; answered from GameState in the protocol's JSON shape, from the client's own
// consumable_item_table, exp_table, costume_table and npc_table.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace StandIns
{
    public static partial class GameServerStandIn
    {
        static readonly (string method, string path, Func<Call, object> answer)[] potionsAndGearRoutes =
        {
            ("PUT", "/game/accounts/{account}/items/{item}/exp_potion", UseExpPotion),
            ("PUT", "/game/accounts/{account}/costumes/{costume}/upgrade", UpgradeCostume),
            ("PUT", "/game/accounts/{account}/supporters/{code}/equipments", EquipSupporter),
        };

        // A test's own call: the account's gold set, as if spent elsewhere.
        public static void SetGoldForTest(string avatarName, uint gold)
        {
            lock (gate)
                state.Accounts.First(a => a.Avatars.Any(v => v.Name == avatarName)).Gold = gold;
        }

        // The exp one potion gives (effect_code_2) of each exp potion of consumable_item_table (type 4: 9 << 24 | 4 << 16 | index).
        static readonly Lazy<Dictionary<uint, ulong>> potionExp = new Lazy<Dictionary<uint, ulong>>(() =>
            ItemRules.Rows("tables/consumable_item_table", "consumable_item_template").Where(r => ((uint)r.Attribute("consumable_item_code") >> 16 & 0xFF) == 4)
                .ToDictionary(r => (uint)r.Attribute("consumable_item_code"), r => (ulong)r.Attribute("effect_code_2")));

        // ExpPotionResult: `count` of one exp potion of the bag (at most count.max.exp.potion) used on the account's avatar, or
        // on its supporter of the group supporter_id: its exp grows by the potions', its level by exp_table, the potions are taken.
        static object UseExpPotion(Call c)
        {
            AccountRecord a = c.Own();
            JObject item = BagItem(a, c.Number(c.Path["item"]));
            int count = (int)c.Number(c.Field("count"));
            if (!potionExp.Value.TryGetValue((uint)item["itemCode"], out ulong each) || count <= 0 || count > (int)item["itemCount"] || count > c.State.Rules.Property("count.max.exp.potion"))
                throw new Refusal(400, GameErrors.CannotUse);
            ulong avatarId = c.Number(c.Field("avatar_id")), group = c.Number(c.Field("supporter_id")), exp = each * (ulong)count;
            int LevelOf(ulong total, int now) => levels.Value.Where(l => l.minExp <= total).Select(l => l.level).DefaultIfEmpty(now).Max();
            ulong resultExp;
            int level;
            if (group == 0)
            {
                AvatarRecord avatar = a.Avatars.Find(v => v.Id == avatarId) ?? throw new Refusal(404, GameErrors.AvatarNotFound);
                resultExp = avatar.Experience += exp;
                level = avatar.Level = (ushort)LevelOf(resultExp, avatar.Level);
            }
            else
            {
                JObject supporter = a.Supporters.Find(s => ((uint)s["npcCode"] >> 8 & 0xFFFF) == group) ?? throw new Refusal(404, GameErrors.SupporterNotOwned);
                resultExp = (ulong)supporter["experience"] + exp;
                level = LevelOf(resultExp, (int)supporter["level"]);
                supporter["experience"] = resultExp;
                supporter["level"] = level;
            }
            item["itemCount"] = (int)item["itemCount"] - count;
            if ((int)item["itemCount"] == 0)
                a.Bag.Remove(item);
            return new { avatarId = group == 0 ? avatarId : 0, supporterId = group, useList = new[] { new { uid = (ulong)item["uid"], use = count } }, level, addExp = exp, resultExp };
        }

        // ItemInfo of a costume of the account upgraded: its code becomes the next grade's (code + 1, CostumeCode), paid with
        // costume_table's two upgrade costs of its grade (gold, cash, sub-cash or a bag item); refused when one is short.
        static object UpgradeCostume(Call c)
        {
            AccountRecord a = c.Own();
            ulong id = c.Number(c.Path["costume"]);
            JObject costume = a.Costumes.Find(x => (ulong)x["uid"] == id) ?? throw new Refusal(404, GameErrors.CostumeNotOwned);
            var rows = Table("tables/costume_table", "costume_template").ToDictionary(r => (uint)r.Attribute("costume_code"));
            uint code = (uint)costume["itemCode"];
            if (!rows.TryGetValue(code + 1, out var next))
                throw new Refusal(400, GameErrors.CostumeAtTop);
            var costs = new[] { 1, 2 }.Select(i => (payment: (uint)rows[code].Attribute("upgrade_payment_method_" + i), cost: (uint)rows[code].Attribute("upgrade_cost_" + i)))
                .Where(p => p.payment != 0 && p.cost > 0).ToList();
            uint gold = c.State.Rules.Property("code.gold"), cash = c.State.Rules.Property("code.cash"), subCash = c.State.Rules.Property("code.subcash");
            JObject Stack(uint payment) => a.Bag.Find(i => (uint)i["itemCode"] == payment);
            uint Left(uint payment) => payment == gold ? a.Gold : payment == cash ? a.Cash : payment == subCash ? a.SubCash : (uint)((int?)Stack(payment)?["itemCount"] ?? 0);
            if (costs.Any(p => Left(p.payment) < p.cost))
                throw new Refusal(400, GameErrors.NotEnoughGold);
            foreach (var (payment, cost) in costs)
            {
                if (payment == gold) a.Gold -= cost;
                else if (payment == cash) a.Cash -= cost;
                else if (payment == subCash) a.SubCash -= cost;
                else Stack(payment)["itemCount"] = (int)Stack(payment)["itemCount"] - (int)cost;
            }
            costume["itemCode"] = (uint)next.Attribute("costume_code");
            return costume;
        }

        // EquipResult: each bag item put on the account's supporter in its slot, as on an avatar (Equip); a weapon only of the
        // npc's own use types (npc_table mainWeapon_useType, subWeapon_useType); what the slot held goes back to the bag.
        static object EquipSupporter(Call c)
        {
            AccountRecord a = c.Own();
            JObject supporter = Supporter(c);
            JArray worn = (JArray)supporter["equipments"];
            var npc = Table("tables/npc_table", "npc_template").First(r => (uint)r.Attribute("npc_code") == (uint)supporter["npcCode"]);
            return PutOn(a, c.Field("equips"), type => type > 100 || type == (int)npc.Attribute("mainWeapon_useType") || type == (int)npc.Attribute("subWeapon_useType"),
                slot => (JObject)worn.FirstOrDefault(e => (int)e["slot"] == slot), e => e.Remove(), worn.Add);
        }
    }
}
