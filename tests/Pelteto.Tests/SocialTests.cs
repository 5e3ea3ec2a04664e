using System.Linq;
using Xunit;

namespace Pelteto.Tests
{
    // Friends, chat and guild from the lobby, through the host and the server stand-ins.
    public class SocialTests : HostRun
    {
        static readonly string[] acceptMira = { "DialogMenuManager.openFriends", "gevTabAcceepFriends", "DialogFriendsItem.gevAcceptFriend#2", "gevYes" };

        // The lobby, in English.
        static void lobby()
        {
            touch("input langPopupList en", "gevLanguageChanged");
            enterLobby();
        }

        [Fact]
        public void friends_accept_a_request_send_points_request_and_cancel_and_delete()
        {
            lobby();
            string screen = touch("DialogMenuManager.openFriends", "gevTabAcceepFriends");
            Assert.Contains("levelAndName: Rowan", screen);   // recommended
            Assert.Contains("levelAndName: Mira", screen);    // asked to be friends
            Assert.Contains("requestedFriendsCount: 1/30", screen);

            screen = touch("DialogFriendsItem.gevAcceptFriend#2", "gevYes", "gevTabGameFriends");
            Assert.Contains("friendsCount: 1/50", screen);
            Assert.True(Account.instance.friends.Values.Single().nickname == "Mira");

            screen = touch("DialogFriendsItem.gevSendFatigue#2", "gevYes");
            Assert.Contains("timeLabel: 23:59", screen);
            screen = touch("gevSendAll");
            Assert.Contains("You have already sent cash points to every friend today.", screen);

            screen = touch("gevOk", "DialogFriendsItem.gevProposeFriend", "gevYes", "gevTabAcceepFriends", "gevSubTabMyRequests");
            Assert.Contains("requestedFriendsCount: 1/30", screen);
            Assert.Equal("Rowan", Account.instance.requestFriendsByMe.Values.Single().nickname);
            touch("DialogFriendsItem.gevDeleteOrReject", "gevYes");
            Assert.Empty(Account.instance.requestFriendsByMe);

            screen = touch("gevTabGameFriends", "DialogFriendsItem.gevDeleteOrReject", "gevYes");
            Assert.Contains("friendsCount: 0/50", screen);
            Assert.Empty(Account.instance.friends);
        }

        [Fact]
        public void friends_a_declined_request_is_gone()
        {
            lobby();
            touch("DialogMenuManager.openFriends", "gevTabAcceepFriends", "DialogFriendsItem.gevDeleteOrReject#2", "gevYes");
            Assert.Empty(Account.instance.requestedFriends);
            Assert.Empty(Account.instance.friends);
        }

        [Fact]
        public void friends_points_go_to_a_friend_once_a_day()
        {
            lobby();
            touch(acceptMira);
            string screen = touch("gevTabGameFriends", "gevSendAll", "gevYes");
            Assert.Contains("You sent 1 cash points to your friends.", screen);
            screen = touch("gevOk", "DialogFriendsItem.gevSendFatigue#2", "gevYes");
            Assert.Contains("Points were already sent today.", screen);
        }
    }
}
