/*
 * Drives the lobby's friends, chat, guild, stall, carrot farm and fishing screens by passing touch
 * a run of button events, typed inputs and sleeps. Each test then checks the screen text touch
 * returns and the client singletons behind it, such as Account.instance, ChatManager.instance and
 * FishingController.instance. Every test begins with lobby(), so friend lists, guild membership
 * and daily counters start from a new account's values. otherPlayerOnChat logs a second guest in
 * over HTTP and gives it a Pomelo chat link of its own, so a whisper crosses two sessions instead
 * of being answered inside one client.
 */
using System.Linq;
using Pelteto.Protocol;
using Xunit;

namespace Pelteto.Tests
{
    // Friends, chat and guild from the lobby, through the host and the server stand-ins.
    public class SocialTests : HostRun
    {
        /// <summary>
        /// Steps that open the friends menu, switch to received requests, accept Mira's request and
        /// confirm it, leaving Mira as the only friend; tests that need a friend first run these
        /// steps.
        /// </summary>
        static readonly string[] acceptMira = { "DialogMenuManager.openFriends", "gevTabAcceepFriends", "DialogFriendsItem.gevAcceptFriend#2", "gevYes" };

        [Fact]
        public void friends_accept_a_request_send_points_request_and_cancel_and_delete()
        {
            lobby();
            // Rowan is offered as a recommendation and Mira as an incoming request, so the
            // received count is 1 against a cap of 30.
            string screen = touch("DialogMenuManager.openFriends", "gevTabAcceepFriends");
            Assert.Contains("levelAndName: Rowan", screen);   // recommended
            Assert.Contains("levelAndName: Mira", screen);    // asked to be friends
            Assert.Contains("requestedFriendsCount: 1/30", screen);

            // The accept touched is on Mira's row, the one who asked; after confirming, the game
            // friends tab shows one friend out of 50.
            screen = touch("DialogFriendsItem.gevAcceptFriend#2", "gevYes", "gevTabGameFriends");
            Assert.Contains("friendsCount: 1/50", screen);
            // Single throws unless friends holds exactly one entry, so this also proves accepting
            // added one friend and no more.
            Assert.True(Account.instance.friends.Values.Single().nickname == "Mira");

            // Sending points to Mira starts her daily wait, shown as 23:59, so the following Send
            // All finds no friend left to send to.
            screen = touch("DialogFriendsItem.gevSendFatigue#2", "gevYes");
            Assert.Contains("timeLabel: 23:59", screen);
            screen = touch("gevSendAll");
            Assert.Contains("You have already sent cash points to every friend today.", screen);

            // gevOk dismisses the message; proposing to the recommended player, Rowan, puts one
            // entry in the outgoing list under My Requests.
            screen = touch("gevOk", "DialogFriendsItem.gevProposeFriend", "gevYes", "gevTabAcceepFriends", "gevSubTabMyRequests");
            Assert.Contains("requestedFriendsCount: 1/30", screen);
            // requestFriendsByMe holds outgoing requests, kept apart from requestedFriends, which
            // holds incoming ones.
            Assert.Equal("Rowan", Account.instance.requestFriendsByMe.Values.Single().nickname);
            // The delete-or-reject control on an outgoing request withdraws it, leaving the
            // outgoing map empty.
            touch("DialogFriendsItem.gevDeleteOrReject", "gevYes");
            Assert.Empty(Account.instance.requestFriendsByMe);

            // The same control on the game friends tab removes a friend, so both the count and the
            // friends map go back to zero.
            screen = touch("gevTabGameFriends", "DialogFriendsItem.gevDeleteOrReject", "gevYes");
            Assert.Contains("friendsCount: 0/50", screen);
            Assert.Empty(Account.instance.friends);
        }

        [Fact]
        public void friends_a_declined_request_is_gone()
        {
            lobby();
            // Rejecting Mira's incoming request removes it without adding her, so both collections
            // end up empty.
            touch("DialogMenuManager.openFriends", "gevTabAcceepFriends", "DialogFriendsItem.gevDeleteOrReject#2", "gevYes");
            Assert.Empty(Account.instance.requestedFriends);
            Assert.Empty(Account.instance.friends);
        }

        [Fact]
        public void friends_points_go_to_a_friend_once_a_day()
        {
            lobby();
            touch(acceptMira);
            // With one friend, Send All sends 1 point and records the day's send for that friend.
            string screen = touch("gevTabGameFriends", "gevSendAll", "gevYes");
            Assert.Contains("You sent 1 cash points to your friends.", screen);
            // A single send to the same friend is then refused, so Send All and the per-friend
            // button share one daily record.
            screen = touch("gevOk", "DialogFriendsItem.gevSendFatigue#2", "gevYes");
            Assert.Contains("Points were already sent today.", screen);
        }

        [Fact]
        public void chat_joins_a_channel_sends_whispers_and_moves()
        {
            lobby();
            // Opening the chat dialog connects and joins channel 1 when no other channel has been
            // chosen.
            string screen = touch("DialogGameInfoUI.gevOpenChatDialog");
            Assert.Contains("Joined chat channel 1.", screen);

            // An "input <field> <text>" step fills a text field; with no whisper target set,
            // gevSend posts to the channel.
            screen = touch("input chatInput Hello square", "gevSend");
            Assert.Contains("nickName: [FFFFFF]［Channel］[-][5CFF29]Hero[-]\nmessage: Hello square", screen);
            // The same line is read back from the chat records through makeChatMessage, where the
            // name is followed by a colon.
            Assert.Contains("Hero[-]: Hello square", ChatManager.instance.getChatRecordsBack().Select(ChatManager.makeChatMessage).Last());

            // A name in whisperInput turns the send into a whisper; Mira has no chat link, so the
            // server reports she cannot receive it, yet the outgoing line still shows.
            screen = touch("input whisperInput Mira", "input chatInput psst", "gevSend");
            Assert.Contains("nickName: To [5CFF29]Mira[-]\nmessage: psst", screen);
            Assert.Contains("Mira[-] cannot receive whispers now.", screen);
            // The Whisper filter lists only whispers; switching back to All keeps later screens
            // unfiltered.
            screen = touch("gevFilter Whisper");
            Assert.Contains("messages: [FC5598]［Whisper］[-][5CFF29]Hero[-]: psst\n", screen);
            touch("gevFilter All");

            // The whisper target is cleared first so the next action is taken as a channel change,
            // not a whisper.
            screen = touch("input whisperInput ", "input channelInput 3", "gevChangeChannel");
            Assert.Contains("Moved to chat channel 3.", screen);
            Assert.Equal(3, ChatManager.instance.currentChannelId);
        }

        [Fact]
        public void chat_a_whisper_goes_to_another_player_on_chat_and_one_comes_back()
        {
            // Hero joins chat before Wren connects; the whispers list collects every whisper
            // Wren's link receives.
            lobby();
            touch("DialogGameInfoUI.gevOpenChatDialog");
            var whispers = new System.Collections.Generic.List<SimpleJson.JsonObject>();
            var wren = otherPlayerOnChat("Wren", whispers);

            // The sleep gives the whisper time to reach Wren and for Wren's whisper_response to
            // come back, which keeps the cannot-receive notice off the screen.
            string screen = touch("input whisperInput Wren", "input chatInput are you there", "gevSend", "sleep 2.5");
            Assert.Equal("are you there", (string)whispers.Single()["content"]);
            Assert.DoesNotContain("cannot receive whispers", screen);

            // The sender fields are left empty: the chat server names the link's player.
            var whisper = new SimpleJson.JsonObject { { "cmd", "whisper" }, { "fromAccountId", 0 }, { "fromNickname", "" }, { "fromAvatarId", 0 },
                { "fromAvatarCode", 16908288 }, { "toNickname", "Hero" }, { "content", "right here" } };
            // Sent over Wren's own link with an empty answer callback; only the screen shows
            // whether it arrived.
            wren.chat.request("connector.entryHandler.broadcastToChatServers", whisper, answer => { });
            // A bare screen step lets the host handle the incoming whisper before the screen text
            // is read.
            screen = touch("screen");
            Assert.Contains("nickName: From [5CFF29]Wren[-]\nmessage: right here", screen);
            // Wren's link is closed so it does not outlive the test.
            wren.chat.disconnect();
        }

        // Another guest of the game server with one avatar, on chat through a Pomelo link of its own; whispers to it are
        // kept and answered as the game answers them. With its game session, account and avatar.
        internal static (Pomelo.DotNetClient.PomeloClient chat, string session, ulong accountId, ulong avatarId) otherPlayerOnChat(string name, System.Collections.Generic.List<SimpleJson.JsonObject> whispers)
        {
            // Every request goes to the game server's HTTP URL, using one HttpClient so the
            // session cookie set at login travels with the later calls.
            string url = Url.getGameServerUrl();
            var http = new System.Net.Http.HttpClient();
            // Posts a form-encoded body and blocks on Result; the first Set-Cookie's name=value
            // part, the text before its first ';', becomes a Cookie header for every later
            // request.
            string post(string path, string form)
            {
                var content = new System.Net.Http.StringContent(form, System.Text.Encoding.UTF8, "application/x-www-form-urlencoded");
                var answer = http.PostAsync(url + path, content).Result;
                if (answer.Headers.TryGetValues("Set-Cookie", out var cookies))
                    http.DefaultRequestHeaders.Add("Cookie", cookies.First().Split(';')[0]);
                return answer.Content.ReadAsStringAsync().Result;
            }
            // The login data is a query string, zlib-compressed, Base64-encoded and URL-escaped
            // into the data field; leaving packed open lets ToArray read it once the using block
            // has flushed the compressed bytes.
            var packed = new System.IO.MemoryStream();
            using (var zlib = new System.IO.Compression.ZLibStream(packed, System.IO.Compression.CompressionLevel.Optimal, true))
                zlib.Write(System.Text.Encoding.UTF8.GetBytes("platform=1&access_token=&language=en"));
            string accountId = (string)Newtonsoft.Json.Linq.JObject.Parse(post("/login", "data=" + System.Uri.EscapeDataString(System.Convert.ToBase64String(packed.ToArray()))))["accountId"];
            // Creates one avatar with the given name on the new account; the returned avatarId
            // selects it in the next call.
            string avatarId = (string)Newtonsoft.Json.Linq.JObject.Parse(post("/game/accounts/" + accountId + "/avatars", "name=" + name + "&player_code=16908288"))["avatarId"];
            // EnsureSuccessStatusCode throws on a non-success status, so a failed avatar fetch
            // stops the setup at this point.
            http.GetAsync(url + "/game/accounts/" + accountId + "/avatars/" + avatarId).Result.EnsureSuccessStatusCode();
            // The session id is the stored cookie's text after its first '=' and before any second
            // '='.
            string session = http.DefaultRequestHeaders.GetValues("Cookie").First().Split('=')[1];

            var chat = new Pomelo.DotNetClient.PomeloClient(false);
            var address = Url.getChatServerAddress();
            // The calls are nested so their order holds: init, then connect, then, once the
            // handshake completes, entering chat with the game session id, which ties this link to
            // that player.
            chat.initClientExtented(address.key, int.Parse(address.value), 1000, () => chat.connect(null, handshake =>
                chat.request("connector.entryHandler.enter", new SimpleJson.JsonObject { { "sessionId", session }, { "appear", false }, { "rid", 1 },
                    { "transform", new ChatTransform().toJson() } }, entered => { })));
            // Each whisper received is recorded, then answered with a whisper_response addressed
            // to the sender's fromAccountId, as the game client answers one.
            chat.on("onWhisper", message =>
            {
                whispers.Add(message);
                chat.request("connector.entryHandler.broadcastToChatServers", new SimpleJson.JsonObject { { "cmd", "whisper_response" },
                    { "fromAccountId", ulong.Parse(accountId) }, { "fromNickname", name }, { "to", message["fromAccountId"] } }, answer => { });
            });
            // One screen step before returning, so the host handles the new link's traffic before
            // the caller goes on.
            touch("screen");
            return (chat, session, ulong.Parse(accountId), ulong.Parse(avatarId));
        }

        [Fact]
        public void chat_the_input_holds_the_longest_message_and_the_server_refuses_a_longer_one()
        {
            lobby();
            // Seventy characters are typed, but the record holds MaxContent of them, so the input
            // cuts the message before it is sent.
            touch("DialogGameInfoUI.gevOpenChatDialog", "input chatInput " + new string('a', 70), "gevSend");
            Assert.Equal(new string('a', StandIns.ChatServerStandIn.MaxContent), ChatManager.instance.getChatRecordsBack().Last().message);

            // Calling sendChatMessage directly gets past the input's limit; the server refuses the
            // longer text and the client ends up disconnected.
            ChatManager.instance.sendChatMessage(new string('b', StandIns.ChatServerStandIn.MaxContent + 1));
            string screen = touch("screen");
            Assert.Contains("The chat server turned the message down.", screen);
            Assert.False(ChatManager.instance.isConnected);
        }

        [Fact]
        public void guild_search_join_members_leave_found_one_accept_a_request_and_name_a_sub_master()
        {
            lobby();
            // Opens the guild screen without founding, searches by name, and finds Embers, whose
            // master is Rowan.
            string screen = touch("DialogMenuManager.openGuildEstablish false", "gevSearch", "input inputName Embers", "gevSearchGuild");
            Assert.Contains("guildName: Embers\nmasterName: Rowan", screen);

            // After joining, the managing view lists Rowan as master and Hero at level 1, two of
            // 30 members.
            screen = touch("gevJoinGuild", "gevOpenManaging");
            Assert.Contains("guildManager: Rowan", screen);
            Assert.Contains("memberCount: 2/30", screen);
            Assert.Contains("levelAndAvatarName: Lv1 Hero", screen);
            Assert.True(Account.instance.isGuildJoined());

            // A member who is not the master can leave; isGuildJoined then reports false.
            touch("gevLeave", "gevYes");
            Assert.False(Account.instance.isGuildJoined());

            // Founding Lanterns makes Hero the master; the gold shown afterwards is 90,000.
            screen = touch("DialogMenuManager.openGuildEstablish false", "input guildName Lanterns", "gevEstablish");
            Assert.Contains("guildName: Lanterns", screen);
            Assert.Contains("guildManager: Hero", screen);
            Assert.Contains("goldText: 90,000", screen);

            // Mira asks to join the new guild: taken in, then named sub-master.
            screen = touch("gevOpenManaging", "gevTabAcceptMember");
            Assert.Contains("requestCount: Requests 1 / 30", screen);
            // Accepting takes Mira in, so the member count rises to 2 of 30.
            screen = touch("gevAccept", "gevYes", "gevTabGuildMember");
            Assert.Contains("memberCount: 2/30", screen);
            // Delegation picks the selected member, then asks to confirm by name before anything
            // changes.
            screen = touch("gevDelegateSubManager", "gevSelectItem", "gevConfirmDelegation");
            Assert.Contains("Make Mira the sub-master?", screen);
            touch("gevYes");
            // Single by name fails unless Mira is listed once; the guild's subMaster must hold her
            // accountId.
            GuildMemberInfo mira = Account.instance.guild.guildMembers.Single(m => m.name == "Mira");
            Assert.Equal(mira.accountId, Account.instance.guild.guildInfo.subMaster);
        }

        [Fact]
        public void guild_names_refused_a_master_cannot_leave_and_a_request_is_turned_down()
        {
            lobby();
            touch("DialogMenuManager.openGuildEstablish false");
            // A name with a disallowed word is refused before any guild is made.
            Assert.Contains("That name contains a word that is not allowed.", touch("input guildName badword", "gevEstablish"));
            // Lowercase embers is refused as in use against the existing Embers, so the name check
            // ignores case.
            Assert.Contains("That guild name is already in use.", touch("gevOk", "input guildName embers", "gevEstablish"));
            // Starlight has 9 characters, one over the limit of 8, so it is refused; after all
            // three refusals Hero is in no guild.
            Assert.Contains("A guild name has 2 to 8 characters.", touch("gevOk", "input guildName Starlight", "gevEstablish"));
            Assert.False(Account.instance.isGuildJoined());

            // Lanterns passes every check and Hero becomes master; a master's leave is then
            // refused and the membership stays.
            touch("gevOk", "input guildName Lanterns", "gevEstablish");
            Assert.Contains("The master must hand over the guild before leaving.", touch("gevLeave", "gevYes"));
            Assert.True(Account.instance.isGuildJoined());

            // A request turned down is gone.
            string screen = touch("gevOk", "gevOpenManaging", "gevTabAcceptMember", "gevRefusal", "gevYes");
            Assert.Contains("requestCount: Requests 0 / 30", screen);
            Assert.Equal(1, Account.instance.guild.guildMembers.Count);
        }

        [Fact]
        public void stall_menu_opens_from_the_lobby()
        {
            lobby();
            // Only checks that the stall menu opens with its title.
            Assert.Contains("titleText: Stall", touch("DialogMenuManager.openStallMenu"));
        }

        [Fact]
        public void carrot_farm_harvests_the_first_step_for_sub_cash_and_not_one_still_growing()
        {
            lobby();
            string screen = touch("DialogMenuManager.openCarrotPoint");
            // The points grow 2 for each started hour of the day; at 13:xx the label reads 28 /
            // 80, and even at 23:xx it reaches only 48.
            Assert.Contains("progressLabel: " + (System.DateTime.Now.Hour + 1) * 2 + " / 80", screen);

            // Harvesting the first step adds its reward to subCash and counts one use in
            // cashPointUsedCount.
            screen = touch("gevPressedPointButton_1");
            Assert.Contains("message: Harvest complete!", screen);
            Assert.Equal(1005u, Account.instance.subCash);
            Assert.Equal(1, (int)Account.instance.cashPointUsedCount);

            // 80 points are more than the hours of a day give: the last step shows its reward as still growing.
            screen = touch("gevPressedPointButton_5");
            Assert.Contains("targetAmount: 80\ndefaultAmount: x20", screen);
            Assert.DoesNotContain("canReciveAmount: x20", screen);
            Assert.Equal(1005u, Account.instance.subCash);
            Assert.Equal(1, (int)Account.instance.cashPointUsedCount);
        }

        [Fact]
        public void fishing_casts_catch_fish_of_the_table_into_the_fish_bowl_with_or_without_the_chance()
        {
            lobby();
            // Starting a cast uses one of the day's 5 casts, so 4/5 remain; held is the fish total
            // before this cast lands.
            string screen = touch("FishingController.startFishing");
            int held = Account.instance.getFishList().Sum(f => f.value);
            Assert.True(FishingController.instance.isFishing);
            Assert.Contains("fishingCount: 4/5", screen);
            // A row for each fish a catch can give: the new account's three silver carp counted.
            Assert.Contains("amount: x 3\nname: Silver Carp", screen);

            // The catch, drawn from fish_table, is one more of its kind in the bowl.
            touch("sleep 2.5");
            Assert.False(FishingController.instance.isFishing);
            Assert.Equal(held + 1, Account.instance.getFishList().Sum(f => f.value));
            // Every kind in the bowl must map through getFishCode to a fish_table template, so no
            // catch falls outside the table.
            Assert.All(Account.instance.getFishList(), f => Assert.NotNull(FishTable.instance.getTemplate(ContentHelper.Fish.getFishCode((PaymentMethod)f.type))));

            // A cast that takes the chance also lands exactly one fish.
            touch("FishingController.startFishing", "gevChance", "sleep 2.5");
            Assert.Equal(held + 2, Account.instance.getFishList().Sum(f => f.value));
        }

        [Fact]
        public void fishing_stops_when_the_day_s_bait_is_used()
        {
            lobby();
            // The first cast plus four more, each waited out for 2.2 seconds, use all five of the
            // day's casts.
            touch("FishingController.startFishing");
            int held = Account.instance.getFishList().Sum(f => f.value);
            touch("sleep 2.2");
            for (int i = 0; i < 4; i++)
                touch("FishingController.startFishing", "sleep 2.2");
            Assert.Equal(held + 5, Account.instance.getFishList().Sum(f => f.value));
            // A sixth cast is refused with the no-bait message and fishing does not start.
            Assert.Contains("No bait is left today.", touch("FishingController.startFishing"));
            Assert.False(FishingController.instance.isFishing);
        }
    }
}
