// Stand-in for the game server, supporter growth: a supporter's grade raised with its cards (an evolution, every fifth
// step, also for gold), and reset to its group's first grade with its cards back; its cards exchanged for essence, its active skill raised with essence; the friends' representative supporters
// that can join a stage; a pet evolved to its next grade, a pet's active skill raised with a material pet.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace StandIns
{
    sealed partial class GameRules
    {
        // npc_table's supporters: the cards (supporter_up) each grade step asks to go up, by npc code (group << 8 | step).
        readonly Lazy<Dictionary<uint, uint>> supporterSteps = new Lazy<Dictionary<uint, uint>>(() => Rows("tables/npc_table", "npc_template")
            .Where(r => (int)r.Attribute("npc_type") == 2).ToDictionary(r => (uint)r.Attribute("npc_code"), r => (uint?)r.Attribute("supporter_up") ?? 0));

        // supporter_skill_table: the essence each level of a supporter's active skill asks.
        readonly Lazy<Dictionary<int, int>> supporterSkillEssence = new Lazy<Dictionary<int, int>>(() => Rows("tables/supporter_skill_table", "supporter_skill_template")
            .ToDictionary(r => (int)r.Attribute("level"), r => (int?)r.Attribute("need_essence") ?? 0));

        public Dictionary<int, int> SupporterSkillEssence => supporterSkillEssence.Value;

        // npc_table's element of a supporter (monster_element_type).
        readonly Lazy<Dictionary<uint, uint>> supporterElements = new Lazy<Dictionary<uint, uint>>(() => Rows("tables/npc_table", "npc_template")
            .Where(r => (int)r.Attribute("npc_type") == 2).ToDictionary(r => (uint)r.Attribute("npc_code"), r => (uint?)r.Attribute("monster_element_type") ?? 0));

        public uint SupporterElement(uint code) => supporterElements.Value.TryGetValue(code, out uint element) ? element : 0;

        public bool IsSupporterStep(uint code) => supporterSteps.Value.ContainsKey(code);

        public uint CardsToRaise(uint code) => supporterSteps.Value.TryGetValue(code, out uint cards) ? cards : 0;

        // The steps of a supporter's group, lowest first.
        // pet_table's codes.
        readonly Lazy<HashSet<uint>> pets = new Lazy<HashSet<uint>>(() => new HashSet<uint>(Rows("tables/pet_table", "pet_template").Select(r => (uint)r.Attribute("pet_code"))));

        public bool IsPet(uint code) => pets.Value.Contains(code);

        public IEnumerable<uint> GroupSteps(uint code) => supporterSteps.Value.Keys.Where(k => k >> 8 == code >> 8).OrderBy(k => k);

        // As NpcCode.getNpcGrade: five steps a grade (1 Normal .. 5 Mythic).
        public static int Grade(uint code) => ((int)(code & 0xff) - 1) / 5 + 1;

        // The gold of the promotion into a grade (SupporterEvolView, ContentHelper.Supporter.getRevertCostSupporterEvolve).
        public uint PromotionCost(int grade) => grade switch
        {
            2 => Property("cost.npc.promotion.masterpiece"),
            3 => Property("cost.npc.promotion.relic"),
            4 => Property("cost.npc.promotion.legend"),
            5 => Property("cost.npc.promotion.mythic"),
            _ => 0,
        };
    }

    sealed partial class AccountRecord
    {
        public readonly Dictionary<ulong, DateTime> FriendSupportersUsed = new Dictionary<ulong, DateTime>(); // by friend, when last taken into a stage
    }

    sealed partial class GameState
    {
        // The other players' supporters, their representatives: Mira's healer at its first step, Rowan's guard at its second,
        // with the battle power their clients would report.
        static readonly (string name, uint npcCode, int power)[] OtherSupporters = { ("Mira", (4u << 24) | (1301 << 8) | 1, 120), ("Rowan", (4u << 24) | (1300 << 8) | 2, 95) };

        public void StartOtherSupporters()
        {
            foreach (var (name, npcCode, power) in OtherSupporters)
            {
                AccountRecord other = Accounts.Find(a => a.UserId == "player:" + name);
                if (other == null || other.Supporters.Count > 0)
                    continue;
                other.Supporters.Add(JObject.FromObject(new { npcCode, level = 1, experience = 0, skillLevel = 1, equipments = new object[0], cardCount = 0, state = 0 }));
                other.Represent = npcCode;
                other.RepresentPower = power;
            }
        }
    }

    public static partial class GameServerStandIn
    {
        static readonly (string method, string path, Func<Call, object> answer)[] supporterGrowthRoutes =
        {
            ("PUT", "/game/accounts/{account}/supporters/{code}/upgrade", UpgradeSupporter),
            ("PUT", "/game/accounts/{account}/supporters/{code}/grade/initialize", ResetSupporterGrade),
            ("PUT", "/game/accounts/{account}/supporters/{code}/essence", ExchangeEssence),
            ("PUT", "/game/accounts/{account}/supporters/{code}/skill_level", RaiseSupporterSkill),
            ("GET", "/game/accounts/{account}/get_represent_list", RepresentList),
            ("PUT", "/game/accounts/{account}/pets/{pet}/evolution", EvolvePet),
            ("PUT", "/game/accounts/{account}/pets/{pet}/skill_level", RaisePetSkill),
            // Another account's supporter with its equipment (a friend supporter taken into a stage).
            ("GET", "/game/accounts/{account}/supporters/{code}/equipments", c => c.State.Account(c.Number(c.Path["account"]))?.Supporters
                .Find(s => (ulong)s["npcCode"] == c.Number(c.Path["code"])) ?? throw new Refusal(404, GameErrors.SupporterNotOwned)),
        };

        static JObject Supporter(Call c) =>
            c.Own().Supporters.Find(s => (ulong)s["npcCode"] == c.Number(c.Path["code"])) ?? throw new Refusal(404, GameErrors.SupporterNotOwned);

        // SupporterUpgradeResult: the held supporter to its group's next step for the cards its step asks; a step of the fifth
        // (class_up 1, an evolution into the next grade) also costs the promotion's gold.
        static object UpgradeSupporter(Call c)
        {
            AccountRecord a = c.Own();
            JObject supporter = Supporter(c);
            uint code = (uint)supporter["npcCode"], next = code + 1;
            if (!c.State.Rules.IsSupporterStep(next))
                throw new Refusal(400, GameErrors.SupporterAtTop);
            bool classUp = (code & 0xff) % 5 == 0;
            if (c.Field("class_up") != (classUp ? "1" : "0") || c.Number(c.Field("grade")) != (code & 0xff))
                throw new Refusal(400, GameErrors.BadRequest);
            uint cards = c.State.Rules.CardsToRaise(code);
            if ((uint)supporter["cardCount"] < cards)
                throw new Refusal(400, GameErrors.NotEnoughCards);
            uint cost = classUp ? c.State.Rules.PromotionCost(GameRules.Grade(next)) : 0;
            GameState.Spend(ref a.Gold, cost, GameErrors.NotEnoughGold);
            supporter["cardCount"] = (uint)supporter["cardCount"] - cards;
            supporter["npcCode"] = next;
            foreach (uint[] party in a.Parties.Values)
                for (int i = 0; i < party.Length; i++)
                    if (party[i] == code) party[i] = next;
            return new { npcCode = next, consumption = cards, cost };
        }

        // SupporterGradeInitializationdResult: an evolved supporter back to its group's first step, the cards of the steps
        // below its own given back, for the gold of the promotion into its grade.
        static object ResetSupporterGrade(Call c)
        {
            AccountRecord a = c.Own();
            JObject supporter = Supporter(c);
            uint code = (uint)supporter["npcCode"];
            uint[] below = c.State.Rules.GroupSteps(code).TakeWhile(k => k < code).ToArray();
            if (below.Length == 0)
                throw new Refusal(400, GameErrors.SupporterNotEvolved);
            uint cost = c.State.Rules.PromotionCost(GameRules.Grade(code));
            GameState.Spend(ref a.Gold, cost, GameErrors.NotEnoughGold);
            int cards = below.Sum(k => (int)c.State.Rules.CardsToRaise(k));
            supporter["cardCount"] = (int)supporter["cardCount"] + cards;
            supporter["npcCode"] = below[0];
            foreach (uint[] party in a.Parties.Values)
                for (int i = 0; i < party.Length; i++)
                    if (party[i] == code) party[i] = below[0];
            return new { card = cards, cost };
        }

        // SupporterEssenceResult: cards of a held supporter (card_count, 1 up to all) exchanged for the essence of its element
        // (consumable type 5, its element the index), count.supporter.card.essence.amount.<grade> a card; the essence stack got.
        static object ExchangeEssence(Call c)
        {
            AccountRecord a = c.Own();
            JObject supporter = Supporter(c);
            uint code = (uint)supporter["npcCode"];
            int cards = (int)c.Number(c.Field("card_count"));
            if (cards <= 0 || cards > (int)supporter["cardCount"])
                throw new Refusal(400, GameErrors.NotEnoughCards);
            string[] grades = { "normal", "masterpiece", "artifact", "legend", "mythic" };
            uint perCard = c.State.Rules.Property("count.supporter.card.essence.amount." + grades[Math.Min(GameRules.Grade(code), 5) - 1]);
            uint essence = 9u << 24 | 5u << 16 | c.State.Rules.SupporterElement(code);
            supporter["cardCount"] = (int)supporter["cardCount"] - cards;
            JObject stack = c.State.GiveItem(a, essence, (int)(cards * perCard));
            return new { consumption = cards, item = new { uid = stack["uid"], itemCode = essence, itemCount = cards * perCard } };
        }

        // SupporterSkillLevelupResult: the supporter's active skill from its level (from_level) up to to_level, within
        // supporter_skill_table, for the essence of its element the levels ask (need_essence).
        static object RaiseSupporterSkill(Call c)
        {
            AccountRecord a = c.Own();
            JObject supporter = Supporter(c);
            int from = (int)c.Number(c.Field("from_level")), to = (int)c.Number(c.Field("to_level"));
            if (from != (int)supporter["skillLevel"] || to <= from)
                throw new Refusal(400, GameErrors.BadRequest);
            if (!c.State.Rules.SupporterSkillEssence.ContainsKey(to))
                throw new Refusal(400, GameErrors.SupporterSkillTop);
            int cost = Enumerable.Range(from + 1, to - from).Sum(l => c.State.Rules.SupporterSkillEssence[l]);
            uint essence = 9u << 24 | 5u << 16 | c.State.Rules.SupporterElement((uint)supporter["npcCode"]);
            JObject stack = a.Bag.Find(i => (uint)i["itemCode"] == essence);
            if (stack == null || (int)stack["itemCount"] < cost)
                throw new Refusal(400, GameErrors.NotEnoughEssence);
            stack["itemCount"] = (int)stack["itemCount"] - cost;
            if ((int)stack["itemCount"] == 0)
                a.Bag.Remove(stack);
            supporter["skillLevel"] = to;
            return new { level = to, consumptionCount = cost };
        }

        // RepresentSupporterList: the representative supporter of each friend asked for (friend_list[]) that is a friend of the
        // account and holds one, with when the account last took it into a stage.
        static object RepresentList(Call c)
        {
            AccountRecord me = c.Own();
            var ids = (c.Fields.GetValues("friend_list[]") ?? new string[0]).Select(c.Number).Where(me.Friends.ContainsKey);
            return new
            {
                list = ids.Select(c.State.Account).Where(a => a != null && a.Supporters.Count > 0).Select(a =>
                {
                    JObject supporter = a.Supporters.Find(s => (uint)s["npcCode"] == a.Represent) ?? a.Supporters[0];
                    return new { accountId = a.Id, representSupporterId = (uint)supporter["npcCode"], representExperience = (ulong)supporter["experience"],
                        representBattlePower = a.RepresentPower, skillLv = (int)supporter["skillLevel"],
                        lastUseTimeUTC = me.FriendSupportersUsed.TryGetValue(a.Id, out DateTime used) ? used : DateTime.MinValue };
                }).ToList(),
            };
        }

        // A stage started with a friend's supporter (friend_id, friend_supporter_code): a friend's representative, which then
        // rests a day; the time it was taken, or MinValue when none was.
        static DateTime UseFriendSupporter(Call c)
        {
            ulong friendId = c.Number(c.Fields["friend_id"] ?? "0");
            if (friendId == 0)
                return DateTime.MinValue;
            AccountRecord me = c.Session, friend = c.State.Account(friendId);
            if (!me.Friends.ContainsKey(friendId) || friend == null || friend.Represent != c.Number(c.Field("friend_supporter_code")))
                throw new Refusal(400, GameErrors.NotFriendSupporter);
            DateTime now = DateTime.UtcNow;
            if (me.FriendSupportersUsed.TryGetValue(friendId, out DateTime used) && now - used < TimeSpan.FromDays(1))
                throw new Refusal(400, GameErrors.FriendSupporterResting);
            return me.FriendSupportersUsed[friendId] = now;
        }

        // EvolutionPetResult: an unlocked pet of the grade sent to the next grade of its group in pet_table (light stones as
        // count.pet.evolution.lightstone.<grade> asks, none when the table names none); it inherits no new option here.
        static object EvolvePet(Call c)
        {
            AccountRecord a = c.Own();
            JObject pet = Pet(c);
            int grade = (int)pet["grade"];
            if (c.Number(c.Field("grade")) != (ulong)grade)
                throw new Refusal(400, GameErrors.BadRequest);
            if ((int)pet["lockState"] != 0)
                throw new Refusal(400, GameErrors.PetMaterialKept);
            uint next = GameState.PetCodeType << 24 | (uint)pet["petCode"] << 8 | (uint)(grade + 1);
            if (grade >= 5 || !c.State.Rules.IsPet(next))
                throw new Refusal(400, GameErrors.PetAtTopGrade);
            uint stones = c.State.Rules.Property("count.pet.evolution.lightstone." + grade);
            if (stones > 0)
            {
                JObject stack = a.Bag.Find(i => (uint)i["itemCode"] == c.State.Rules.Property("code.lightstone"));
                if (stack == null || (int)stack["itemCount"] < stones)
                    throw new Refusal(400, GameErrors.NotEnoughLightStones);
                stack["itemCount"] = (int)stack["itemCount"] - (int)stones;
                if ((int)stack["itemCount"] == 0)
                    a.Bag.Remove(stack);
            }
            pet["grade"] = grade + 1;
            return new { skillCode = 0, brightener = 0 };
        }

        // PublicResult: the base pet's active skill one level up (result 1) for a material pet of its own group, whose skill it
        // shares; a material of another group is spent for nothing (result 0). The material is neither the base, locked, nor
        // in a slot; the skill tops at level 20.
        static object RaisePetSkill(Call c)
        {
            AccountRecord a = c.Own();
            JObject pet = Pet(c);
            ulong petId = (ulong)pet["petId"], materialId = c.Number(c.Field("material_pet_id"));
            JObject material = a.Pets.Find(p => (ulong)p["petId"] == materialId && materialId != petId) ?? throw new Refusal(404, GameErrors.PetNotFound);
            if (c.Number(c.Field("skill_level")) != (ulong)(int)pet["skillLevel"] || c.Number(c.Field("material_grade")) != (ulong)(int)material["grade"])
                throw new Refusal(400, GameErrors.BadRequest);
            if ((int)pet["skillLevel"] >= 20)
                throw new Refusal(400, GameErrors.PetSkillTop);
            if ((int)material["lockState"] != 0 || (int)material["slot"] != -1)
                throw new Refusal(400, GameErrors.PetMaterialKept);
            bool raised = (uint)material["petCode"] == (uint)pet["petCode"];
            if (raised)
                pet["skillLevel"] = (int)pet["skillLevel"] + 1;
            a.PetSkills.RemoveAll(s => (ulong)s["petId"] == materialId);
            a.Pets.Remove(material);
            return new { result = raised ? 1 : 0 };
        }

        // A test's own call: cards of a held supporter, as summons would bring them.
        public static void GiveSupporterCardsForTest(string avatarName, uint npcCode, int cards)
        {
            lock (gate)
            {
                JObject supporter = state.Accounts.First(a => a.Avatars.Any(v => v.Name == avatarName)).Supporters.Find(s => (uint)s["npcCode"] == npcCode);
                supporter["cardCount"] = (int)supporter["cardCount"] + cards;
            }
        }
    }
}
