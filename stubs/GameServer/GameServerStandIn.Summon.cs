// Stand-in for the game server, summons: a supporter summon bought in gold or cash, the supporter it calls added to the
// account (a new one while the account lacks one, else a card of one it holds); pet mixing (a pet's passive skills
// combined with a material pet's, for gold).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace StandIns
{
    sealed partial class AccountRecord
    {
        public readonly List<JObject> PetSkills = new List<JObject>(); // PetPassiveSkill of every pet
    }

    sealed partial class GameState
    {
        public const uint PetCodeType = 22; // pet_table's codes: 22<<24 | group<<8 | grade

        // A pet bought (a pet summon of the shop): a new pet of the code's group and grade, in no slot; its ItemInfo.
        public object GivePet(AccountRecord a, uint code)
        {
            ulong petId = ++a.LastPetId;
            a.Pets.Add(JObject.FromObject(new { petId, petCode = (code >> 8) & 0xffff, grade = (int)(code & 0xff), lockState = 0, partyNo = -1,
                slot = -1, activeSkill = 0, skillLevel = 1, activePoint = 100, lastUseAPTime = DateTime.UtcNow }));
            return new { uid = petId, itemCode = code, itemCount = 1 };
        }
    }

    sealed partial class GameRules
    {
        // pet_skill_combine_table: the gold a mix costs, by options kept (locked) and pet grade.
        readonly Lazy<Dictionary<(uint locked, int grade), uint>> combineCosts = new Lazy<Dictionary<(uint, int), uint>>(() =>
            Rows("tables/pet_skill_combine_table", "pet_skill_combine_template")
                .ToDictionary(r => ((uint)r.Attribute("locked_count"), (int)r.Attribute("pet_grade")), r => (uint?)r.Attribute("gold_cost") ?? 0));

        public uint CombineCost(uint locked, int grade) => combineCosts.Value.TryGetValue((locked, grade), out uint cost) ? cost : 0;

        // npc_table's supporters (npc_type 2) of the Normal grade: what a supporter summon calls (higher grades come from a
        // full compose stack).
        readonly Lazy<List<uint>> summonable = new Lazy<List<uint>>(() => Rows("tables/npc_table", "npc_template")
            .Where(r => (int)r.Attribute("npc_type") == 2 && Grade((uint)r.Attribute("npc_code")) == 1).Select(r => (uint)r.Attribute("npc_code")).ToList());

        public List<uint> Summonable => summonable.Value;

        // ConsumableItemType ItemCoupon (6) and ItemCoupon10 (8): a consumable code is 9<<24 | type<<16 | index.
        public static bool IsSummonTicket(uint code) => code >> 24 == 9 && ((code >> 16) & 0xff) is 6 or 8;
    }

    public static partial class GameServerStandIn
    {
        static readonly (string method, string path, Func<Call, object> answer)[] summonRoutes =
        {
            ("POST", "/game/accounts/{account}/shop/coupons", BuySummon),
            ("PUT", "/game/accounts/{account}/pets/{pet}/combine_skill", CombinePetSkills),
        };

        // CombineSkillPetResult: the base pet keeps the one or two options locked (original, appended) and takes the material's
        // other options in the free slots; the material, a pet of the same grade neither locked nor in a slot, is used up; the
        // gold balance after the table's cost.
        static object CombinePetSkills(Call c)
        {
            AccountRecord a = c.Own();
            JObject pet = Pet(c);
            ulong petId = (ulong)pet["petId"], materialId = c.Number(c.Field("material_pet_id"));
            JObject material = a.Pets.Find(p => (ulong)p["petId"] == materialId && materialId != petId) ?? throw new Refusal(404, GameErrors.PetNotFound);
            if ((int)pet["lockState"] != 0 || (int)material["lockState"] != 0 || (int)material["slot"] != -1)
                throw new Refusal(400, GameErrors.PetMaterialKept);
            if ((int)material["grade"] != (int)pet["grade"])
                throw new Refusal(400, GameErrors.PetGradeDiffers);
            uint[] kept = new[] { (uint)c.Number(c.Field("original_skill")), (uint)c.Number(c.Field("appended_skill")) }.Where(k => k != 0).ToArray();
            List<JObject> own = a.PetSkills.Where(s => (ulong)s["petId"] == petId).ToList();
            if (kept.Any(k => !own.Any(s => (uint)s["skillCode"] == k)))
                throw new Refusal(400, GameErrors.BadRequest);
            GameState.Spend(ref a.Gold, c.State.Rules.CombineCost((uint)kept.Length, (int)pet["grade"]), GameErrors.NotEnoughGold);

            var skills = kept.Concat(a.PetSkills.Where(s => (ulong)s["petId"] == materialId).Select(s => (uint)s["skillCode"]).Where(k => !kept.Contains(k)))
                .Take(5).Select((code, slot) => JObject.FromObject(new { petId, slot, skillCode = code })).ToList();
            a.PetSkills.RemoveAll(s => (ulong)s["petId"] == petId || (ulong)s["petId"] == materialId);
            a.PetSkills.AddRange(skills);
            a.Pets.Remove(material);
            return new { gold = (long)a.Gold, skills };
        }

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
