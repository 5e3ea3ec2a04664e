// Stand-in for the game server's world clear rewards (world_reward_table): a nation's reward step claimed once its count of
// the avatar's cleared VeryHard stages (of rank SSS for the S-grade kind) reaches the step's target, its goods to the post box;
// the steps the avatar has taken.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;

namespace StandIns
{
    sealed partial class AvatarRecord
    {
        public readonly List<uint> WorldRewards = new List<uint>(); // world reward codes taken, in order
    }

    public static partial class GameServerStandIn
    {
        static readonly (string method, string path, Func<Call, object> answer)[] worldRewardsRoutes =
        {
            ("GET", "/game/accounts/{account}/avatars/{avatar}/world_clear_reward", c => new { list = c.Avatar().WorldRewards.Select(w => new { worldRewardCode = w }).ToList() }),
            ("PUT", "/game/accounts/{account}/avatars/{avatar}/world_clear_reward/{code}", WorldClearReward),
        };

        // PostRewardResult: the step after the last one taken of its kind and nation, reached by the avatar's clears, posted.
        static object WorldClearReward(Call c)
        {
            AvatarRecord avatar = c.Avatar();
            uint code = (uint)c.Number(c.Path["code"]);
            var steps = Table("tables/world_reward_table", "world_reward_template").ToList();
            XElement step = steps.FirstOrDefault(s => (uint)s.Attribute("world_reward_code") == code) ?? throw new Refusal(404, GameErrors.WorldRewardNotFound);
            int type = (int)step.Attribute("rewardType"), nation = (int)step.Attribute("nation");
            var kind = steps.Where(s => (int)s.Attribute("rewardType") == type && (int)s.Attribute("nation") == nation).ToList();
            int next = kind.FindLastIndex(s => avatar.WorldRewards.Contains((uint)s.Attribute("world_reward_code"))) + 1;
            if (kind.IndexOf(step) != next)
                throw new Refusal(400, GameErrors.WorldRewardTaken);
            // SceneCode: nation in bits 16..23, difficulty in bits 4..7 (VeryHard 3); rank 6 is SSS.
            int count = avatar.ClearedStages.Count(s => (s.Key >> 16 & 0xff) == nation && (s.Key >> 4 & 0xf) == 3 && (type == 1 || s.Value == 6));
            if (count < (int)step.Attribute("target_count"))
                throw new Refusal(400, GameErrors.WorldRewardNotReached);
            avatar.WorldRewards.Add(code);
            List<JObject> posts = c.Session.Posts;
            DateTime now = DateTime.UtcNow;
            int itemCode = (int)step.Attribute("reward"), itemCount = (int)step.Attribute("amount");
            posts.Add(JObject.FromObject(new { id = posts.Select(p => (ulong)p["id"]).DefaultIfEmpty(0ul).Max() + 1, itemCode = (uint)itemCode, itemCount, sendTime = now, expireTime = now.AddDays(7) }));
            return new { itemCode, itemCount };
        }

        // A test's own call: the tutorial category played by the last made of the accounts logged in (a guest just logged in), as its end records it.
        public static void PlayTutorialForTest(int category)
        {
            lock (gate)
                state.Accounts.Last(a => state.Sessions.ContainsValue(a)).Tutorials |= 1L << category;
        }
    }
}
