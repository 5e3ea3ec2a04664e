/*
 * Tests the core helpers with no host: the MonoSingleton lifecycle, L10n lookups through a table
 * set by hand, Settings that are stored in PlayerPrefs and read back after the singleton is
 * destroyed, and id types written and read as JSON numbers.
 */
using Pelteto;
using Pelteto.Protocol;
using Schemas;
using UnityEngine;
using Xunit;

namespace Pelteto.Tests
{
    public class CoreTests
    {
        /// <summary>
        /// A bare MonoSingleton subclass that counts its Init calls, so the test can see that Init
        /// runs once per created instance.
        /// </summary>
        class Probe : MonoSingleton<Probe>
        {
            public int initCount;

            public override void Init()
            {
                ++initCount;
            }
        }

        [Fact]
        public void mono_singleton_makes_one_instance_and_inits_it_once()
        {
            // No instance exists before the first access, so reading instance is what creates it.
            Assert.False(Probe.hasInstance());

            Probe first = Probe.instance;
            Probe second = MonoSingleton<Probe>.instance;

            Assert.Same(first, second);
            Assert.Equal("Probe", first.gameObject.name);
            // Two reads of instance ran Init only once, because the second read returned the same
            // object.
            Assert.Equal(1, first.initCount);
            Assert.True(Probe.hasInstance());

            Probe.destroy();
            Assert.False(Probe.hasInstance());
        }

        [Fact]
        public void l10n_finds_texts_and_names_and_shows_a_missing_key_as_itself()
        {
            L10nTable table = new L10nTable(new l10n_table
            {
                l10n_template = new[]
                {
                    new l10n_t { data_code = 1, name = "txt_ui_ok", desc = "OK" },
                    new l10n_t { data_code = 0x46000001, name = "Sword", desc = "A blade", sub_desc = "Lv {0}" },
                }
            });
            // The table is installed by hand as the singleton, so L10n reads only the two entries
            // built above.
            L10nTable.instance = table;

            Assert.Equal("OK", L10n.getText("txt_ui_ok"));
            // A key that is not in the table comes back unchanged, not as null or an empty string.
            Assert.Equal("txt_ui_no_such_text", L10n.getText("txt_ui_no_such_text"));
            Assert.Equal("Sword", L10n.getDataCodeName((DataCode.Value)0x46000001));
            Assert.Equal("A blade", L10n.getDataCodeDesc((DataCode.Value)0x46000001));
            // Integers are formatted with comma group separators, so 12345 becomes "12,345".
            Assert.Equal("12,345", L10n.toIntString(12345));
        }

        [Fact]
        public void settings_survive_a_new_start_through_player_prefs()
        {
            Settings.setLanguage("ko");
            Settings.setLoginInfo(Rs2AppInfo.PlatformCode.Guest, "usn-1");
            Settings.setGuestAccountId("guest-1");
            PlayerPrefs.Save();

            // After PlayerPrefs.Save the singleton is destroyed, so every read below must load the
            // values again from PlayerPrefs.
            Settings.destroy();

            Assert.False(Settings.hasInstance());
            Assert.Equal("ko", Settings.currentLanguage);
            Assert.True(Settings.shouldLoginAuto());
            Assert.Equal(Rs2AppInfo.PlatformCode.Guest, Settings.getAutoLoginPlatform());
            Assert.Equal("usn-1", Settings.getAutoLoginPlatformUsn());
            Assert.Equal("guest-1", Settings.getGuestAccountId());
            // Setting the language that is already current returns false.
            Assert.False(Settings.setLanguage("ko"));

            Settings.disableAutoLogin();
            Assert.False(Settings.shouldLoginAuto());
        }

        [Fact]
        public void ids_travel_in_protocol_json_as_numbers()
        {
            RS2M_LoginResult login = JsonUtil.fromJson<RS2M_LoginResult>("{\"accountId\":12345678901,\"nickname\":\"a\"}");
            // avatarId is given as the string "42" but still parses into the numeric id.
            AvatarResult avatar = JsonUtil.fromJson<AvatarResult>("{\"avatarId\":\"42\"}");

            Assert.Equal(12345678901UL, (ulong)login.accountId);
            Assert.True(login.accountId == (AccountId)12345678901UL);
            // Formatting the id prints its plain number.
            Assert.Equal("12345678901", string.Format("{0}", login.accountId));
            Assert.Equal(42UL, (ulong)avatar.avatarId);
            Assert.Contains("\"accountId\":12345678901", JsonUtil.toJson(login));
            // Written back, the id is a bare number and not a string, so the quoted input becomes
            // {"avatarId":42}.
            Assert.Equal("{\"avatarId\":42}", JsonUtil.toJson(avatar));
            Assert.True(AccountId.invalid == 0);
        }
    }
}
