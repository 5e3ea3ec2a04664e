// Stand-in for the game server's tutorial stage: the first tutorial ended (its reward) or skipped, kept in the
// account's tutorial bits (Tutorials, a bit a TutorialCategory); hidden stages: opened by a stage's clear (scene_table's
// hiddenstage_n_code and rate, hidden_stage_table's time limit), listed, started and cleared.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace StandIns
{
    sealed partial class AvatarRecord
    {
        public readonly Dictionary<uint, (byte type, DateTime expire)> HiddenStages = new Dictionary<uint, (byte, DateTime)>(); // hidden scene code: open until
        public readonly HashSet<uint> HiddenStagesOpened = new HashSet<uint>();   // hidden stage codes opened once already
    }

    public static partial class GameServerStandIn
    {
        const int BasicTutorial = 0; // TutorialCategory.Basic

        static readonly (string method, string path, Func<Call, object> answer)[] tutorialAndHiddenStagesRoutes =
        {
            ("PUT", "/game/accounts/{account}/avatars/{avatar}/tutorial/end", EndTutorial),
            ("PUT", "/game/accounts/{account}/avatars/{avatar}/tutorial/skip", SkipTutorial),
            ("GET", "/game/accounts/{account}/avatars/{avatar}/hidden_stages", HiddenStages),
            ("POST", "/game/accounts/{account}/avatars/{avatar}/hidden_stages/{scene}/start", StartHiddenStage),
        };

        static readonly Lazy<XElement[]> hiddenStages = new Lazy<XElement[]>(() => Table("tables/hidden_stage_table", "hidden_stage_template").ToArray());

        // At a stage's clear: a hidden stage cleared is won (closed); else the scene's hidden stage 1 or 2 opens by its rate,
        // once an avatar, for its time limit. Its hidden type (0 for none) and when it closes.
        static (byte type, DateTime expire) HiddenStageOnClear(AvatarRecord avatar, XElement scene)
        {
            if (avatar.HiddenStages.Remove((uint)scene.Attribute("scene_code")))
                return (0, DateTime.MinValue);
            for (byte type = 1; type <= 2; type++)
            {
                uint code = (uint)scene.Attribute($"hiddenstage_{type}_code");
                XElement hidden = hiddenStages.Value.FirstOrDefault(h => (uint)h.Attribute("hidden_stage_code") == code);
                if (hidden == null || avatar.HiddenStagesOpened.Contains(code) || System.Random.Shared.Next(100) >= (int)scene.Attribute($"hiddenstage_{type}_rate"))
                    continue;
                avatar.HiddenStagesOpened.Add(code);
                DateTime expire = DateTime.UtcNow.AddSeconds((uint)hidden.Attribute("time_limit"));
                avatar.HiddenStages[(uint)hidden.Attribute("scene_code")] = (type, expire);
                return (type, expire);
            }
            return (0, DateTime.MinValue);
        }

        // HiddenStageList: the avatar's hidden stages still open, by their scene code.
        static object HiddenStages(Call c) => new
        {
            list = c.Avatar().HiddenStages.Where(h => h.Value.expire > DateTime.UtcNow)
                .Select(h => new { fromSceneCode = h.Key, hiddenType = h.Value.type, expireTimeUTC = h.Value.expire }).ToList()
        };

        // RaidStartInfo: an open hidden stage is started as a stage is (its entry fatigue spent).
        static object StartHiddenStage(Call c)
        {
            AvatarRecord avatar = c.Avatar();
            uint code = (uint)c.Number(c.Path["scene"]);
            if (!avatar.HiddenStages.TryGetValue(code, out var hidden) || hidden.expire <= DateTime.UtcNow)
                throw new Refusal(400, GameErrors.HiddenStageClosed);
            XElement scene = Scene(c);
            c.State.SpendFatigue(avatar, (ushort)(uint)scene.Attribute("enter_point"));
            TakeAutoSkillFee(c);
            avatar.PlayingScene = code;
            return new { sceneCode = code, pet = EquippedPets(c) };
        }

        // The tutorial stage: the scene_table row of stage type 25 (Tutorial).
        static readonly Lazy<XElement> tutorialScene = new Lazy<XElement>(() =>
            scenes.Value.Values.FirstOrDefault(s => (int)s.Attribute("stage_type") == 25));

        // StageClearResult of the first tutorial's end: its stage's gold, once an account.
        static object EndTutorial(Call c)
        {
            AccountRecord account = c.Own();
            AvatarRecord avatar = c.Avatar();
            if ((account.Tutorials & (1L << BasicTutorial)) != 0)
                throw new Refusal(400, GameErrors.TutorialPlayed);
            account.Tutorials |= 1L << BasicTutorial;
            uint gold = (uint)(tutorialScene.Value?.Attribute("clear_gold_max") ?? new XAttribute("g", 0));
            account.Gold += gold;
            return new { stage_exp = 0, combo_exp = 0, overkill_exp = 0, etc_exp = 0, add_exp = 0, total_exp = 0, gold, item = new { uid = 0, itemCode = 0u, itemCount = 0 }, level = avatar.Level, isRecycled = false, hiddenStage = 0 };
        }

        // PublicResult: the first tutorial skipped counts as played, with no reward.
        static object SkipTutorial(Call c)
        {
            AccountRecord account = c.Own();
            c.Avatar();
            account.Tutorials |= 1L << BasicTutorial;
            return new { result = BasicTutorial };
        }
    }
}
