// Stand-in for the game server's multiplayer raid end and ranking: the match server reports a raid party's win (the raid's
// points to the account's score, the raid scene's clear experience and the raid's coins), and the week's raid ranking.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;

namespace StandIns
{
    public static partial class GameServerStandIn
    {
        static readonly (string method, string path, Func<Call, object> answer)[] raidRankingRoutes =
        {
            // RaidRankerList: ten accounts of the week's raid ranking a page (page 1 first).
            ("GET", "/game/accounts/{account}/raid/ranks", c => { c.Own(); return RaidRanks(c.State, (int)Math.Max(1, c.Number(c.Field("page")))); }),
            // RaidRankerList: the page holding the account.
            ("GET", "/game/accounts/{account}/raid/ranks/around_me", c =>
            {
                int place = RaidRanking(c.State).IndexOf(c.Own());
                return RaidRanks(c.State, place < 0 ? 1 : place / RaidRankPage + 1);
            }),
        };

        const int RaidRankPage = 10;

        static List<AccountRecord> RaidRanking(GameState state) => state.Accounts.Where(a => a.RaidBattles > 0).OrderByDescending(a => a.RaidScore).ToList();

        static object RaidRanks(GameState state, int page)
        {
            var list = RaidRanking(state).Skip((page - 1) * RaidRankPage).Take(RaidRankPage)
                .Select(a => new { nickname = a.Nickname, score = a.RaidScore, battleCount = a.RaidBattles, updateTime = a.RaidUpdated }).ToList();
            return new { start_rank = (page - 1) * RaidRankPage + 1, list };
        }

        // For the match server: the raid party won; the avatar's share (RaidReward.PersonalReward), or null when the raid or
        // avatar is unknown.
        public static JObject RaidFinished(string session, ulong avatarId, uint raidCode)
        {
            lock (gate)
            {
                AccountRecord account = state?.SessionAccount(session);
                AvatarRecord avatar = account?.Avatars.Find(a => a.Id == avatarId);
                XElement raid = Table("tables/raid_table", "raid_template").FirstOrDefault(r => (uint)r.Attribute("raid_code") == raidCode);
                if (avatar == null || raid == null)
                    return null;
                XElement scene = scenes.Value[(uint)raid.Attribute("scene_code")];
                ulong exp = (ulong)scene.Attribute("clear_exp");
                int point = (int)raid.Attribute("point");
                uint coin = (uint)System.Random.Shared.Next((int)raid.Attribute("coin_min"), (int)raid.Attribute("coin_max") + 1);
                avatar.Experience += exp;
                avatar.Level = (ushort)levels.Value.Where(l => l.minExp <= avatar.Experience).Select(l => l.level).DefaultIfEmpty(avatar.Level).Max();
                account.RaidScore += point;
                account.RaidBattles++;
                account.RaidUpdated = DateTime.UtcNow;
                account.RaidCoins += coin;
                // The raid gives no item (code 0 shows none).
                return JObject.FromObject(new { addExp = exp, point, coin, item = new { uid = 0, itemCode = 0u, itemCount = 0 } });
            }
        }
    }

    sealed partial class AccountRecord
    {
        public int RaidBattles; // raids won this week
        public DateTime RaidUpdated;
        public uint RaidCoins;
    }
}
