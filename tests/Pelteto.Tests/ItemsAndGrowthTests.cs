using System.Linq;
using Xunit;

namespace Pelteto.Tests
{
    // Items and growth as the README runs them: the prefix rank up's and reroll's balances, friend supporters after a friend
    // accepted, a supporter's max-grade reward taken once, the party screen's auto set on its first opening.
    public class ItemsAndGrowthTests : HostRun
    {
        // The rank up takes 12,500 gold (grade 1), the reroll 20 cash (grade 2): the screen shows what the server holds, and
        // a new login reads the same.
        [Fact]
        public void a_prefix_rank_up_and_its_reroll_show_the_balances_the_server_holds()
        {
            lobby();
            string screen = touch("DialogMenuManager.openInventory 16842752 NormalParty1 PrefixTab", "PrefixRankUp.gevOpenRankUp", "GridItemClick.OnClick#2",
                "GridItemClick.OnClick#3", "PrefixRankUpField.gevRankUpPrefix", "GuiAnimationEventHandler.gavEvent");
            Assert.Contains("goldText: 87,500", screen);
            Assert.Equal(87500u, Account.instance.gold);
            screen = touch("PrefixResult.gevReroll", "gevPayment1");
            Assert.Contains("cashText: 980", screen);
            Assert.Equal(980u, Account.instance.cash);

            touch("PrefixResult.gevConfirm", "gevYes", "DialogGameInfoUI.gevClose", "DialogGameInfoLobby.gevOpenSettingsPopup", "SettingsController.gevLogout", "gevYes",
                "gevGuestLogin", "gevNextScene", "UICharacterSelect.gevStart");
            Assert.Equal(87500u, Account.instance.gold);
            Assert.Equal(980u, Account.instance.cash);
        }

        // The stage's friend popup opened with no friend, then Mira accepted: the popup opened again lists her healer.
        [Fact]
        public void a_friend_accepted_after_the_friend_popup_was_opened_shows_in_it_the_next_time()
        {
            lobby();
            string healer = "Name: " + L10n.getDataCodeName((DataCode.Value)((4 << 24) | (1301 << 8) | 1));
            string screen = touch("DialogMenuManager.openWorldMap Mission", "WorldMapStageButton.gevClicked", "AddFriendSupporterButton.gevClicked");
            Assert.DoesNotContain(healer, screen);
            touch("FriendSupporterPopup.gevClose", "DialogMenuManager.openFriends", "gevTabAcceepFriends", "DialogFriendsItem.gevAcceptFriend#2", "gevYes");
            screen = touch("DialogMenuManager.openWorldMap Mission", "WorldMapStageButton.gevClicked", "AddFriendSupporterButton.gevClicked");
            Assert.Contains(healer, screen);
            Assert.Single(Account.instance.friendSupporterList);
        }

        // Lumi at her top step: her reward goes to the post box once; asked again, the server refuses it.
        [Fact]
        public void a_supporters_max_grade_reward_is_taken_once()
        {
            lobby();
            string screen = touch("DialogMenuManager.openSupporterInfo 67441921 InfoTab", "SupporterEvolView.gevEvolveSupporter", "gevYes");
            Assert.Contains("messageLabel: The reward has been sent to your post box.", screen);
            screen = touch("gevOk", "SupporterEvolView.gevEvolveSupporter", "gevYes");
            Assert.Contains("messageLabel: " + L10n.getDataCodeDesc((DataCode.Value)((20 << 24) + 1432)), screen);
            Assert.Single(Account.instance.posts.FindAll(p => p.itemCode == (DataCode.Value)151389510));
        }

        // The first page (party 1) is centred when the screen starts: the auto set shows on it at once, and the next page
        // button moves to party 2.
        [Fact]
        public void the_party_screens_auto_set_shows_on_its_first_opening()
        {
            lobby();
            string screen = touch("DialogMenuManager.openSupporter NormalParty1");
            Assert.Contains("partyLabel: Party 1", screen);
            touch("DialogPartyManagement.gevAutoSet");
            TeamInfoView first = UnityEngine.Object.FindObjectsOfType<TeamInfoView>().First(v => v.pageIndex == 0);
            string[] names = first.GetComponentsInChildren<UILabel>().Select(l => l.text).ToArray();
            Assert.Contains(L10n.getDataCodeName((DataCode.Value)67441921), names);
            Assert.DoesNotContain(L10n.getDataCodeName((DataCode.Value)67441665), names);
            screen = touch("DialogPartyManagement.gevNextPage");
            Assert.Contains("partyLabel: Party 2", screen);
        }
    }
}
