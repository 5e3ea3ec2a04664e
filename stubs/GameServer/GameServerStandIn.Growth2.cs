// Stand-in for the game server, supporter growth: a supporter's grade raised with its cards (an evolution, every fifth
// step, also for gold), and reset to its group's first grade with its cards back.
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

        public bool IsSupporterStep(uint code) => supporterSteps.Value.ContainsKey(code);

        public uint CardsToRaise(uint code) => supporterSteps.Value.TryGetValue(code, out uint cards) ? cards : 0;

        // The steps of a supporter's group, lowest first.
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

    public static partial class GameServerStandIn
    {
        static readonly (string method, string path, Func<Call, object> answer)[] growth2Routes =
        {
            ("PUT", "/game/accounts/{account}/supporters/{code}/upgrade", UpgradeSupporter),
            ("PUT", "/game/accounts/{account}/supporters/{code}/grade/initialize", ResetSupporterGrade),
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
