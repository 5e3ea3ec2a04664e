// Stand-in for the game server's battle: a stage's start and clear, and the avatar's cleared stages, from scene_table
// and exp_table of the client's own tables.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace StandIns
{
    sealed partial class AvatarRecord
    {
        public uint PlayingScene;                                              // the stage started and not yet cleared, 0 for none
        public readonly Dictionary<uint, byte> ClearedStages = new Dictionary<uint, byte>(); // scene code: best clear rank
        public uint PlayingTower;                                              // the tower floor started, 0 for none
        public readonly byte[] TowerFloors = new byte[5];                      // the highest floor cleared of towers 1 to 5
    }

    public static partial class GameServerStandIn
    {
        static readonly (string method, string path, Func<Call, object> answer)[] battleRoutes =
        {
            ("POST", "/game/accounts/{account}/avatars/{avatar}/stages/{scene}/start", StartStage),
            ("POST", "/game/accounts/{account}/avatars/{avatar}/stages/{scene}/clear", ClearStage),
            ("GET", "/daily_dungeons", DailyDungeons),
            ("POST", "/game/accounts/{account}/avatars/{avatar}/daily_dungeons/{dungeon}/start", StartDailyDungeon),
            ("GET", "/game/accounts/{account}/avatars/{avatar}/towers", Towers),
            ("POST", "/game/accounts/{account}/avatars/{avatar}/towers/{tower}/start", StartTower),
            ("POST", "/game/accounts/{account}/avatars/{avatar}/towers/{tower}/clear", ClearTower),
            ("PUT", "/game/accounts/{account}/towers/{id}/reset", ResetTower),
            ("GET", "/game/accounts/{account}/avatars/{avatar}/stages", c => new { list = c.Avatar().ClearedStages.Select(s => new { sceneCode = s.Key, clearRank = s.Value }).ToList() }),
        };

        static readonly Lazy<Dictionary<uint, XElement>> scenes = new Lazy<Dictionary<uint, XElement>>(() =>
            Table("tables/scene_table", "scene_template").ToDictionary(row => (uint)row.Attribute("scene_code")));

        static readonly Lazy<List<(int level, ulong minExp)>> levels = new Lazy<List<(int, ulong)>>(() =>
            Table("tables/exp_table", "exp_template").Select(row => ((int)row.Attribute("level"), (ulong)row.Attribute("min_exp"))).OrderBy(l => l.Item1).ToList());

        internal static IEnumerable<XElement> Table(string asset, string row)
        {
            string text = Resources.Load<TextAsset>(asset)?.text;
            return text == null ? Enumerable.Empty<XElement>() : XDocument.Parse(text).Root.Elements(row);
        }

        static readonly Lazy<XElement[]> dailyDungeons = new Lazy<XElement[]>(() => Table("tables/daily_dungeon_table", "daily_dungeon_template").ToArray());
        static readonly DateTime dailyStartDay = new DateTime(2026, 1, 5); // a Monday: the element schedule starts there

        // DailyDungeonCode's element of a daily dungeon code (bits 8 to 23).
        static int DailyElement(XElement dungeon) => (int)(((uint)dungeon.Attribute("daily_dungeon_code") & 0xffff00) >> 8);

        // DailyDungeonInitData: the elements that have dungeons take the days in turn from the start day.
        static object DailyDungeons(Call c) => new { start_day = DateTime.UtcNow.Date, today = DateTime.UtcNow.Date, type = TodayElement() };

        static int TodayElement()
        {
            int[] elements = dailyDungeons.Value.Select(DailyElement).Distinct().OrderBy(e => e).ToArray();
            return elements.Length == 0 ? 0 : elements[(int)((DateTime.UtcNow.Date - dailyStartDay).TotalDays % elements.Length)];
        }

        // StageStartResult of a daily dungeon of today's element: its stage is started as a stage is.
        static object StartDailyDungeon(Call c)
        {
            uint code = (uint)c.Number(c.Path["dungeon"]);
            XElement dungeon = dailyDungeons.Value.FirstOrDefault(d => (uint)d.Attribute("daily_dungeon_code") == code) ?? throw new Refusal(404, GameErrors.StageNotFound);
            if (DailyElement(dungeon) != TodayElement())
                throw new Refusal(400, GameErrors.DailyDungeonClosed);
            c.Path["scene"] = ((uint)dungeon.Attribute("scene_code")).ToString();
            return StartStage(c);
        }

        static readonly Lazy<XElement[]> towers = new Lazy<XElement[]>(() => Table("tables/tower_table", "tower_template").ToArray());

        // TowerCode: 52<<24 | tower<<8 | floor.
        static (int tower, int floor) TowerFloor(uint code) => ((int)((code & 0xffff00) >> 8), (int)(code & 0xff));

        static XElement Tower(Call c)
        {
            uint code = (uint)c.Number(c.Path["tower"]);
            return towers.Value.FirstOrDefault(t => (uint)t.Attribute("tower_code") == code) ?? throw new Refusal(404, GameErrors.TowerNotFound);
        }

        // AvatarTowerClearList: the highest floor cleared of each tower.
        static object Towers(Call c)
        {
            byte[] f = c.Avatar().TowerFloors;
            return new { towerFloor1 = f[0], towerFloor2 = f[1], towerFloor3 = f[2], towerFloor4 = f[3], towerFloor5 = f[4], reset_tower_timeUTC = DateTime.UtcNow.Date.AddDays(1) };
        }

        // StartTowerResult: only the floor after the highest cleared one (or a cleared one again) opens, at its level limit;
        // its fatigue is spent.
        static object StartTower(Call c)
        {
            AvatarRecord avatar = c.Avatar();
            XElement tower = Tower(c);
            uint code = (uint)tower.Attribute("tower_code");
            var (id, floor) = TowerFloor(code);
            if (id < 1 || id > avatar.TowerFloors.Length || floor > avatar.TowerFloors[id - 1] + 1 || avatar.Level < (int)tower.Attribute("level_limit"))
                throw new Refusal(400, GameErrors.TowerFloorClosed);
            c.State.SpendFatigue(avatar, (ushort)(uint)tower.Attribute("fatigue_cost"));
            TakeAutoSkillFee(c);
            avatar.PlayingTower = code;
            return new { keyInfo = new { redKey = 0, maxRedKey = 0, blueKey = 0, redKeyUpdateTimeUTC = DateTime.UtcNow }, pet = EquippedPets(c), lastUseTimeUTC = DateTime.MinValue };
        }

        // TowerClearResult: the floor is recorded and its reward, an amount between the table's bounds, is posted to the
        // account (PostData).
        static object ClearTower(Call c)
        {
            AvatarRecord avatar = c.Avatar();
            XElement tower = Tower(c);
            uint code = (uint)tower.Attribute("tower_code");
            if (avatar.PlayingTower != code)
                throw new Refusal(400, GameErrors.StageNotStarted);
            avatar.PlayingTower = 0;
            var (id, floor) = TowerFloor(code);
            avatar.TowerFloors[id - 1] = (byte)Math.Max(avatar.TowerFloors[id - 1], floor);
            List<JObject> posts = c.Session.Posts;
            DateTime now = DateTime.UtcNow;
            posts.Add(JObject.FromObject(new
            {
                id = posts.Select(p => (ulong)p["id"]).DefaultIfEmpty(0ul).Max() + 1, itemCode = (uint)tower.Attribute("reward_code"),
                itemCount = System.Random.Shared.Next((int)tower.Attribute("reward_value_min"), (int)tower.Attribute("reward_value_max") + 1),
                sendTime = now, expireTime = now.AddDays(7),
            }));
            return new { towerCode = code, sceneCode = (uint)tower.Attribute("scene_code") };
        }

        // The tower's floors are cleared again for every avatar of the account.
        static object ResetTower(Call c)
        {
            int id = (int)c.Number(c.Path["id"]);
            if (id < 1 || id > 5)
                throw new Refusal(404, GameErrors.TowerNotFound);
            foreach (AvatarRecord avatar in c.Own().Avatars)
                avatar.TowerFloors[id - 1] = 0;
            return new { result = 0 };
        }

        static XElement Scene(Call c) =>
            scenes.Value.TryGetValue((uint)c.Number(c.Path["scene"]), out XElement scene) ? scene : throw new Refusal(404, GameErrors.StageNotFound);

        // StageStartResult: the stage's entry fatigue is spent, auto skill's fee taken; the equipped pets go into battle; a friend supporter taken, when it was.
        static object StartStage(Call c)
        {
            AvatarRecord avatar = c.Avatar();
            XElement scene = Scene(c);
            c.State.RefillFatigue(avatar);
            ushort cost = (ushort)(uint)scene.Attribute("enter_point");
            if (avatar.Fatigue < cost)
                throw new Refusal(400, GameErrors.NotEnoughFatigue);
            TakeAutoSkillFee(c);
            DateTime friendUsed = UseFriendSupporter(c);
            avatar.Fatigue -= cost;
            avatar.PlayingScene = (uint)scene.Attribute("scene_code");
            return new { sceneCode = avatar.PlayingScene, pet = EquippedPets(c), lastUseTimeUTC = friendUsed };
        }

        static readonly Lazy<XElement[]> dropItems = new Lazy<XElement[]>(() => Table("tables/drop_item_table", "drop_item_template").ToArray());

        // A stage's drop: one of drop_item_table's equipment of the scene's gainable grade (gainable_equipment), at a level
        // within its attainable_reward_level, put into the bag; an item of code 0 (none) when the table has none of it.
        static object StageDrop(Call c, XElement scene)
        {
            byte grade = (byte)(int)scene.Attribute("gainable_equipment");
            uint[] codes = dropItems.Value.Select(d => (uint)d.Attribute("reward_item_code")).Where(code => ItemRules.Equip(code)?.grade == grade).ToArray();
            if (codes.Length == 0)
                return new { uid = 0, itemCode = 0u, itemCount = 0 };
            int[] levels = ((string)scene.Attribute("attainable_reward_level") ?? "1").Split(',').Select(int.Parse).ToArray();
            JObject item = c.State.GiveItem(c.Session, codes[System.Random.Shared.Next(codes.Length)], 1);
            item["level"] = System.Random.Shared.Next(levels[0], levels[levels.Length - 1] + 1);
            return item;
        }

        // A start with auto skill (the form's auto_skill) takes its fee, cost.auto.skill, from the account's gold.
        static void TakeAutoSkillFee(Call c)
        {
            if (c.Field("auto_skill") == "1")
                GameState.Spend(ref c.Session.Gold, c.State.Rules.Property("cost.auto.skill"), GameErrors.NotEnoughGold);
        }

        // StageClearResultEx: the stage's exp and a gold amount between its bounds go to the avatar and the account; the
        // best clear rank of the stage is kept.
        static object ClearStage(Call c)
        {
            AvatarRecord avatar = c.Avatar();
            XElement scene = Scene(c);
            uint code = (uint)scene.Attribute("scene_code");
            if (avatar.PlayingScene != code)
                throw new Refusal(400, GameErrors.StageNotStarted);
            byte rank = (byte)Math.Min(c.Number(c.Field("clear_rank")), 6);
            avatar.PlayingScene = 0;
            ClearExpeditionEvent(c.Session, avatar, code);
            ulong exp = (ulong)scene.Attribute("clear_exp");
            uint gold = (uint)System.Random.Shared.Next((int)scene.Attribute("clear_gold_min"), (int)scene.Attribute("clear_gold_max") + 1);
            AccountRecord account = c.Session;
            account.Gold += gold;
            account.StageClears++; // AccountAchievementRecord.stage
            avatar.Experience += exp;
            avatar.Level = (ushort)levels.Value.Where(l => l.minExp <= avatar.Experience).Select(l => l.level).DefaultIfEmpty(avatar.Level).Max();
            avatar.ClearedStages[code] = avatar.ClearedStages.TryGetValue(code, out byte best) ? Math.Max(best, rank) : rank;
            var hidden = HiddenStageOnClear(avatar, scene);
            var reward = new { stage_exp = exp, combo_exp = 0, overkill_exp = 0, etc_exp = 0, add_exp = exp, total_exp = exp, gold, item = StageDrop(c, scene), level = avatar.Level, isRecycled = false, hiddenStage = hidden.type, hiddenStageExpireTimeUTC = hidden.expire };
            return new { reward, supporter = new object[0] };
        }
    }
}
