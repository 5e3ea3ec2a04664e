/*
 * Drives the guild total war lobby dialog: on activation it shows the leader card and three team
 * icons, fills the cooperation or competition tab from server data, and warns about late-night
 * entry. Server replies are cached in private fields, and the tabs reuse that cache until it is
 * reset or refreshed. Entering a battle is a chain of callbacks: an optional empty-party
 * confirmation, the entry-time check, the ticket check with an optional purchase, the gold and
 * item-limit checks, saving the party if it changed, and finally the start request that loads the
 * battle scene.
 */
using System;
using UnityEngine;

namespace Pelteto
{
    public class DialogGuildTotalWarLobby : DialogBase
    {
        /// <summary>
        /// Each stand gets one spawned team icon, so the length of this array sets the size of
        /// _teamIconObjects and _teamIcons in Awake.
        /// </summary>
        [SerializeField]
        private Transform[] _teamStand;
        [SerializeField]
        private Transform _avatarCardTransform;
        [SerializeField]
        private UILabel _levelLabel;
        [SerializeField]
        private UILabel _accountNickLabel;
        [SerializeField]
        private UILabel _guildTotalWarStartButtonLabel;
        [SerializeField]
        private GuildTotalWarCooperation _guildTotalWarCooperation;
        [SerializeField]
        private GuildTotalWarCompetition _guildTotalWarCompetition;
        [SerializeField]
        private UIToggle[] _guildTab;
        /// <summary>
        /// Index 0 is the cooperation tab's new-reward marker and index 1 is the competition tab's.
        /// </summary>
        [SerializeField]
        private GameObject[] _guildTabNewIcon;
        [SerializeField]
        private UILabel _autoSkillCost;
        [SerializeField]
        private UIToggle _autoSkillToggle;
        [SerializeField]
        private GameObject[] enablePetContent;
        public GameObject petCautionAP;
        private GameObject _avatarCardObject;
        private GameObject[] _teamIconObjects;
        private TotalWarTeamIcon[] _teamIcons;
        private SupporterManager _supporterManager;
        private Account _account;
        /// <summary>
        /// Holds DataCode.Value.Invalid until the info request succeeds, and
        /// gevShowGuildCooperation uses that to decide whether to fetch again.
        /// </summary>
        private DataCode.Value _guildTotalWarCode;
        private int _rewardCount;
        private int _maxReceivableReward;
        /// <summary>
        /// Stays 0 when the player's account is absent from the damage list, because the fetch
        /// resets it first and only overwrites it on a match.
        /// </summary>
        private ulong _playerTotalDamage;
        /// <summary>
        /// The damage-list callback adds every entry's damage to this running sum, so it has to be
        /// reset before each fetch or the totals would add up twice.
        /// </summary>
        private ulong _guildTotalDamage;
        private uint _weeklyGuildTotalDamage;
        private int _guildRank;
        /// <summary>
        /// _guildRank and _prevRank both at 0 mean the competition data has not been loaded;
        /// resetGuildTotaWarLobbyInfo does not clear them.
        /// </summary>
        private int _prevRank;
        private int _remainTicketCount;
        /// <summary>
        /// Used as a flag: any value above 0 counts as having a previous battle.
        /// </summary>
        private int _hasPrevBattle;
        private DateTime alertEnterTimeStart;
        private DateTime limitEnterTimeStart;
        private DateTime limitEnterTimeEnd;

        private void Awake()
        {
            // The icon arrays are sized to the number of stands so that setTeamIcons can fill them
            // index by index.
            int num = this._teamStand.Length;
            this._teamIconObjects = new GameObject[num];
            this._teamIcons = new TotalWarTeamIcon[num];
            this._account = Singleton<Account>.instance;
            this._supporterManager = Singleton<SupporterManager>.instance;
            // These three times are first computed from the server date when the dialog awakes: the
            // warning starts at 23:00, entry is refused from 23:30, and the window ends at the
            // next midnight. They are recomputed from the current server date on each activation
            // and entry attempt.
            this.alertEnterTimeStart = TimeManager.serverTime.Date.AddHours(23.0);
            this.limitEnterTimeStart = TimeManager.serverTime.Date.AddHours(23.0).AddMinutes(30.0);
            this.limitEnterTimeEnd = TimeManager.serverTime.Date.AddDays(1.0);
            // Each pet-related object is shown or hidden according to the single
            // PropertyTable.enablePetContent setting.
            if (this.enablePetContent != null)
            {
                for (int index = 0; index < this.enablePetContent.Length; ++index)
                    this.enablePetContent[index].SetActive(PropertyTable.enablePetContent);
            }
        }

        public override void onActivateDialogMenu()
        {
            base.onActivateDialogMenu();
            this.init(L10n.getText("txt_ui_guild_totalwar"), this.gameObject);
            uint autoSkillCost = PropertyTable.autoSkillCost;
            this._autoSkillCost.text = autoSkillCost.ToString();
            // The toggle is switched on only when auto skill is saved as on and the account can
            // still pay the current cost, so a saved choice the player can no longer afford opens
            // switched off.
            bool active = this.isUseAutoSkill() && this._account.hasEnoughGold(autoSkillCost);
            this._autoSkillToggle.Set(active, true);
            this.setTeamIcons();
            // Selecting the first tab and calling gevShowGuildCooperation directly makes the
            // cooperation view the default, fetching it when nothing is cached.
            this._guildTab[0].Set(true, true);
            this.gevShowGuildCooperation();
            this.updateEnterTimes();
            // Between 23:00 and midnight of the server day, a bottom message warns as soon as the
            // lobby opens.
            if (this.alertEnterTimeStart.Subtract(TimeManager.serverTime).Ticks <= 0L && this.limitEnterTimeEnd.Subtract(TimeManager.serverTime).Ticks > 0L)
                AlertMessage.showBottomMessage(L10n.getText("txt_msg_guild_totalwar_time_limit"), Colors.alertCampfireTitleColor);
            this.updatePetCautionAPFlag();
        }

        public override void onDeactivateDialogMenu()
        {
            base.onDeactivateDialogMenu();
            // Unsaved party edits are sent to the server when the dialog closes, so a change is
            // kept even if no battle is started.
            if (!this._supporterManager.isGuildTotalWarPartyChanged())
                return;
            this._supporterManager.reqSaveGuildTotalWarParty();
        }

        public void open()
        {
            // The reset makes _guildTotalWarCode invalid, so the next cooperation view requests
            // fresh data.
            this.resetGuildTotaWarLobbyInfo();
            this.setGuildTotalWarLeaderInfo();
        }

        public void refreshCoopInfo()
        {
            this.reqGetGuildTotalWarInfo(new Action(this.openGuildTotalWarCoopInfo));
        }

        public void refreshCoopInfo(int rewardCount)
        {
            // Takes a reward count the caller already holds and redraws the cooperation view
            // without a server request, keeping the cached damage totals and max reward index.
            this._rewardCount = rewardCount;
            this.openGuildTotalWarCoopInfo();
        }

        public void refreshCompeteInfo()
        {
            this.reqGetGuildTotalWarCompeteLobbyInfo(new Action(this.openGuildTotalWarCompeteInfo));
        }

        private void openGuildTotalWarCoopInfo()
        {
            this.setCoopRewardNewIconInfo();
            this.setGuildTotalWarRemainCountInfo();
            this._guildTotalWarCompetition.close();
            // Only one of the two panels is open at a time: each open method closes the other
            // panel first.
            this._guildTotalWarCooperation.open(this._rewardCount, this._maxReceivableReward, this._playerTotalDamage, this._guildTotalDamage, this);
        }

        private void openGuildTotalWarCompeteInfo()
        {
            this._guildTotalWarCooperation.close();
            this._guildTotalWarCompetition.open(this._weeklyGuildTotalDamage, this._guildRank, this._prevRank, this._hasPrevBattle > 0, this);
        }

        private void setGuildTotalWarLeaderInfo()
        {
            AvatarCard avatarCard = GUIObject.activate<AvatarCard>(ref this._avatarCardObject, "AvatarCardMini", this._avatarCardTransform);
            avatarCard.setAvatarCard(this._account.activeAvatar, false, PartyType.None, true);
            this._levelLabel.text = "Lv" + this._account.activeAvatar.currentLevel;
            this._accountNickLabel.text = this._account.accountNick;
        }

        private void setGuildTotalWarRemainCountInfo()
        {
            string text = L10n.getText("txt_ui_guild_totalwar_enter_2");
            this._guildTotalWarStartButtonLabel.text = string.Format(text, this._remainTicketCount, PropertyTable.countMaxGuildTotalWarTicket);
        }

        private void setCoopRewardNewIconInfo()
        {
            // The marker shows while the reward count is at most the max receivable index; for
            // example, with max 2 it shows for counts 0 to 2 and hides at 3.
            this._guildTabNewIcon[0].SetActive(this._rewardCount < this._maxReceivableReward + 1);
        }

        private void setCompeteRewardNewIconInfo()
        {
            // DateTime.MinValue counts as no reward ever received, and the marker stays hidden.
            if (this._account.guildTotalWarCompeteRewardDate == DateTime.MinValue)
            {
                this._guildTabNewIcon[1].SetActive(false);
            }
            else
            {
                // Sunday is moved from 0 to 7 so that going back (day - 1) days always reaches
                // this week's Monday: Wednesday (3) goes back 2 days and Sunday (7) goes back 6.
                int num = (int)TimeManager.serverTime.DayOfWeek;
                int dayOfWeek = num != 0 ? num : 7;
                // The marker shows only when the last reward date is earlier than midnight at the
                // start of this Monday and there was a previous battle.
                this._guildTabNewIcon[1].SetActive(TimeManager.serverTime.AddDays((double)-(dayOfWeek - 1)).Date.Subtract(this._account.guildTotalWarCompeteRewardDate).Ticks > 0L && this._hasPrevBattle > 0);
            }
        }

        private void setTeamIcons()
        {
            int index1 = 0;
            for (int length = this._teamStand.Length; index1 < length; ++index1)
                this._teamIcons[index1] = GUIObject.activate<TotalWarTeamIcon>(ref this._teamIconObjects[index1], "TotalWarTeamIcon", this._teamStand[index1]);
            // Each party type from GuildTotalWarParty1 up to, but not including, value 204 is
            // mapped to an icon slot by subtracting 201; for example, value 202 fills slot 1.
            int index2 = 204;
            for (PartyType index3 = PartyType.GuildTotalWarParty1; (int)index3 < index2; ++index3)
            {
                int index4 = (int)index3 - 201;
                RaidParty guildTotalWarParty = this._supporterManager.getGuildTotalWarParty(index3);
                this._teamIcons[index4].setAvatars(index3, guildTotalWarParty);
            }
        }

        private bool isUseAutoSkill()
        {
            return this._account.isUseAutoSkill(AutoValueType.GuildTotalWar);
        }

        private void setAutoSkill(bool value)
        {
            this._account.saveAutoSkill(AutoValueType.GuildTotalWar, value);
        }

        private void resetGuildTotaWarLobbyInfo()
        {
            // Ranks and _hasPrevBattle are left untouched here; only the cooperation data and the
            // ticket count go back to their empty values.
            this._guildTotalWarCode = DataCode.Value.Invalid;
            this._rewardCount = 0;
            this._remainTicketCount = 0;
            this._playerTotalDamage = 0UL;
            this._guildTotalDamage = 0UL;
            this._maxReceivableReward = 0;
        }

        private void updatePetCautionAPFlag()
        {
            bool flag = false;
            if (Singleton<Account>.instance.mainPet != null)
                flag |= Singleton<Account>.instance.mainPet.activePoint <= 3;
            if (Singleton<Account>.instance.subPet != null)
                flag |= Singleton<Account>.instance.subPet.activePoint <= 3;
            this.petCautionAP.SetActive(flag);
        }

        private void reqGetGuildTotalWarInfo(Action callback = null)
        {
            MonoSingleton<SessionManager>.instance.getGuildTotalWarInfo(this._account.id, (requestResultCode, value, retryCallback) =>
           {
               if (SessionManager.isOK(requestResultCode))
               {
                   // The reset runs before the new values are stored so that the damage totals
                   // added up by the chained damage-list request start from zero.
                   this.resetGuildTotaWarLobbyInfo();
                   this._guildTotalWarCode = value.guildTotalWarCode;
                   this._rewardCount = value.rewardCount;
                   this._remainTicketCount = value.ticket;
                   this._hasPrevBattle = value.hasPrevBattle;
                   // The competition marker is refreshed here because it depends on
                   // _hasPrevBattle, which has just been updated.
                   this.setCompeteRewardNewIconInfo();
                   // The caller's callback only runs after the damage list arrives, so the
                   // cooperation view never opens with stale totals.
                   this.reqGetGuildTotalWarCoopDamageList(callback);
               }
               else
                   MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback);
           });
        }

        private void reqGetGuildTotalWarCoopDamageList(Action callback = null)
        {
            MonoSingleton<SessionManager>.instance.getGuildTotalWarCoopDamageList(this._account.id, (requestResultCode, value, retryCallback) =>
           {
               if (SessionManager.isOK(requestResultCode))
               {
                   int index = 0;
                   for (int count = value.totalDamageList.Count; index < count; ++index)
                   {
                       Protocol.GuildTotalWarDamageInfo totalDamage = value.totalDamageList[index];
                       if (totalDamage.accountId == (long)this._account.id)
                           this._playerTotalDamage = (ulong)totalDamage.totalDamage;
                       this._guildTotalDamage += (ulong)totalDamage.totalDamage;
                   }
                   // The max receivable reward index comes from the coop reward table, based on
                   // the guild's summed damage.
                   this._maxReceivableReward = BaseDataTable<GuildTotalWarCoopRewardTable, GuildTotalWarCoopRewardTemplate, DataCode.Value>.instance.getRewardMaxIndex(this._guildTotalDamage);
                   if (callback == null)
                       return;
                   callback();
               }
               else
                   MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback);
           });
        }

        private void reqBuyGuildTotalWarTicket(PaymentMethod paymentMethod, uint cost, Action callback = null)
        {
            MonoSingleton<SessionManager>.instance.buyGuildTotalWarTicket(this._account.id, paymentMethod, (requestResultCode, value, retryCallback) =>
           {
               if (SessionManager.isOK(requestResultCode))
               {
                   // Currency is deducted only after the server confirms the purchase; a failed
                   // request goes to the shared error handler with its retry callback.
                   this.usePaymentMethod(paymentMethod, cost);
                   if (callback == null)
                       return;
                   callback();
               }
               else
                   MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback);
           });
        }

        private void pushGameConfigToUse(ConsumableItemType.Value type, uint amount)
        {
            MonoSingleton<ContentManager>.instance.pushGameConfigToUse(type, amount);
        }

        private void usePaymentMethod(PaymentMethod paymentMethod, uint amount)
        {
            // Only Cash and SubCash are charged; any other payment method is ignored here.
            switch (paymentMethod)
            {
                case PaymentMethod.Cash:
                    this.pushGameConfigToUse(ConsumableItemType.Value.Cash, amount);
                    break;
                case PaymentMethod.SubCash:
                    this.pushGameConfigToUse(ConsumableItemType.Value.SubCash, amount);
                    break;
            }
        }

        private void reqGetGuildTotalWarCompeteLobbyInfo(Action callback = null)
        {
            MonoSingleton<SessionManager>.instance.getGuildTotalWarCompetLobbyInfo(this._account.id, (requestResultCode, value, retryCallback) =>
           {
               if (SessionManager.isOK(requestResultCode))
               {
                   this._weeklyGuildTotalDamage = (uint)value.totalDamage;
                   this._guildRank = value.rank;
                   this._prevRank = value.prevRank;
                   if (callback == null)
                       return;
                   callback();
               }
               else
                   MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback);
           });
        }

        private void checkGuildTotalWarTicket()
        {
            // With no tickets left the player is offered two prices: option 1 pays in SubCash,
            // option 2 in Cash. After a successful purchase the flow continues to the readiness
            // check, and any other choice ends it.
            if (this._remainTicketCount <= 0)
            {
                MonoSingleton<CommonPayBox>.instance.multiplePurchaseTextOnly(PaymentMethod.SubCash, PropertyTable.costGuildTotalWarRetrySubcash, PaymentMethod.Cash, PropertyTable.costGuildTotalWarRetryCash, L10n.getText("txt_ui_guild_totalwar_enter_title"), L10n.getText("txt_msg_guild_totalwar_out_of_ticket"), action =>
              {
                  if (action == PaymentMessageBoxAction.UsePaymentType1)
                      this.reqBuyGuildTotalWarTicket(PaymentMethod.SubCash, PropertyTable.costGuildTotalWarRetrySubcash, new Action(this.checkReadyToGuildTotalWar));
                  else if (action == PaymentMessageBoxAction.UsePaymentType2)
                      this.reqBuyGuildTotalWarTicket(PaymentMethod.Cash, PropertyTable.costGuildTotalWarRetryCash, new Action(this.checkReadyToGuildTotalWar));
              }, null, string.Empty);
            }
            else
                this.checkReadyToGuildTotalWar();
        }

        private void checkReadyToGuildTotalWar()
        {
            // The gold check is repeated here because the toggle may have been switched on after a
            // gold change since activation.
            if (this._autoSkillToggle.value && !this._account.hasEnoughGold(PropertyTable.autoSkillCost))
                MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_msg_not_enough_gold"));
            else
                ContentHelper.Item.checkMaxAmountProperty(ConsumableItemCode.getDataCode(9, 101), 0U, () => ContentHelper.Item.checkMaxAmountProperty(ConsumableItemCode.getDataCode(9, 102), 0U, () =>
               {
                   this.setAutoSkill(this._autoSkillToggle.value);
                   // A changed party is saved first and the battle is started from the save
                   // callback, so the server starts it with the saved party.
                   if (this._supporterManager.isGuildTotalWarPartyChanged())
                       this._supporterManager.reqSaveGuildTotalWarParty(() => this.reqStartGuildTotalWar());
                   else
                       this.reqStartGuildTotalWar();
               }));
        }

        private void reqStartGuildTotalWar()
        {
            // The battle code is built from the server's current day of the week, so the content
            // depends on the day the start request is made.
            DataCode.Value guildTotalWarCode = GuildTotalWarCode.makeCode((int)TimeManager.serverTime.DayOfWeek);
            bool useAutoSkill = this._autoSkillToggle.value;
            bool useAutoTransform = false;
            // The pet active-point popup runs first, and the start request is sent from its
            // callback.
            MonoSingleton<ContentManager>.instance.petActivePointWarningPopup(false, () => MonoSingleton<SessionManager>.instance.startGuildTotalWar(this._account.id, this._account.activeAvatar.id, guildTotalWarCode, useAutoSkill, useAutoTransform, (requestResultCode, value, retryCallback) =>
           {
               if (SessionManager.isOK(requestResultCode))
               {
                   this._supporterManager.setGuildTotalWarGroupToFight();
                   // The ticket count is taken from the server reply and not decremented locally.
                   this._remainTicketCount = value.leftTicket;
                   GameManager instance = MonoSingleton<GameManager>.instance;
                   Singleton<Account>.instance.setInGamePet(value.pet);
                   instance.playGame(value.sceneCode, useAutoSkill, TeamType.none);
                   // The battle code is stored on the game manager after playGame has been called.
                   instance.currentGuildTotalWarCode = guildTotalWarCode;
               }
               else
                   MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback);
           }));
        }

        public void gevEditGuildTotalWarParty()
        {
            if (!MonoSingleton<DialogMenuManager>.hasInstance())
                return;
            MonoSingleton<DialogMenuManager>.instance.openGuildTotalWarEditParty(PartyType.GuildTotalWarParty1);
        }

        public void gevSwapTeam1Team2()
        {
            // The swap changes party data in SupporterManager, and setTeamIcons then redraws every
            // stand from that data.
            this._supporterManager.swapGuildTotalWarParty(PartyType.GuildTotalWarParty1, PartyType.GuildTotalWarParty2);
            this.setTeamIcons();
        }

        public void gevSwapTeam2Team3()
        {
            this._supporterManager.swapGuildTotalWarParty(PartyType.GuildTotalWarParty2, PartyType.GuildTotalWarParty3);
            this.setTeamIcons();
        }

        public void gevShowGuildCooperation()
        {
            // An invalid code means there is no cached cooperation data, for example after open()
            // or a failed fetch, so a request is made; otherwise the cached values are shown.
            if (!DataCode.isValid(this._guildTotalWarCode))
                this.refreshCoopInfo();
            else
                this.openGuildTotalWarCoopInfo();
        }

        public void gevShowGuildCompetition()
        {
            if (this._guildRank == 0 && this._prevRank == 0)
                this.refreshCompeteInfo();
            else
                this.openGuildTotalWarCompeteInfo();
        }

        public void gevUseAutoSkill()
        {
            // Turning the toggle off, or on with enough gold, needs nothing more; turning it on
            // without enough gold shows a message and switches the toggle back off after OK.
            if (!this._autoSkillToggle.value || this._account.hasEnoughGold(PropertyTable.autoSkillCost))
                return;
            MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_msg_not_enough_gold"), action => this._autoSkillToggle.Set(false, true));
        }

        public void gevAutoSkillSetting()
        {
            MonoSingleton<AutoSkillSettingController>.instance.openAutoSkillSetting(this.transform.parent);
        }

        public void gevGotoGuildTotalWar()
        {
            // An empty party only asks for confirmation; answering Yes still goes through the time
            // and ticket checks.
            if (this._supporterManager.isGuildTotalWarPartyEmpty())
                MonoSingleton<CommonMessageBox>.instance.showYesNo(L10n.getText("txt_msg_guild_totalwar_party_empty"), action =>
               {
                   if (action != MessageBoxAction.Yes)
                       return;
                   this.checkGuildTotalWarTime();
               });
            else
                this.checkGuildTotalWarTime();
        }

        private void updateEnterTimes()
        {
            // The window is rebuilt from the current server date, so a dialog left open past
            // midnight uses the new day's 23:00, 23:30 and midnight.
            DateTime today = TimeManager.serverTime.Date;
            this.alertEnterTimeStart = today.AddHours(23.0);
            this.limitEnterTimeStart = today.AddHours(23.0).AddMinutes(30.0);
            this.limitEnterTimeEnd = today.AddDays(1.0);
        }

        private void checkGuildTotalWarTime()
        {
            this.updateEnterTimes();
            // Before 23:00, entry goes straight to the ticket check. Between 23:00 and midnight
            // the player must confirm, and a Yes only continues while the time is before 23:30;
            // for example, a Yes at 23:40 does nothing.
            if (this.alertEnterTimeStart.Subtract(TimeManager.serverTime).Ticks <= 0L && this.limitEnterTimeEnd.Subtract(TimeManager.serverTime).Ticks > 0L)
                MonoSingleton<CommonMessageBox>.instance.showYesNo(L10n.getText("txt_msg_guild_totalwar_time_limit"), action =>
               {
                   if (action != MessageBoxAction.Yes || this.limitEnterTimeStart.Subtract(TimeManager.serverTime).Ticks <= 0L)
                       return;
                   this.checkGuildTotalWarTicket();
               });
            else
                this.checkGuildTotalWarTicket();
        }

        public void gevPetManagement()
        {
            MonoSingleton<DialogMenuManager>.instance.openPetManagement();
        }

        public void gevShowHelp()
        {
            // The help page opens at the guild total war tutorial category.
            this.openHelpPage(Protocol.TutorialCategory.guildTotalwar);
        }
    }
}
