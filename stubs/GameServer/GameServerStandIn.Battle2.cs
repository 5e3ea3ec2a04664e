// Stand-in for the game server's tutorial stage: the first tutorial ended (its reward) or skipped, kept in the
// account's tutorial bits (Tutorials, a bit a TutorialCategory).
using System;
using System.Linq;
using System.Xml.Linq;

namespace StandIns
{
    public static partial class GameServerStandIn
    {
        const int BasicTutorial = 0; // TutorialCategory.Basic

        static readonly (string method, string path, Func<Call, object> answer)[] battle2Routes =
        {
            ("PUT", "/game/accounts/{account}/avatars/{avatar}/tutorial/end", EndTutorial),
            ("PUT", "/game/accounts/{account}/avatars/{avatar}/tutorial/skip", SkipTutorial),
        };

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
