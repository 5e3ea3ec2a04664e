using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Pelteto.Multi;
using SimpleJson;
using Xunit;

namespace Pelteto.Tests
{
    // The friendly duel's invited side: another player, Wren (a second client of the chat and match servers, speaking them as
    // its game's ChatSession, FriendlyDualMatcher and MultiPlayManager do), invites Hero through the chat server.
    public class FriendlyDuelTests : HostRun
    {
        public FriendlyDuelTests() => outOfClosedHours();

        // Hero in the lobby and Wren on chat, its invitation sent; Wren's pushed answers kept.
        static (Pomelo.DotNetClient.PomeloClient chat, string session, ulong accountId, ulong avatarId) invitedByWren(List<JsonObject> answers)
        {
            lobby();
            var wren = SocialTests.otherPlayerOnChat("Wren", new List<JsonObject>());
            wren.chat.on("onAcceptDual", answers.Add);
            wren.chat.on("onRejectDual", answers.Add);
            invite(wren.chat, wren.accountId, wren.avatarId);
            return wren;
        }

        static void invite(Pomelo.DotNetClient.PomeloClient chat, ulong accountId, ulong avatarId)
        {
            chat.request("connector.entryHandler.broadcastToChatServers", new JsonObject { { "cmd", "invite_dual" }, { "fromAccountId", accountId },
                { "fromNickname", "Wren" }, { "fromAvatarId", avatarId }, { "to", (ulong)Account.instance.id } }, answer => { });
            touch("screen");
        }

        static ClientWebSocket open(string url, string protocol, string session)
        {
            var socket = new ClientWebSocket();
            socket.Options.AddSubProtocol(protocol);
            socket.Options.SetRequestHeader("Origin", session);
            socket.ConnectAsync(new Uri(url), CancellationToken.None).Wait();
            return socket;
        }

        static void send(ClientWebSocket socket, object message)
        {
            socket.SendAsync(Encoding.UTF8.GetBytes(JObject.FromObject(message).ToString()), WebSocketMessageType.Text, true, CancellationToken.None).Wait();
        }

        // The next message's value, or null when none comes within a second.
        static JObject receive(ClientWebSocket socket)
        {
            var buffer = new byte[64 * 1024];
            var received = socket.ReceiveAsync(buffer, CancellationToken.None);
            if (!received.Wait(1000))
                return null;
            return JObject.Parse((string)JObject.Parse(Encoding.UTF8.GetString(buffer, 0, received.Result.Count))["value"]);
        }

        [Fact]
        public void a_friendly_duel_accepted_is_matched_with_its_inviter_and_fought_to_its_result()
        {
            var answers = new List<JsonObject>();
            var wren = invitedByWren(answers);
            // The invitation's mark touched asks; accepted, Wren is told (with Hero's avatar), and Hero's matcher asks the match
            // server for Wren.
            string screen = touch("InvitationMark.gevClicked");
            Assert.Contains("[5CFF29]Wren[-] challenges you to a friendly duel. Accept?", screen);
            screen = touch("gevYes");
            Assert.Contains("Getting the duel with [5CFF29]Wren[-] ready...", screen);
            ulong hero = (ulong)Account.instance.activeAvatar.id;
            Assert.Equal("accept_dual", (string)answers.Single()["cmd"]);
            Assert.Equal(hero, Convert.ToUInt64(answers.Single()["fromAvatarId"]));

            // Wren's matcher asks for Hero: the two are paired in one room, which Hero enters first as its host, in the arena.
            using var match = open(Url.getMatchServerUrl(), "match-protocol", wren.session);
            send(match, new { method = "friendly.match.request", accountId = wren.accountId, avatarId = wren.avatarId, targetId = hero, partyNumber = 0, autoskill = false, petPartyNo = 1 });
            touch("sleep 1");
            Assert.True(MonoSingleton<MultiPlayManager>.instance.isHost);
            Assert.Equal(StageType.Value.MultiPlayFriendly, MonoSingleton<SceneManager>.instance.currentStageType);

            // Wren's game enters the room, loaded and ready; Hero runs Wren as the room's host and the two fight until one falls.
            JObject room = receive(match);
            using var game = open("ws://" + room["address"] + ":" + room["port"], "game-protocol", wren.session);
            var userInfo = new { accountId = wren.accountId, nickname = "Wren", level = 1,
                avatarInfo = new { avatarId = wren.avatarId, accountId = wren.accountId, name = "Wren", playerCode = 16908288, level = 1, experience = 0 } };
            send(game, new { method = "login", roomId = (uint)room["roomId"], secret = (uint)room["secret"], accountId = wren.accountId, avatarId = wren.avatarId, sceneCode = 0, autoSkill = false, userInfo });
            send(game, new { method = "loaded" });
            send(game, new { method = "ready" });
            // Wren's game takes what the room relays (Hero's sync messages) until the room ends.
            _ = Task.Run(async () => { try { while (true) await game.ReceiveAsync(new byte[64 * 1024], CancellationToken.None); } catch (Exception) { } });
            uint pvpScore = Account.instance.pvpRankInfo == null ? 0 : Account.instance.pvpRankInfo.score;
            // The room's messages take wall-clock time: the start before the fight, the recorded result after it.
            screen = touch("sleep 1", "wait 60", "sleep 1");
            Assert.Contains("You won the friendly duel against Wren!", screen);
            Assert.False(MonoSingleton<MultiPlayManager>.instance.isConnected);

            // A friendly duel is no PvP match: back to the square with the record as it was.
            touch("gevOk");
            Assert.Equal(SceneType.Lobby, MonoSingleton<SceneManager>.instance.currentSceneType);
            Assert.Equal(pvpScore, Account.instance.pvpRankInfo == null ? 0 : Account.instance.pvpRankInfo.score);
            wren.chat.disconnect();
        }

        [Fact]
        public void a_duel_invitation_rejected_or_coming_while_another_waits_is_refused_to_the_inviter()
        {
            var answers = new List<JsonObject>();
            var wren = invitedByWren(answers);
            // A second invitation while the first waits is refused at once.
            invite(wren.chat, wren.accountId, wren.avatarId);
            Assert.Equal("reject_dual", (string)answers.Single()["cmd"]);
            Assert.Equal((int)InvitationRejectReason.AlreadyInviting, Convert.ToInt32(answers.Single()["reason"]));

            // The first rejected from its mark: Wren is told by Hero, no match is asked for and the mark is gone.
            touch("InvitationMark.gevClicked", "gevAnother");
            Assert.Equal((int)InvitationRejectReason.Reject, Convert.ToInt32(answers.Last()["reason"]));
            Assert.Equal("Hero", (string)answers.Last()["fromNickname"]);
            Assert.False(MonoSingleton<MatchingManager>.instance.isConnected());
            Assert.DoesNotContain("challenges you", touch("InvitationMark.gevClicked"));
            wren.chat.disconnect();
        }

        [Fact]
        public void a_friendly_match_called_off_before_the_inviter_asks_leaves_no_request_on_the_match_server()
        {
            var wren = invitedByWren(new List<JsonObject>());
            touch("InvitationMark.gevClicked", "gevYes");
            string screen = touch("FriendlyDualMatcher.closeClicked");
            Assert.Contains("Call off the friendly duel?", screen);
            screen = touch("gevYes");
            Assert.DoesNotContain("Getting the duel with", screen);
            Assert.False(MonoSingleton<MatchingManager>.instance.isConnected());

            // Wren's matcher asks for Hero too late: no room is made.
            using var match = open(Url.getMatchServerUrl(), "match-protocol", wren.session);
            send(match, new { method = "friendly.match.request", accountId = wren.accountId, avatarId = wren.avatarId, targetId = (ulong)Account.instance.activeAvatar.id, partyNumber = 0, autoskill = false, petPartyNo = 1 });
            Assert.Null(receive(match));
            wren.chat.disconnect();
        }

        [Fact]
        public void a_raid_whose_party_falls_gives_nothing_and_goes_back_to_the_raid_screen()
        {
            lobby();
            var avatar = Account.instance.activeAvatar;
            ulong exp = avatar.currentExperience;
            uint coins = Account.instance._raidCoin;
            // The hard goblin king raid (his boss at level 40), its party full and started; the king strikes the party down.
            string screen = touch("DialogMenuManager.openRaid", "HelpPage.gevClose", "MultiPlayRaidStageButtonItem.gevClicked#2");
            Assert.Contains("monsterName: Goblin King", screen);
            touch("DialogMultiPlayRaid.gevEnter", "DialogMultiPlayRaidLobby.gevStartMatching");
            Assert.Equal((DataCode.Value)838862451, MonoSingleton<SceneManager>.instance.currentSceneCode);
            screen = touch("wait 90");
            Assert.True(PlayManager.instance.localPlayer.isDead());
            Assert.Contains("The party fell. The raid has failed: no reward.", screen);
            Assert.False(MonoSingleton<MultiPlayManager>.instance.isConnected);

            screen = touch("gevOk");
            Assert.Contains("raidScore: 0", screen);
            Assert.Equal(exp, Account.instance.activeAvatar.currentExperience);
            Assert.Equal(coins, Account.instance._raidCoin);
            // The room closed, its raiders wait for a party again.
            Assert.Contains("memberNames4: Tamsin", touch("DialogMultiPlayRaid.gevEnter"));
        }
    }
}
