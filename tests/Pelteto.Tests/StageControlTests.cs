using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Pelteto.Tests
{
    // The player fights with the stage's controls: a touch on the ground walks him, the HUD's skill buttons cast his
    // equipped skills (skill_table's cool time, the skill steps' damage scripts).
    public class StageControlTests : HostRun
    {
        // Frames until the stage is played (its scene loaded, the player spawned).
        static PlayManager startStage()
        {
            for (int i = 0; i < 3000 && !(PlayManager.hasInstance() && PlayManager.instance.isPlaying); i++)
            {
                if (EngineLoop.Pending > 0) System.Threading.Thread.Sleep(2);
                EngineLoop.RunFrame(1f / 30f);
            }
            return PlayManager.instance;
        }

        [Fact]
        public void a_touch_walks_the_swordsman_and_his_skill_hits_a_goblin_by_its_damage_then_is_refused_in_its_cool_time()
        {
            enterLobby();
            touch("DialogMenuManager.openWorldMap Mission", "WorldMapStageButton.gevClicked");
            Program.Run("StageInfoController.gevGameStart");
            PlayManager play = startStage();
            Player player = play.localPlayer;
            Assert.Equal(Vector3.zero, player.cachedTransform.position);

            // A touch ahead on the ground: the player walks there.
            Program.Run("touch 640 600");
            for (int i = 0; i < 30; i++) EngineLoop.RunFrame(1f / 30f);
            Assert.True(player.cachedTransform.position.z > 1f);

            // Beside a goblin, the first skill button: the goblin's hp down by the skill's damage, less its defense.
            Npc goblin = play.entities.Values.OfType<Npc>().Where(n => player.isHostileTo(n) && !n.isDead()).OrderBy(n => -n.avatarStats.currentHp).First();
            player.setPosition(goblin.cachedTransform.position - new Vector3(0f, 0f, 1f));
            player.cachedCharacterSkill.syncSkillTarget(goblin);
            Skill slash = player.cachedPlayerSkill.getActiveSkill(1);
            float hp = goblin.avatarStats.currentHp;
            Program.Run("HudSkillButton.gevSkill");
            int damage = Mathf.Max(1, (int)(player.avatarStats.physicalAp * EffectScriptTable.instance.getTemplate("eff_skill_sm_slash").getEffectValue(0) / 100f) - (int)goblin.avatarStats.defense);
            Assert.True(damage > 1 && hp > damage, damage + " of " + hp);
            Assert.Equal(hp - damage, (float)goblin.avatarStats.currentHp);
            Assert.Equal(1, player.cachedCharacterSkill.currentSkillNumber);

            // Touched again at once: refused, its cool time (skill_table's) shown on the button.
            Program.Run("HudSkillButton.gevSkill");
            Assert.Equal(hp - damage, (float)goblin.avatarStats.currentHp);
            EngineLoop.RunFrame(1f / 30f);
            Assert.Contains("skillButtons1: " + Mathf.CeilToInt(slash.skillTemplate.entry.cooldown_time), Program.Run("screen"));
        }

        [Fact]
        public void auto_skills_fee_is_kept_by_the_server_and_the_clear_drops_an_equipment_of_the_stages_grade_and_levels_into_the_bag()
        {
            enterLobby();
            touch("DialogMenuManager.openWorldMap Mission", "WorldMapStageButton.gevClicked", "UIToggle.OnClick#1", "StageInfoController.gevGameStart", "wait 30");
            touch("GuiAnimationEventHandler.gavEvent");

            // The drop: one of drop_item_table's equipment of scene_table's gainable grade, at a level within its attainable
            // levels, new in the bag (the result's item box shows it).
            SceneTemplate scene = SceneTable.instance.getTemplate((DataCode.Value)838926609);
            int[] levels = scene.entry.attainable_reward_level.Split(',').Select(int.Parse).ToArray();
            EquipmentItem drop = Account.instance.inventory.getItems().OfType<EquipmentItem>().Single(i => Account.instance.inventory.isNewItemKey(i.itemId));
            Assert.Contains(DropItemTable.instance.templates.Select(d => d.getRewardItemCode()), code => code == drop.itemCode);
            Assert.Equal(scene.entry.gainable_equipment, drop.itemTemplate.entry.item_grade.ToString());
            Assert.InRange(drop.level, levels[0], levels[levels.Length - 1]);

            // A new login: the gold the lobby shows (auto skill's fee taken) is the server's, the drop still in the bag.
            string lobby = touch("ClearResultMenu.gevLobby", "DialogGameInfoUI.gevClose");
            uint gold = Account.instance.gold;
            Assert.Contains("goldText: " + gold.ToString("N0"), lobby);
            touch("DialogGameInfoLobby.gevOpenSettingsPopup", "SettingsController.gevLogout", "gevYes");
            Account.destroy();
            touch("gevGuestLogin", "gevNextScene", "UICharacterSelect.gevStart");
            Assert.Equal(gold, Account.instance.gold);
            Assert.NotNull(Account.instance.inventory.getItemByItemId(drop.itemId));
        }
    }
}
