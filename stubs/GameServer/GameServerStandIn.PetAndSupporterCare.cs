// Stand-in for the game server, pet and supporter care: a pet let go for light stones, a supporter's max-grade reward (its top step's cards
// for a reward in the post box, once a supporter), the account's pet slots bought with cash, a supporter summoned from a full compose stack with
// summon stones, the exp of two supporters moved or exchanged (their equipment taken off first); answered from GameState in
// the protocol's JSON shape.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace StandIns
{
    sealed partial class AccountRecord
    {
        public byte PetSlots; // pet slots bought (Account.petSlot): 1 the main pet's, 2 the sub pet's
        public readonly HashSet<uint> SupporterMaxRewards = new HashSet<uint>(); // the supporter groups whose max-grade reward was taken
    }

    sealed partial class GameRules
    {
        public string PropertyText(string key) => properties.TryGetValue(key, out string value) ? value ?? "" : "";

        // The first step of each supporter group at a grade (npc_table).
        public uint[] FirstSteps(int grade) => supporterSteps.Value.Keys.Where(k => Grade(k) == grade && !(IsSupporterStep(k - 1) && Grade(k - 1) == grade)).ToArray();
    }

    public static partial class GameServerStandIn
    {
        static readonly (string method, string path, Func<Call, object> answer)[] petAndSupporterCareRoutes =
        {
            ("DELETE", "/game/accounts/{account}/pets/{pet}", FarewellPet),
            ("PUT", "/game/accounts/{account}/supporters/{code}/max_reward", SupporterMaxReward),
            ("POST", "/game/accounts/{account}/pets/slots/{slot}", BuyPetSlot),
            ("POST", "/game/accounts/{account}/supporters/compose/summon", SummonComposeSupporter),
            ("DELETE", "/game/accounts/{account}/supporters/{group}/equipments", UnequipSupporter),
            ("PUT", "/game/accounts/{account}/supporters/exp/change", c => MoveSupporterExp(c, true)),
            ("PUT", "/game/accounts/{account}/supporters/exp/metastasize", c => MoveSupporterExp(c, false)),
        };

        // ItemInfo of the light stones (code.lightstone) after a pet is let go: count.pet.delete.get.material, one count a grade
        // ("1/2/..."); a pet in a slot or locked is kept.
        static object FarewellPet(Call c)
        {
            AccountRecord a = c.Own();
            JObject pet = Pet(c);
            int grade = (int)pet["grade"];
            string[] counts = c.State.Rules.PropertyText("count.pet.delete.get.material").Split('/');
            if (c.Number(c.Field("grade")) != (ulong)grade || grade < 1 || grade > counts.Length || !int.TryParse(counts[grade - 1], out int stones))
                throw new Refusal(400, GameErrors.BadRequest);
            if ((int)pet["slot"] > 0 || (int)pet["lockState"] != 0)
                throw new Refusal(400, GameErrors.PetKept);
            a.Pets.Remove(pet);
            a.PetSkills.RemoveAll(s => (ulong)s["petId"] == (ulong)pet["petId"]);
            return c.State.GiveItem(a, c.State.Rules.Property("code.lightstone"), stones);
        }

        // SupporterMaxRewardResult: a supporter at its group's top step gives the cards that step asks (supporter_up) for the
        // max-grade reward (code.supporter.max.reward), sent to the post box; once a supporter.
        static object SupporterMaxReward(Call c)
        {
            JObject supporter = Supporter(c);
            uint code = (uint)supporter["npcCode"], cards = c.State.Rules.CardsToRaise(code);
            if (c.State.Rules.IsSupporterStep(code + 1))
                throw new Refusal(400, GameErrors.SupporterNotAtTop);
            if ((uint)supporter["cardCount"] < cards)
                throw new Refusal(400, GameErrors.NotEnoughCards);
            if (!c.Session.SupporterMaxRewards.Add(code >> 8 & 0xFFFF))
                throw new Refusal(400, GameErrors.RewardTaken);
            supporter["cardCount"] = (uint)supporter["cardCount"] - cards;
            c.State.SendPost(c.Own(), c.State.Rules.Property("code.supporter.max.reward"), 1);
            return new { consumptionCount = cards };
        }

        // PublicResult: the account's next pet slot (1 the main pet's, 2 the sub pet's, as CharacterSlot opens them) for
        // cost.pet.slot.{slot} cash.
        static object BuyPetSlot(Call c)
        {
            AccountRecord a = c.Own();
            ulong slot = c.Number(c.Path["slot"]);
            if (slot != a.PetSlots + 1u || slot > 2)
                throw new Refusal(400, GameErrors.PetSlotNotNext);
            GameState.Spend(ref a.Cash, c.State.Rules.Property("cost.pet.slot." + slot), GameErrors.NotEnoughCash);
            a.PetSlots = (byte)slot;
            return new { result = slot };
        }
    
        // ComposeSummonResult: a grade's full compose stack (need_supporter_card of supporter_compose_table, rows from Normal up)
        // emptied for need_summons_stone summon stones (9<<24 | 5<<16 | 201) calls a supporter of the next grade (a group's first
        // step of that grade in npc_table), new to the account or a card of one held; the stones left.
        static object SummonComposeSupporter(Call c)
        {
            AccountRecord a = c.Own();
            int grade = (int)c.Number(c.Field("grade"));
            var row = ItemRules.Rows("tables/supporter_compose_table", "supporter_compose_template").ElementAtOrDefault(grade - 1) ?? throw new Refusal(400, GameErrors.BadRequest);
            if (!a.ComposeStacks.TryGetValue(grade, out int stack) || stack < (int)row.Attribute("need_supporter_card"))
                throw new Refusal(400, GameErrors.ComposeStackNotFull);
            const uint stoneCode = (9u << 24) | (5 << 16) | 201;
            JObject stones = a.Bag.Find(i => (uint)i["itemCode"] == stoneCode);
            int need = (int)row.Attribute("need_summons_stone");
            if (((int?)stones?["itemCount"] ?? 0) < need)
                throw new Refusal(400, GameErrors.NotEnoughSummonStones);
            uint[] pool = c.State.Rules.FirstSteps(grade + 1);
            if (pool.Length == 0)
                throw new Refusal(400, GameErrors.BadRequest);
            uint called = pool[Random.Shared.Next(pool.Length)];
            stones["itemCount"] = (int)stones["itemCount"] - need;
            a.ComposeStacks[grade] = 0;
            if (a.Supporters.Find(s => (uint)s["npcCode"] >> 8 == called >> 8) is JObject held)
                held["cardCount"] = (int)held["cardCount"] + 1;
            else
                a.Supporters.Add(JObject.FromObject(new { npcCode = called, level = 1, experience = 0, skillLevel = 1, equipments = new object[0], cardCount = 0, state = 0 }));
            return new { summonStone = (int)stones["itemCount"], itemCode = called, itemCount = 1 };
        }
    
        static JObject SupporterOfGroup(AccountRecord a, ulong group) =>
            a.Supporters.Find(s => ((uint)s["npcCode"] >> 8 & 0xFFFF) == group) ?? throw new Refusal(404, GameErrors.SupporterNotOwned);

        // UnEquipAllResult: everything the supporter of the group wears back to the bag.
        static object UnequipSupporter(Call c)
        {
            AccountRecord a = c.Own();
            JArray worn = (JArray)SupporterOfGroup(a, c.Number(c.Path["group"]))["equipments"];
            var unequips = worn.Cast<JObject>().ToList();
            foreach (JObject item in unequips)
            {
                item["slot"] = -1;
                a.Bag.Add(item);
            }
            worn.Clear();
            return new { unequips = unequips.Select(i => new { uid = (ulong)i["uid"] }) };
        }

        // MetastasizeResult: the exp of the supporters of groups supporter_id1 and supporter_id2 exchanged (change), or the first's
        // moved to the second up to exp_table's top (metastasize: the first keeps what is over it), their levels by exp_table;
        // paid with cost.expchange.exchange / .movement cash or one exp exchange / movement potion (consumable 1/401, 1/402);
        // goods is the cash left.
        static object MoveSupporterExp(Call c, bool exchange)
        {
            AccountRecord a = c.Own();
            JObject left = SupporterOfGroup(a, c.Number(c.Field("supporter_id1"))), right = SupporterOfGroup(a, c.Number(c.Field("supporter_id2")));
            ulong from = (ulong)left["experience"], to = (ulong)right["experience"], top = Table("tables/exp_table", "exp_template").Max(r => (ulong)r.Attribute("max_exp"));
            if (left == right || exchange && from == to || !exchange && (from == 0 || to >= top))
                throw new Refusal(400, GameErrors.ExpNotMovable);
            int payment = (int)c.Number(c.Field("payment_type"));
            if (payment == 2)
                GameState.Spend(ref a.Cash, c.State.Rules.Property(exchange ? "cost.expchange.exchange" : "cost.expchange.movement"), GameErrors.NotEnoughCash);
            else
            {
                uint potion = (9u << 24) | (1 << 16) | (exchange ? 401u : 402u);
                JObject stack = a.Bag.Find(i => (uint)i["itemCode"] == potion);
                if (payment != (exchange ? 15 : 16) || stack == null || (int)stack["itemCount"] < 1)
                    throw new Refusal(400, GameErrors.NotEnoughMaterials);
                stack["itemCount"] = (int)stack["itemCount"] - 1;
            }
            ulong total = from + to;
            (from, to) = exchange ? (to, from) : (total - Math.Min(total, top), Math.Min(total, top));
            foreach (var (supporter, exp) in new[] { (left, from), (right, to) })
            {
                supporter["experience"] = exp;
                supporter["level"] = levels.Value.Where(l => l.minExp <= exp).Select(l => l.level).DefaultIfEmpty(1).Max();
            }
            return new { goods = a.Cash, list = new[] { (left, from), (right, to) }.Select(s => new { supporterId = (uint)s.Item1["npcCode"] >> 8 & 0xFFFF, exp = s.Item2 }) };
        }
    }
}
