/*
 * Runs whole game flows as xUnit tests: each test enters the lobby, then either gives touch a
 * sequence of step names (menu openings, button events, wait steps) or drives frames itself
 * through playUntil, and then checks the screen text touch returns along with the account, scene
 * and play state left behind. Assertions read static instances such as Account.instance,
 * PlayManager.instance and WaveManager, so each check depends on what the earlier steps did. The
 * gold ranges assume an account starting with 100000 gold, which the daily-dungeon test states
 * outright by subtracting it.
 */
using System;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

namespace Pelteto.Tests
{
    // The world map, a stage played in the play scene, its clear or failure, through the host.
    public class BattleTests : HostRun
    {
        /// <summary>
        /// Used only to check that winning the first world-map stage records this scene code as
        /// cleared.
        /// </summary>
        const DataCode.Value firstStage = (DataCode.Value)838926609;

        // The first stage started from the world map's stage info; frames run until its first wave is out.
        static void startFirstStage()
        {
            enterLobby();
            touch("DialogMenuManager.openWorldMap Mission", "WorldMapStageButton.gevClicked");
            Host.Program.Run("StageInfoController.gevGameStart");
            // The count of exactly two is what the wave test relies on when it kills goblins[0]
            // and goblins[1] and expects the first wave to be completed.
            playUntil(() => PlayManager.hasInstance() && PlayManager.instance.isPlaying && npcs().Length == 2);
        }

        static void playUntil(Func<bool> done)
        {
            // The cap is 30 * 120 = 3600 frames of 1/30 s, so a condition gets at most 120 seconds
            // of game time.
            for (int frame = 0; frame < 30 * 120 && !done(); frame++)
            {
                // While EngineLoop.Pending is above zero, each frame first waits 2 ms of real time
                // so pending work can complete between frames, which running frames alone would
                // not allow.
                if (EngineLoop.Pending > 0) Thread.Sleep(2);
                EngineLoop.RunFrame(1f / 30f);
            }
            // If the cap is reached first, this fails the test instead of letting it loop forever.
            Assert.True(done());
        }

        [Fact]
        public void the_results_world_map_button_leaves_for_the_world_map()
        {
            enterLobby();
            // The wait step lets the stage play out before the result menu's event and button are
            // touched, so the final scene and menu are those the result menu's world-map button
            // leads to.
            touch("DialogMenuManager.openWorldMap Mission", "WorldMapStageButton.gevClicked", "StageInfoController.gevGameStart", "wait 50", "GuiAnimationEventHandler.gavEvent", "ClearResultMenu.gevWorldMap");
            Assert.Equal(SceneType.Lobby, MonoSingleton<SceneManager>.instance.currentSceneType);
            Assert.Equal(SceneSubType.WorldMapMenu, MonoSingleton<DialogMenuManager>.instance.currnetMenu);
        }

        /// <summary>
        /// Only hostile NPCs that are spawned and alive are counted, so killed goblins drop out at
        /// once and enemies of a later wave count only after they spawn; the wave test relies on
        /// both.
        /// </summary>
        static Npc[] npcs() => PlayManager.instance.entities.Values.OfType<Npc>().Where(n => !n.isAlly && n.isSpawned() && !n.isDead()).ToArray();

        [Fact]
        public void a_stage_from_the_world_map_is_fought_wave_by_wave_cleared_and_rewarded_back_to_the_lobby()
        {
            enterLobby();
            // Auto-equipping before the stage is what lets the weapon check below find a
            // one-handed sword on the player.
            touch("DialogMenuManager.openInventory 16842752 NormalParty1 BagTab", "InventoryController.gevAutoEquip");
            string screen = touch("DialogMenuManager.openWorldMap Mission", "WorldMapStageButton.gevClicked");
            Assert.Contains("stageLabel: 1-1", screen);
            Assert.Contains("gainableGold: 100 ~ 200", screen);

            // A single wait step is long enough for the whole stage to end: after it play is
            // finished and both waves are completed.
            screen = touch("StageInfoController.gevGameStart", "wait 30");
            Player player = PlayManager.instance.localPlayer;
            Assert.Equal("Player_Swordsman(Clone)", player.name);
            Assert.Same(Account.instance.activeAvatar, player.avatar);
            Assert.Equal("Weapon_1hswd_02(Clone)", player.GetComponentInChildren<WeaponItem>().name);
            Assert.True(PlayManager.instance.isFinished);
            Assert.Equal(2, WaveManager.waves.Values.Count(w => w.isCompleted));
            Assert.Contains("clearTime: 00:00:", screen);
            // Starting from 100000 gold and a gainable 100 ~ 200, the account must hold 100100 to
            // 100200 after the clear.
            Assert.InRange(Account.instance.gold, 100100u, 100200u);
            // The 60 exp is already on the avatar here, while the screen shows it as playerExp
            // only after the animation event below.
            Assert.Equal(60ul, Account.instance.activeAvatar.currentExperience);

            // The exp window's show clip ends with its event: the exp is counted and the result's buttons come.
            screen = touch("GuiAnimationEventHandler.gavEvent");
            Assert.Contains("playerExp: 60", screen);
            touch("ClearResultMenu.gevLobby");
            Assert.Equal(SceneType.Lobby, MonoSingleton<SceneManager>.instance.currentSceneType);
            // The clear is recorded against firstStage only after going back to the lobby.
            Assert.True(Account.instance.activeAvatar.isClearedStageBySceneCode(firstStage));
        }

        [Fact]
        public void todays_daily_dungeon_is_played_from_its_menu_and_its_gold_taken()
        {
            enterLobby();
            string screen = touch("DialogMenuManager.openDailyDungeonsMenu", "DialogDailyDungeon.gevPressed", "UIButton.OnClick#3");
            // This range is what the gold check below expects: 100000 plus 300 to 500 gives 100300
            // to 100500.
            Assert.Contains("gainableGold: 300 ~ 500", screen);

            screen = touch("StageInfoController.gevGameStart", "wait 30", "GuiAnimationEventHandler.gavEvent");
            Assert.Equal(StageType.Value.DailyDungeon, MonoSingleton<SceneManager>.instance.currentStageType);
            // The daily gold label must equal exactly what was gained; for example, a balance of
            // 100420 must show 420.
            Assert.Contains("_dailyGoldLabel: " + (Account.instance.gold - 100000), screen);
            Assert.InRange(Account.instance.gold, 100300u, 100500u);
        }

        [Fact]
        public void a_towers_first_floor_is_cleared_its_reward_posted_and_the_next_floor_opened()
        {
            enterLobby();
            string screen = touch("DialogMenuManager.openFiveTowerMenu", "FiveTowerItem.gevEnterTower");
            // This is the first floor's reward; after the clear, the lobby shows 400~600, which
            // the test reads as the next floor being opened.
            Assert.Contains("rewardAmount: 200~300", screen);

            touch("DialogTowerMenu.gevEnter", "wait 30", "GuiAnimationEventHandler.gavEvent");
            Assert.Equal(StageType.Value.Tower, MonoSingleton<SceneManager>.instance.currentStageType);
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<ClearRankTower>());
            TowerTemplate first = TowerTable.instance.getTemplate(TowerCode.makeTowerCode(1, 1));
            // The first floor counts as cleared, so this tower's highest cleared floor is 1.
            Assert.Equal(1, Account.instance.clearedTowersManager.getMaxClearedFloor(first));

            screen = touch("ClearResultMenu.gevLobby");
            Assert.Contains("rewardAmount: 400~600", screen);
        }

        [Fact]
        public void a_cleared_stage_is_fought_again_and_again_in_continuous_battle()
        {
            enterLobby();
            string screen = touch("DialogMenuManager.openWorldMap Mission", "WorldMapStageButton.gevClicked", "StageInfoController.gevSweepNormal");
            // Continuous battle is refused with this message while the stage has never been
            // cleared.
            Assert.Contains("messageLabel: " + L10n.getText("txt_msg_limit_condition_continuous_battle"), screen);

            // gevOk dismisses the refusal, then the stage is cleared once by hand and play returns
            // to the lobby so the sweep is allowed next time.
            touch("gevOk", "StageInfoController.gevGameStart", "wait 50", "GuiAnimationEventHandler.gavEvent", "ClearResultMenu.gevLobby");
            touch("WorldMapStageButton.gevClicked", "StageInfoController.gevSweepNormal", "wait 50", "GuiAnimationEventHandler.gavEvent", "wait 30");
            // After the second sweep, the run count is 2 and play is still in the stage scene, so
            // the battle has repeated rather than ended.
            Assert.Equal(2, Account.instance.activeAvatar.continuousBattleCount);
            Assert.Equal(SceneType.ScenarioStage, MonoSingleton<SceneManager>.instance.currentSceneType);
            Assert.Equal(35, Account.instance.activeAvatar.fatigue);
        }

        [Fact]
        public void an_attack_buff_raises_the_damage_of_a_hit_by_its_value()
        {
            startFirstStage();
            // Play stays paused, and no frames run afterwards, so only the two direct hits below
            // change the goblins' HP.
            PlayManager.instance.pausePlay();
            Player player = PlayManager.instance.localPlayer;
            Npc[] goblins = npcs();
            float hp = goblins[0].avatarStats.currentHp;
            // Unbuffed damage is attack minus defense, cast to int; the same value must apply to
            // both goblins.
            int plain = (int)player.avatarStats.physicalAp - (int)goblins[0].avatarStats.defense;

            player.cachedSkill.hitByWeapon(goblins[0].gameObject, null);
            Assert.Equal(hp - plain, (float)goblins[0].avatarStats.currentHp);

            player.cachedSkill.buffController.applyExtraBuff(BuffTable.instance.getTemplateByLabel("buff_pap_up"));
            player.cachedSkill.hitByWeapon(goblins[1].gameObject, null);
            // Goblin 0's starting HP is reused for goblin 1, so this assumes both goblins start
            // with equal HP and defense; the buff adds exactly 30 to the hit.
            Assert.Equal(hp - plain - 30, (float)goblins[1].avatarStats.currentHp);
        }

        [Fact]
        public void the_last_death_of_a_wave_launches_the_next_and_that_of_the_last_wave_clears_the_stage()
        {
            startFirstStage();
            Player player = PlayManager.instance.localPlayer;
            Wave first = WaveManager.instance.currentWave;
            Npc[] goblins = npcs();

            goblins[0].diedByAttack(player);
            // With one of the wave's two goblins still alive, the wave stays open.
            Assert.False(first.isCompleted);
            goblins[1].diedByAttack(player);
            Assert.True(first.isCompleted);
            // Frames run until a different wave is current with exactly one live enemy, and that
            // wave must be the last one.
            playUntil(() => WaveManager.instance.currentWave != first && npcs().Length == 1);
            Assert.True(WaveManager.instance.currentWave.isLastWave);

            npcs()[0].diedByAttack(player);
            // Killing the last enemy of the last wave brings up the clear result menu within the
            // frame cap.
            playUntil(() => UnityEngine.Object.FindObjectOfType<ClearResultMenu>() != null);
            Assert.True(PlayManager.instance.isFinished);
        }

        [Fact]
        public void the_players_death_fails_the_stage_with_no_reward_and_goes_back_to_the_world_map()
        {
            // The second stage opens once the first is cleared; its goblins are too strong for a new hero.
            enterLobby();
            touch("DialogMenuManager.openWorldMap Mission", "WorldMapStageButton.gevClicked", "StageInfoController.gevGameStart", "wait 50",
                "GuiAnimationEventHandler.gavEvent", "ClearResultMenu.gevLobby");
            // The balance after the first clear is kept so the failed stage can be shown to add no
            // gold.
            uint gold = Account.instance.gold;
            string screen = touch("WorldMapStageButton.gevClicked#2", "StageInfoController.gevGameStart", "wait 40");
            Assert.True(PlayManager.instance.localPlayer.isDead());
            Assert.Contains(L10n.getText("txt_msg_stage_failed"), screen);
            // A failed stage shows the failure message and never opens the clear result menu.
            Assert.Null(UnityEngine.Object.FindObjectOfType<ClearResultMenu>());

            touch("gevOk");
            Assert.Equal(SceneType.Lobby, MonoSingleton<SceneManager>.instance.currentSceneType);
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<DialogWorldMap>());
            // The balance is the same as before the failed attempt, so failing paid no reward.
            Assert.Equal(gold, Account.instance.gold);
            Assert.False(Account.instance.activeAvatar.isClearedStageBySceneCode((DataCode.Value)838926610));
        }
    }
}
