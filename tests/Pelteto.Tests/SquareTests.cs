/*
 * Checks the lobby square from the player's side: walking to scene objects, other avatars arriving
 * through the chat callbacks, the campfire buff, each scene's music and volumes across a restart,
 * and dialog talks with their rewards. localPlayer is read from the SquareManager singleton each
 * time it is used, and distanceTo measures the flat XZ distance from it to a scene object found by
 * name, ignoring height. Avatar movement is driven by calling IChatManagerCallback on
 * SquareManager directly, followed by a screen step so the host can run the change.
 */
using DarkTonic.MasterAudio;
using Pelteto.Protocol;
using UnityEngine;
using Xunit;

namespace Pelteto.Tests
{
    // The lobby square, its campfires and buffs, the music of the scenes and the dialog events, as the README runs them.
    public class SquareTests : HostRun
    {
        static Player localPlayer => MonoSingleton<SquareManager>.instance.localPlayer;

        /// <summary>
        /// Square root of the squared XZ distance, in scene units; if no object has that name,
        /// GameObject.Find gives null and reading its transform throws.
        /// </summary>
        static float distanceTo(string sceneObject) => Mathf.Sqrt(Vector.getSqrDistanceXZ(localPlayer.cachedTransform, GameObject.Find(sceneObject).transform));

        [Fact]
        public void the_player_shows_in_the_square_and_walks_to_the_board_and_the_npc_their_icons_point_at()
        {
            enterLobby();
            Assert.Equal("Hero", localPlayer.getName());
            // The player starts 8 units from the board, compared to two decimal places.
            Assert.Equal(8f, distanceTo("WorldMapBoard"), 2);

            // Following the target icon walks the player to within 2 units of the board, which
            // lies on the positive x side.
            touch("gevGotoTargetObject");
            Assert.True(distanceTo("WorldMapBoard") <= 2f);
            Assert.True(localPlayer.cachedTransform.position.x > 5f);

            // The quest NPC's icon: the player walks over and the NPC opens the town quest popup.
            touch("gevClickedAction");
            Assert.True(distanceTo("QuestNpc") <= 2f);
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<DialogQuestPopup>());
        }

        [Fact]
        public void other_avatars_of_the_chat_channel_come_walk_and_go_in_the_square()
        {
            // Robin stands for another device's avatar: the game server answers its info as for any avatar.
            touch("gevGuestLogin", "gevNextScene", "gevArcher", "gevNext", "input inputName Robin", "gevCreate");
            ulong avatar = Account.instance.activeAvatar.id;
            touch("CharSelectSlot.OnClick#2", "gevNext", "input inputName Hero", "gevCreate", "UICharacterSelect.gevStart");
            Assert.Equal("Hero", localPlayer.getName());
            IChatManagerCallback square = MonoSingleton<SquareManager>.instance;

            // What the chat manager passes on from the chat server: Robin comes (its info asked of the game server), walks, leaves.
            MonoSingleton<SessionManager>.instance.getOtherUserInfoByAvatarId((AvatarId)avatar, (code, info, retry) => square.onAvatarEntered(info, 0));
            touch("screen");
            Player robin = GameObject.Find("Robin").GetComponent<Player>();
            Assert.Equal(JobType.Value.Archer, robin.avatar.jobType);
            Assert.Contains(robin, MonoSingleton<SquareManager>.instance.entities);

            square.onAvatarMovedTo((AvatarId)avatar, new Vector3(-4f, 0f, 2f));
            touch("screen");
            // Robin counts as arrived once within its stoppingDistance, plus 0.01 to absorb float
            // error.
            Assert.True(Mathf.Sqrt(Vector.getSqrDistanceXZ(robin.cachedTransform.position, new Vector3(-4f, 0f, 2f))) <= robin.cachedCharacterMovement.stoppingDistance + 0.01f);

            // Leaving is keyed by the participant's avatar id; Robin's object is then gone from
            // the scene.
            square.onAvatarLeft(new Participant { aid = avatar });
            touch("screen");
            Assert.Null(GameObject.Find("Robin"));
        }

        [Fact]
        public void a_campfire_lit_in_the_square_warms_each_avatar_once_and_its_buff_shows_in_the_lobby()
        {
            enterLobby();
            string screen = touch("gevGotoBonfire");
            Assert.Contains("titleLabel: " + L10n.getText("txt_ui_campfire"), screen);

            // Lit, then away to the second slot and back to the fire.
            screen = touch("gevPayment1", "SquareBonfireHeadMessageHelper.gevGotoBonfire#2", "DialogPayBox.gevClose", "SquareBonfireHeadMessageHelper.gevGotoBonfire");
            Assert.Contains("[68FF2B]Hero[-]", screen);
            // The buff icon is named from the data code built from 16 and 1700, and exactly one
            // buff is held.
            Assert.Contains("BuffIconLobby(Clone): " + L10n.getDataCodeName((DataCode.Value)((16 << 24) | 1700)), screen);
            Assert.Single(Account.instance.buffList);

            // A second visit shows the description for code (20 << 24) + 1702 instead of a second
            // buff, and the buff count stays at one.
            screen = touch("SquareBonfireHeadMessageHelper.gevGotoBonfire#2", "DialogPayBox.gevClose", "SquareBonfireHeadMessageHelper.gevGotoBonfire");
            Assert.Contains(L10n.getDataCodeDesc((DataCode.Value)((20 << 24) + 1702)), screen);
            Assert.Single(Account.instance.buffList);
        }

        [Fact]
        public void each_scene_plays_its_music_at_the_volumes_kept_in_the_settings()
        {
            // Looked up again at each call, because each scene has a PlaylistController of its
            // own.
            PlaylistController music() => UnityEngine.Object.FindObjectOfType<PlaylistController>();
            Assert.Equal("BGMs_Title_001", music().PlaylistName);
            touch("gevGuestLogin", "gevNextScene", "gevNext", "input inputName Hero", "gevCreate");
            Assert.Equal("BGMs_CharacterSelect_001", music().PlaylistName);
            touch("UICharacterSelect.gevStart");
            Assert.Equal("BGMs_Lobby_001", music().PlaylistName);

            // Volumes as the settings keep them; a new start restores them.
            AudioManager.bgmVolume = 0.4f;
            AudioManager.sfxVolume = 0.7f;
            MasterAudio.PlaylistMasterVolume = MasterAudio.MasterVolumeLevel = 1f;
            // Stopping the host, resetting the engine loop and starting again runs a fresh start
            // from the title scene.
            Host.Program.Stop();
            EngineLoop.Reset();
            Host.Program.Start();
            try
            {
                Assert.Equal(0.4f, MasterAudio.PlaylistMasterVolume);
                Assert.Equal(0.7f, MasterAudio.MasterVolumeLevel);
                Assert.Equal("BGMs_Title_001", music().PlaylistName);
            }
            finally
            {
                // Clears the kept volumes and resets MasterAudio's levels whether or not the
                // asserts passed, so later tests do not start with them.
                PersistentAudioSettings.MusicVolume = PersistentAudioSettings.MixerVolume = null;
                MasterAudio.PlaylistMasterVolume = MasterAudio.MasterVolumeLevel = 1f;
            }
        }

        [Fact]
        public void a_talk_plays_its_lines_and_its_reward_is_sent_to_the_server_once()
        {
            enterLobby();
            // The talk's first line names Hero as speaker and shows text looked up by a data code
            // built from 1700.
            string screen = touch("DialogEventManager.runTalk 1700 Tutorial");
            Assert.Contains("speakerName: Hero", screen);
            Assert.Contains("message: " + L10n.getDataCodeDesc((DataCode.Value)((12 << 24) | (1700 << 8) | 1)), screen);

            // Three gevNext steps pass the last line; no message is left and the manager stops
            // playing.
            screen = touch("gevNext", "gevNext", "gevNext");
            Assert.DoesNotContain("message:", screen);
            Assert.False(MonoSingleton<DialogEventManager>.instance.isPlaying);

            // At a stage's end the talk comes with its reward group.
            MonoSingleton<DialogEventManager>.instance.runTalk(1700, DialogEventType.Tutorial, null, 1700);
            screen = touch("DialogEventController.gevSkip");
            Assert.Contains("guiTitle: " + L10n.getText("txt_ui_reward"), screen);
            Assert.Contains("countLabel: x5,000", screen);
            touch("gevRewardClose");
            Assert.False(MonoSingleton<DialogEventManager>.instance.isPlaying);

            // Running the same talk again shows the message for (20 << 24) + 1703 instead of the
            // reward, so the reward is sent once.
            MonoSingleton<DialogEventManager>.instance.runTalk(1700, DialogEventType.Tutorial, null, 1700);
            screen = touch("DialogEventController.gevSkip");
            Assert.Contains(L10n.getDataCodeDesc((DataCode.Value)((20 << 24) + 1703)), screen);
        }
    }
}
