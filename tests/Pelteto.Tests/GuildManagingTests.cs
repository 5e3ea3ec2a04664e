/*
 * Exercises guild management through the managing popup and the guild shop, with HostRun's touch
 * driving gestures and reopened() checking what the server kept. Founding Lanterns makes the
 * account master; joining Embers makes it an ordinary member of a guild whose notice is already
 * set. The last test calls SessionManager directly with callbacks, skipping the popup's own input
 * limits, to reach the server's refusals.
 */
using System.Linq;
using Xunit;

namespace Pelteto.Tests
{
    // The guild managing popup's changes and the guild shop's refresh, through the host and the server stand-ins.
    public class GuildManagingTests : HostRun
    {
        /// <summary>
        /// Founds Lanterns and opens the managing popup, leaving the account master of an empty
        /// guild.
        /// </summary>
        static readonly string[] foundLanterns = { "DialogMenuManager.openGuildEstablish false", "input guildName Lanterns", "gevEstablish", "gevOpenManaging" };
        static readonly string[] joinEmbers = { "DialogMenuManager.openGuildEstablish false", "gevSearch", "input inputName Embers", "gevSearchGuild", "gevJoinGuild" };

        // The managing popup opened again asks the server for the guild.
        static Protocol.GuildInfo reopened()
        {
            // Closing and reopening reloads the guild from the server, so the GuildInfo returned
            // shows what the server stored, not only local edits.
            touch("DialogGuildManagingPopup.gevClose", "gevOpenManaging");
            return Account.instance.guild.guildInfo;
        }

        [Fact]
        public void the_master_edits_the_notice_and_introduction_and_turns_auto_accept_on()
        {
            lobby();
            touch(foundLanterns);
            // gevEditContents both enters and leaves edit mode, with the new text typed in
            // between.
            string screen = touch("gevEditContents", "input editInput Meet at noon", "gevEditContents");
            Assert.Contains("guildInfoContents: Meet at noon", screen);
            screen = touch("gevSubTabIntroduction");
            Assert.Contains("guildInfoContents: No introduction yet.", screen);
            screen = touch("gevEditContents", "input editInput Friendly folk", "gevEditContents");
            Assert.Contains("guildInfoContents: Friendly folk", screen);
            // The auto-accept toggle on the accept tab sets applyType to 1.
            touch("gevTabAcceptMember", "gevToggleAutoAccept");
            Assert.Equal(1, Account.instance.guild.guildInfo.applyType);

            Protocol.GuildInfo info = reopened();
            Assert.Equal("Meet at noon", info.notice);
            Assert.Equal("Friendly folk", info.introduction);
            Assert.Equal(1, info.applyType);
            // After the popup closes, the guild main screen shows the new notice.
            Assert.Contains("guildContents: Meet at noon", touch("DialogGuildManagingPopup.gevClose"));
        }

        [Fact]
        public void a_member_not_managing_the_guild_cannot_change_its_notice()
        {
            lobby();
            touch(joinEmbers);
            string screen = touch("gevOpenManaging", "gevEditContents", "input editInput Hello", "gevEditContents");
            Assert.Contains("Only the guild master can do that.", screen);
            // The member's edit is refused and the server still holds Embers' notice.
            Assert.Equal("Camp at dusk.", reopened().notice);
        }

        [Fact]
        public void the_master_changes_the_emblem_for_cash()
        {
            lobby();
            touch(foundLanterns);
            // Selecting the fifth emblem asks for 100 gems; confirming leaves cash at 900 and the
            // server stores Guildmark05.
            string screen = touch("gevTabGuildMark", "DialogGuildMarkListItem.gevToggleSelection#5");
            Assert.Contains("desc: Change the guild emblem for 100 Gems?", screen);
            screen = touch("gevConfirmChange");
            Assert.Contains("cashText: 900", screen);
            Assert.Equal("Guildmark05", reopened().guildEmblem);
            Assert.Equal(900u, Account.instance.cash);
        }

        [Fact]
        public void the_master_hands_the_guild_to_a_member_for_cash_and_may_then_leave()
        {
            lobby();
            touch(foundLanterns);
            // Accepting the pending applicant adds a member before the members tab opens.
            touch("gevTabAcceptMember", "gevAccept", "gevYes", "gevTabGuildMember");
            string screen = touch("gevDelegateMainManager", "gevSelectItem", "gevConfirmDelegation");
            Assert.Contains("descLabel: Hand the guild over to Mira for 100 gems?", screen);
            screen = touch("gevPayment1");
            Assert.Contains("guildManager: Mira", screen);
            Assert.Contains("cashText: 900", screen);
            Protocol.GuildInfo info = reopened();
            // The new master is checked by account id, taken from the member list by name.
            Assert.Equal(Account.instance.guild.guildMembers.Single(m => m.name == "Mira").accountId, info.master);

            // No longer master: the dismissal is refused, and leaving is allowed.
            Assert.Contains("Only the guild master can do that.", touch("gevDismissGuild"));
            // The former master may leave, after which the account is in no guild.
            touch("gevOk", "DialogGuildManagingPopup.gevClose", "gevLeave", "gevYes");
            Assert.False(Account.instance.isGuildJoined());
        }

        [Fact]
        public void the_master_dismisses_the_guild_once_its_name_is_typed()
        {
            lobby();
            touch(foundLanterns);
            // Dismissal needs the guild's exact name typed; the lower-case spelling is refused and
            // the guild remains.
            string screen = touch("gevDismissGuild", "gevYes");
            Assert.Contains("inputDesc: Type the guild's name.", screen);
            screen = touch("input inputs lanterns", "gevConfirm");
            Assert.Contains("That is not the guild's name.", screen);
            Assert.True(Account.instance.isGuildJoined());

            screen = touch("gevOk", "input inputs Lanterns", "gevConfirm");
            Assert.Contains("The guild has been dismissed.", screen);
            Assert.False(Account.instance.isGuildJoined());
            // The founding screen follows, and the name is free again.
            screen = touch("gevOk");
            // The founding screen shows its cost again, and the freed name can be used at once.
            Assert.Contains("cost: 10,000", screen);
            touch("input guildName Lanterns", "gevEstablish");
            Assert.Equal("Lanterns", Account.instance.guild.guildInfo.guildName);
        }

        [Fact]
        public void the_guild_shop_stock_is_refreshed_for_sub_cash_once_something_was_bought_today()
        {
            lobby();
            touch(joinEmbers);
            // Refreshing is refused until something has been bought today.
            string screen = touch("DialogGuildMain.gevGuildHall", "GuildHallItemController.gevGuildShop", "DialogGuildShop.gevRefresh");
            Assert.Contains("The stock can be refreshed once you have bought something today.", screen);

            // Guild coins earned: the server's and the account's.
            StandIns.GameServerStandIn.GiveGuildCoinsForTest(100);
            // Coins are set on both the server and the account so the client's balance check and
            // the server's purchase agree: 100 less the first item's 30 is 70, and its stock drops
            // from 3 to 2.
            Account.instance.setGuildCoin(100);
            screen = touch("gevOk", "GuildShopItem.gevClicked", "gevPayment1");
            Assert.Contains("itemSellCount: 2 left", screen);
            Assert.Contains("coin: 70", screen);

            // After the purchase the refresh is offered with all five of today's refreshes left.
            screen = touch("DialogGuildShop.gevRefresh");
            Assert.Contains("Renew the goods and their stock? (5/5 left today)", screen);
            // Paying with sub cash restores the first item's stock to 3, leaves 4 refreshes and
            // sub cash at 990.
            screen = touch("gevPayment1");
            Assert.Contains("refreshButton: Refresh (4 left)", screen);
            Assert.Contains("itemSellCount: 3 left", screen);
            Assert.Equal(990u, Account.instance.subCash);
        }

        [Fact]
        public void the_server_refuses_a_long_notice_a_prohibited_introduction_and_a_refresh_past_the_days_count()
        {
            lobby();
            touch(foundLanterns);
            SessionManager session = SessionManager.instance;
            Account account = Account.instance;
            // The input cuts a notice at 48 characters; one sent longer, as the popup's own check allows for.
            session.changeNotice(account.id, account.guild.guildId, new string('n', 49), (result, value, retry) => session.requestErrorAction(result, retry));
            Assert.Contains("A notice has at most 48 characters, an introduction 24.", touch("screen"));
            // A prohibited word in the introduction is refused, so the server keeps an empty
            // introduction.
            session.changeIntroduction(account.id, account.guild.guildId, "badword", (result, value, retry) => session.requestErrorAction(result, retry));
            Assert.Contains("That name contains a word that is not allowed.", touch("gevOk"));
            Assert.Equal("", reopened().introduction);

            // Five refreshes a day, each for twice the cash of the one before.
            int refreshes = 0;
            // Six calls against a daily limit of five: the first five succeed and the sixth's
            // refusal is shown.
            for (int i = 0; i < 6; i++)
                session.refreshGuildShop(account.id, PaymentMethod.Cash, (result, value, retry) =>
                {
                    if (SessionManager.isOK(result)) refreshes++; else session.requestErrorAction(result, retry);
                });
            Assert.Contains("The guild shop's refreshes for today are used up.", touch("gevOk"));
            Assert.Equal(5, refreshes);
        }
    }
}
