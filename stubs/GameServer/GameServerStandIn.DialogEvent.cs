// Stand-in for the game server's dialog event rewards: a talk's reward group sent to the avatar's post, once.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace StandIns
{
    public static partial class GameServerStandIn
    {
        static readonly (string method, string path, Func<Call, object> answer)[] dialogEventRoutes =
        {
            ("PUT", "/game/accounts/{account}/avatars/{avatar}/dialog_rewards/{group}", DialogEventReward),
        };

        // PostList: the group's rows for the avatar's job (dialog_event_reward_table, job_type 0 for every job), one post each.
        static object DialogEventReward(Call c)
        {
            AccountRecord account = c.Own();
            AvatarRecord avatar = c.Avatar();
            uint group = (uint)c.Number(c.Path["group"]);
            byte job = (byte)(avatar.PlayerCode >> 16);
            var rows = DialogEventRewards.Value.Where(r => (uint?)r.Attribute("group") == group && ((int?)r.Attribute("job_type") ?? 0) is var type && (type == 0 || type == job))
                .OrderBy(r => (int?)r.Attribute("order") ?? 0).ToList();
            if (rows.Count == 0)
                throw new Refusal(404, GameErrors.BadRequest);
            if (!avatar.DialogRewardsTaken.Add(group))
                throw new Refusal(400, GameErrors.DialogRewardTaken);
            DateTime now = DateTime.UtcNow;
            ulong id = account.Posts.Select(p => (ulong)p["id"]).DefaultIfEmpty(0UL).Max();
            var list = rows.Select(r => JObject.FromObject(new
            {
                id = ++id, itemCode = (uint)r.Attribute("item_code"), itemCount = (int)r.Attribute("item_count"), sendTime = now, expireTime = now.AddDays(30),
            })).ToList();
            account.Posts.AddRange(list);
            return new { count = list.Count, list };
        }

        static readonly Lazy<List<XElement>> DialogEventRewards = new Lazy<List<XElement>>(() =>
        {
            string text = Resources.Load<TextAsset>("tables/dialog_event_reward_table")?.text;
            return text == null ? new List<XElement>() : XDocument.Parse(text).Root.Elements("dialog_event_reward_template").ToList();
        });
    }

    sealed partial class AvatarRecord
    {
        // The dialog reward groups the avatar has been given.
        public readonly HashSet<uint> DialogRewardsTaken = new HashSet<uint>();
    }
}
