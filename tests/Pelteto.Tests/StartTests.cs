using System;
using System.Net;
using System.Net.Sockets;
using Host;
using UnityEngine;
using Xunit;

namespace Pelteto.Tests
{
    // The start as the README runs it: the host's scenes, typed touches, and the server stand-ins on this machine.
    // A test class of a job derives from it: each test begins at a fresh title scene.
    public class HostRun : IDisposable
    {
        public HostRun()
        {
            // A new device: nothing kept from another test (settings, prefs, the account's singletons).
            EngineLoop.Reset();
            Account.destroy();
            AccountSettingManager.destroy();
            SupporterManager.destroy();
            PlayerPrefs.DeleteAll();
            Settings.destroy();
            // The job character creation keeps for the screen's next opening (a static, as a new process starts it).
            typeof(UICharacterCreate).GetField("selectedJobForCharacterCreate", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, JobType.Value.Swordsman);
            // No menu left from the last test, nor a menu manager that one of its dialogs made again.
            MonoSingleton<DialogMenuManager>.instance.setNextMenu(SceneSubType.None);
            MonoSingleton<DialogMenuManager>.destroy();
            // Free ports, probed: another program may take one first, then the servers start again on others.
            for (int attempt = 1; ; attempt++)
            {
                Environment.SetEnvironmentVariable("PELTETO_GAME_SERVER_URL", "http://127.0.0.1:" + freePort());
                Environment.SetEnvironmentVariable("PELTETO_UPDATE_SERVER_URL", "http://127.0.0.1:" + freePort());
                Environment.SetEnvironmentVariable("PELTETO_CHAT_SERVER_PORT", freePort().ToString());
                Environment.SetEnvironmentVariable("PELTETO_MATCH_SERVER_URL", "ws://127.0.0.1:" + freePort());
                Program.Stop();
                try
                {
                    Program.Start();
                    return;
                }
                catch (Exception) when (attempt < 3)
                {
                }
            }
        }

        public void Dispose()
        {
            Program.Stop();
            EngineLoop.Reset();
            Environment.SetEnvironmentVariable("PELTETO_GAME_SERVER_URL", null);
            Environment.SetEnvironmentVariable("PELTETO_UPDATE_SERVER_URL", null);
            Environment.SetEnvironmentVariable("PELTETO_CHAT_SERVER_PORT", null);
            Environment.SetEnvironmentVariable("PELTETO_MATCH_SERVER_URL", null);
        }

        static int freePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        // Each line as the host takes it, frames run until the game waits; then what the screen shows.
        protected static string touch(params string[] lines)
        {
            foreach (string line in lines)
            {
                Program.Run(line);
                Program.Settle();
            }
            return Program.Run("screen");
        }

        // A test's own call before the login: the server's clock moved out of the hours that close a content (the guild total
        // war's from 23:00, PvP's weekly settlement in Monday's first hour) and the hour before them, so a test passes at any hour.
        protected static void outOfClosedHours()
        {
            DateTime now = DateTime.Now;
            if (now.Hour >= 22 || (now.DayOfWeek == DayOfWeek.Monday && now.Hour == 0))
                StandIns.GameServerStandIn.ClockForwardForTest(180);
        }

        // A guest with one swordsman named Hero, in the lobby.
        protected static string enterLobby()
        {
            return touch("gevGuestLogin", "gevNextScene", "gevNext", "input inputName Hero", "gevCreate", "UICharacterSelect.gevStart");
        }

        // The same, the game in English.
        protected static string lobby()
        {
            touch("input langPopupList en", "gevLanguageChanged");
            return enterLobby();
        }
    }

    public class StartTests : HostRun
    {
        [Fact]
        public void title_updates_loads_logs_in_as_guest_and_starts_while_google_and_facebook_are_refused()
        {
            string screen = touch("input langPopupList en", "gevLanguageChanged");
            Assert.Contains("version: v" + CurrentBundleVersion.version, screen);
            Assert.Equal("en", Settings.currentLanguage);
            Assert.NotNull(PlayerTable.instance);
            Assert.Contains("[login]", screen);

            screen = touch("gevGooglePlayLogin");
            Assert.Contains("Google Play sign-in was cancelled", screen);
            Assert.False(MonoSingleton<GameManager>.instance.isLoggedIn);

            screen = touch("gevOk", "gevFacebookLogin");
            Assert.Contains("Facebook sign-in was cancelled", screen);

            screen = touch("gevOk", "gevGuestLogin");
            Assert.True(MonoSingleton<GameManager>.instance.isLoggedIn);
            Assert.Contains("[touchMessage]", screen);
            Assert.True(Account.instance.id != AccountId.invalid);

            touch("gevChangeAccount");
            Assert.True(MonoSingleton<TitleSceneController>.instance.isChangeAccountPopupOpen());
            touch("gevCloseChangeAccountPopup");
            Assert.False(MonoSingleton<TitleSceneController>.instance.isChangeAccountPopupOpen());

            touch("gevNextScene");
            Assert.Equal(SceneType.CharacterCreate, MonoSingleton<SceneManager>.instance.currentSceneType);
        }

        [Fact]
        public void avatars_are_created_in_open_and_bought_slots_deleted_and_one_enters_the_lobby()
        {
            touch("gevGuestLogin", "gevNextScene", "gevNext", "input inputName Hero", "gevCreate");
            Assert.Equal(SceneType.CharacterSelect, MonoSingleton<SceneManager>.instance.currentSceneType);
            Assert.Equal("Hero", Account.instance.activeAvatar.name);

            touch("CharSelectSlot.OnClick#2", "gevArcher", "gevNext", "input inputName Robin", "gevCreate");
            Assert.Equal(2, Account.instance.avatars.Count);
            Assert.Equal(JobType.Value.Archer, Account.instance.activeAvatar.jobType);

            string screen = touch("CharSelectSlot.OnClick#3", "gevNext", "gevPayment1");
            Assert.Equal(3u, Account.instance._slotCount);
            Assert.Contains("subCashText: 800", screen);

            screen = touch("gevOk", "gevBack", "CharSelectSlot.OnClick#2", "gevDelete", "gevYes");
            Assert.Single(Account.instance.avatars);
            Assert.Single(screen.Split('\n'), line => line.StartsWith("name: "));

            screen = touch("gevStart");
            Assert.Equal(SceneType.Lobby, MonoSingleton<SceneManager>.instance.currentSceneType);
            Assert.Contains("avatarLevel: Lv1", screen);
            Assert.Contains("goldText: 100,000", screen);

            touch("gevChangePlayAvatar");
            Assert.Equal(SceneType.CharacterSelect, MonoSingleton<SceneManager>.instance.currentSceneType);
        }

        [Fact]
        public void an_empty_or_prohibited_name_is_refused_and_nothing_is_created()
        {
            string screen = touch("gevGuestLogin", "gevNextScene", "gevNext", "input inputName ", "gevCreate");
            Assert.Contains("messageLabel: " + L10n.getText("txt_msg_input_empty"), screen);

            screen = touch("gevOk", "gevNext", "input inputName badword", "gevCreate");
            Assert.Contains("messageLabel: " + L10n.getDataCodeDesc((DataCode.Value)((20 << 24) + 1002)), screen);
            Assert.Empty(Account.instance.avatars);
            Assert.Equal(SceneType.CharacterCreate, MonoSingleton<SceneManager>.instance.currentSceneType);
        }

        [Fact]
        public void a_session_the_server_no_longer_knows_logs_out_back_to_the_title()
        {
            touch("gevGuestLogin");
            // The server starts again and forgets every session.
            StandIns.GameServerStandIn.Stop();
            StandIns.GameServerStandIn.Start(Url.getGameServerUrl());

            touch("gevNextScene", "gevOk");
            Assert.False(MonoSingleton<GameManager>.instance.isLoggedIn);
            Assert.Contains("[login]", touch());
        }
    }
}
