// Stand-in for the game server's lobby square: the campfires of a chat channel, lit by a player and warming those who come,
// the other avatars the channel shows, and the dialog event rewards (a talk's reward group sent to the avatar's post, once).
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
        static readonly (string method, string path, Func<Call, object> answer)[] squareRoutes =
        {
            ("POST", "/game/accounts/{account}/campfires", MakeCampfire),
            ("PUT", "/game/accounts/{account}/avatars/{avatar}/campfires", CampfireBuff),
            ("GET", "/game/avatars/{avatar}", OtherAvatar),
        };

        // OtherUserInfo: another account's avatar, as the square shows it when the chat channel says it came.
        static object OtherAvatar(Call c)
        {
            ulong id = c.Number(c.Path["avatar"]);
            AvatarRecord v = c.State.Accounts.SelectMany(a => a.Avatars).FirstOrDefault(a => a.Id == id) ?? throw new Refusal(404, GameErrors.AvatarNotFound);
            return new
            {
                accountId = v.AccountId,
                avatarInfo = new { avatarId = v.Id, accountId = v.AccountId, name = v.Name, playerCode = v.PlayerCode, level = v.Level, experience = v.Experience, equipments = v.Equipments, skills = v.Skills },
            };
        }

        // CampfireInfo: the slot lit in the channel under the selected avatar's name, until it burns out.
        static object MakeCampfire(Call c)
        {
            AccountRecord account = c.Own();
            uint channel = (uint)c.Number(c.Field("channel"));
            byte slot = (byte)c.Number(c.Field("slot"));
            if (slot < 1 || slot > GameState.CampfireSlots)
                throw new Refusal(400, GameErrors.BadRequest);
            if (c.State.LitCampfire(channel, slot) != null)
                throw new Refusal(400, GameErrors.CampfireLit);
            AvatarRecord maker = account.Avatars.Find(a => a.Id == account.SelectedAvatarId) ?? throw new Refusal(404, GameErrors.AvatarNotFound);
            var fire = JObject.FromObject(new { slot, nickname = maker.Name, size = (byte)1, endTimeUTC = DateTime.UtcNow + GameState.CampfireTime });
            if (!c.State.Campfires.TryGetValue(channel, out var fires))
                c.State.Campfires[channel] = fires = new List<JObject>();
            fires.RemoveAll(f => (byte)f["slot"] == slot);
            fires.Add(fire);
            c.State.CampfireGuests[fire] = new HashSet<ulong>();
            return fire;
        }

        // RecvCampfireBuff: the lit fire's buffs (the second one from a big fire) on the avatar until the fire burns out, once a fire.
        static object CampfireBuff(Call c)
        {
            AccountRecord account = c.Own();
            AvatarRecord avatar = c.Avatar();
            JObject fire = c.State.LitCampfire((uint)c.Number(c.Field("channel")), (byte)c.Number(c.Field("slot")))
                ?? throw new Refusal(400, GameErrors.CampfireOut);
            if (!c.State.CampfireGuests[fire].Add(avatar.Id))
                throw new Refusal(400, GameErrors.CampfireWarmed);
            uint[] buffs = (byte)fire["size"] > 1 ? new[] { GameState.CampfireBuff, GameState.BigCampfireBuff } : new[] { GameState.CampfireBuff };
            DateTime now = DateTime.UtcNow, end = (DateTime)fire["endTimeUTC"];
            foreach (uint code in buffs)
            {
                account.Buffs.RemoveAll(b => (uint)b["buffCode"] == code && (ulong)b["asAvatarId"] == avatar.Id);
                account.Buffs.Add(JObject.FromObject(new { buffCode = code, asAvatarId = avatar.Id, startTimeUTC = now, endTimeUTC = end }));
            }
            return new { buffCode1 = buffs[0], buffCode2 = buffs.Length > 1 ? buffs[1] : 0u, isValid = true };
        }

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

    sealed partial class GameState
    {
        // The square's campfire slots (the lobby scene's), how long a fire burns, and the buffs it gives (buff_table).
        public const byte CampfireSlots = 2;
        public static readonly TimeSpan CampfireTime = TimeSpan.FromMinutes(30);
        public const uint CampfireBuff = (16u << 24) | 1700, BigCampfireBuff = (16u << 24) | 1701;
        // The avatars a fire has warmed.
        public readonly Dictionary<JObject, HashSet<ulong>> CampfireGuests = new Dictionary<JObject, HashSet<ulong>>();

        public JObject LitCampfire(uint channel, byte slot) => Campfires.TryGetValue(channel, out var fires)
            ? fires.FirstOrDefault(f => (byte)f["slot"] == slot && (DateTime)f["endTimeUTC"] > DateTime.UtcNow) : null;
    }
}
