/*
 * Enters the tutorial, a hidden stage, a normal stage and the job preview through touch. It checks
 * the scene, the tutorial's steps and messages, the account's gold, supporters and fatigue, and
 * the entities PlayManager holds. enterTutorial reaches the tutorial from the lobby through the
 * world map's eighth stage button, with the replay confirmed. The hidden stage test depends on its
 * order of steps: clearing the first stage opens the hidden stage and its tutorial, the world map
 * then lists it, and entering and winning it closes it again.
 */
using System.Linq;
using Pelteto.Protocol;
using Xunit;

namespace Pelteto.Tests
{
    // The tutorial stage from the world map, through the host.
    public class TutorialAndHiddenStageTests : HostRun
    {
        // The world map's tutorial button (after the seven stage buttons), its replay confirmed: the tutorial stage.
        static string enterTutorial()
        {
            enterLobby();
            // The #8 suffix is a 1-based index among the buttons of that name, as row is in the
            // hidden stage test, so it picks the eighth button.
            return touch("DialogMenuManager.openWorldMap Mission", "WorldMapStageButton.gevClicked#8", "gevYes");
        }

        [Fact]
        public void the_tutorial_stage_steps_through_its_table_with_its_waves_and_ends_with_its_reward()
        {
            string screen = enterTutorial();
            Assert.Equal(SceneType.Tutorial, MonoSingleton<SceneManager>.instance.currentSceneType);
            // The first step's message is the description of the tutorial code ending in 0; the
            // third number follows the step index, as step 3 below shows.
            Assert.Contains("message: " + L10n.getDataCodeDesc(TutorialCode.makeTutorialCode(1, 0, 0)), screen);
            Assert.True(MonoSingleton<TutorialManager>.instance.isPlaying(TutorialCategory.Basic));
            // The tutorial's party, lent: both supporters fight in it.
            Assert.Equal(2, PlayManager.instance.entities.Values.Count(e => e.isSupporter));

            // A touch starts the first wave; its end (the trigger) the second; the stage's clear the last step.
            screen = touch("TutorialDim.OnClick", "wait 20");
            Assert.True(WaveManager.waves.Values.All(w => w.isCompleted));
            // Both waves and the clear leave the controller at step 3, whose message is on screen.
            Assert.Equal(3, MonoSingleton<TutorialController>.instance.currStepIndex);
            Assert.Contains("message: " + L10n.getDataCodeDesc(TutorialCode.makeTutorialCode(1, 0, 3)), screen);

            // One more touch past the last step brings up the reward.
            screen = touch("TutorialDim.OnClick");
            Assert.Contains("tutorialRewardGold: 500", screen);
            touch("HudController.gevCloseTutorialReward");
            Assert.Equal(SceneType.Lobby, MonoSingleton<SceneManager>.instance.currentSceneType);
            Assert.True(Account.instance.isPlayedTutorial(TutorialCategory.Basic));
            // 100,000 + 500 = 100,500.
            Assert.Equal(100500u, Account.instance.gold);
            Assert.False(MonoSingleton<TutorialManager>.instance.isPlaying());
        }

        [Fact]
        public void the_tutorial_skipped_counts_as_played_with_no_reward_and_the_party_given_back()
        {
            enterLobby();
            // The supporters are copied before entering, because the tutorial puts its own party
            // in their place.
            var supporters = Account.instance.copySupporters().Values.ToList();
            touch("DialogMenuManager.openWorldMap Mission", "WorldMapStageButton.gevClicked#8", "gevYes");
            Assert.NotEqual(supporters, Account.instance.copySupporters().Values.ToList());
            string screen = touch("TutorialSkip.OnClick");
            Assert.Contains("messageLabel: " + L10n.getText("txt_msg_question_skip_basic_tutorial"), screen);
            // The skip question pauses play while it is open.
            Assert.True(PlayManager.instance.isPaused);

            touch("gevYes");
            Assert.Equal(SceneType.Lobby, MonoSingleton<SceneManager>.instance.currentSceneType);
            Assert.True(Account.instance.isPlayedTutorial(TutorialCategory.Basic));
            // Gold stays at 100,000, since skipping pays no reward.
            Assert.Equal(100000u, Account.instance.gold);
            // The supporters are the same list as before the tutorial.
            Assert.Equal(supporters, Account.instance.copySupporters().Values.ToList());
        }

        [Fact]
        public void a_clear_opens_a_hidden_stage_the_world_map_lists_it_and_it_is_entered_and_won_once()
        {
            // This is the hidden stage's scene code, used below for its name, its template and the
            // current scene.
            const DataCode.Value hidden = (DataCode.Value)838926618;
            enterLobby();
            // The first stage is started, played for 50 and its result's event fired. Its clear
            // gives the avatar an active hidden stage and starts that tutorial's first step.
            string screen = touch("DialogMenuManager.openWorldMap Mission", "WorldMapStageButton.gevClicked", "StageInfoController.gevGameStart", "wait 50", "GuiAnimationEventHandler.gavEvent");
            Assert.True(Account.instance.activeAvatar.hasActiveHiddenStage);
            Assert.Contains("message: " + L10n.getDataCodeDesc(TutorialCode.makeTutorialCode(1, (byte)TutorialCategory.hiddenStageAndParty, 0)), screen);

            screen = touch("wait 5", "ClearResultMenu.gevLobby", "DialogWorldMap.gevShowHiddenStageList");
            Assert.True(Account.instance.isPlayedTutorial(TutorialCategory.hiddenStageAndParty));
            Assert.Contains("HiddenStageListItem(Clone): " + L10n.getDataCodeName(hidden), screen);
            // row is the 1-based place of the first hidden stage item among all UIButtons found,
            // the same index UIButton.OnClick#row clicks. If no item were found, FindIndex's -1
            // would make it 0 and the check would fail.
            int row = UnityEngine.Object.FindObjectsOfType(typeof(UIButton)).Cast<UIButton>().ToList().FindIndex(b => b.name == "HiddenStageListItem(Clone)") + 1;
            Assert.Equal(3, row);

            screen = touch("UIButton.OnClick#" + row);
            // The info's title is the name of the hidden stage code in the template found by the
            // scene code.
            Assert.Contains("title: " + L10n.getDataCodeName(HiddenStageTable.instance.getTemplateBySceneCode(hidden).hiddenStageCode), screen);
            Assert.Contains("enterFatigueCostLabel: 5", screen);

            // The stage is started, confirmed and played for 30.
            touch("DialogExpeditionBattleInfo.gevStart", "gevYes", "wait 30");
            Assert.Equal(hidden, MonoSingleton<SceneManager>.instance.currentSceneCode);
            // The fatigue reads 40 after an entry shown to cost 5.
            Assert.Equal(40, Account.instance.activeAvatar.fatigue);
            touch("GuiAnimationEventHandler.gavEvent", "ClearResultMenu.gevLobby");
            // Winning clears the avatar's active hidden stage.
            Assert.False(Account.instance.activeAvatar.hasActiveHiddenStage);

            // Won, it is closed: the server refuses it again.
            Assert.Contains("messageLabel: " + L10n.getDataCodeDesc((DataCode.Value)((20 << 24) + 1151)), touch("GameManager.reqStartHiddenStage"));
        }

        [Fact]
        public void the_partys_main_supporter_and_the_main_pet_fight_beside_the_player()
        {
            enterLobby();
            touch("DialogMenuManager.openWorldMap Mission", "WorldMapStageButton.gevClicked", "StageInfoController.gevGameStart");
            Player player = PlayManager.instance.localPlayer;
            // Single requires exactly one supporter NPC in the stage.
            Npc supporter = PlayManager.instance.entities.Values.OfType<Npc>().Single(n => n.isSupporter);
            // It is the party's main supporter, and it fights on the player's side.
            Assert.Equal(Singleton<SupporterManager>.instance.mainSupporter.dataCode, supporter.npcTemplate.npcCode);
            Assert.True(supporter.isAlly);
            // It went for the goblins (their wave ahead at z 6) and took one as its target.
            Assert.True(supporter.cachedTransform.position.z > 1f);
            Assert.False(supporter.cachedCharacterSkill.currentTarget.isAlly);
            // There is exactly one pet, and it holds the account's main pet object itself, not an
            // equal copy.
            PetEntity pet = PlayManager.instance.entities.Values.OfType<PetEntity>().Single();
            Assert.Same(Account.instance.mainPet, pet.petData);
            Assert.False(pet.isHostileTo(player));
        }

        [Fact]
        public void the_job_preview_plays_the_chosen_job_alone_in_the_gymnasium_and_goes_back_to_character_creation()
        {
            // A guest login leads to character creation, then the archer's preview. No avatar is
            // created along the way.
            touch("gevGuestLogin", "gevNextScene", "gevArcher", "gevPreview", "wait 20");
            Assert.Equal(SceneType.gymnasium_1, MonoSingleton<SceneManager>.instance.currentSceneType);
            Assert.True(MonoSingleton<SceneManager>.instance.isJobPreview);
            Player player = PlayManager.instance.localPlayer;
            Assert.Equal("Player_Archer(Clone)", player.name);
            Assert.Equal(JobType.Value.Archer, player.avatar.jobType);
            // The preview holds no supporter and no pet, only the chosen job.
            Assert.DoesNotContain(PlayManager.instance.entities.Values, e => e.isSupporter || e.isPet);
            // Play counts as finished, yet no result menu appears.
            Assert.True(PlayManager.instance.isFinished);
            Assert.Null(UnityEngine.Object.FindObjectOfType<ClearResultMenu>());

            touch("HudController.gevQuitToJobChange");
            Assert.Equal(SceneType.CharacterCreate, MonoSingleton<SceneManager>.instance.currentSceneType);
            // Leaving goes back to character creation with still no avatar: the preview creates
            // none.
            Assert.Empty(Account.instance.avatars);
        }
    }
}
