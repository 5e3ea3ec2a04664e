// Stand-in for the game server: exp potions of the bag used on an avatar or a supporter; answered from GameState in the
// protocol's JSON shape, from the client's own consumable_item_table and exp_table.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace StandIns
{
    public static partial class GameServerStandIn
    {
        static readonly (string method, string path, Func<Call, object> answer)[] items4Routes =
        {
            ("PUT", "/game/accounts/{account}/items/{item}/exp_potion", UseExpPotion),
        };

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
    }
}
