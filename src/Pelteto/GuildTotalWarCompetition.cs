/*
 * Shows a guild's weekly competition standing (total damage, current rank with its change from
 * last week, and last week's rank) and counts down to the weekly reset. open fills the labels,
 * makes the panel visible, computes the next reset time and starts a half-second coroutine that
 * updates the countdown. When the countdown reaches zero, the coroutine asks the lobby dialog to
 * refresh its competition info. Claiming last week's reward is allowed only if open was told the
 * guild had a previous battle; a successful claim shows the rewards, records the receive date on
 * the account and refreshes the lobby.
 */
using System;
using System.Collections;
using Pelteto.Protocol;
using UnityEngine;

namespace Pelteto
{
    public class GuildTotalWarCompetition : MonoBehaviour
    {
        [SerializeField] private GuildTotalWarRankInfo _guildTotalWarRankInfo;
        [SerializeField] private GuildTotalWarRewardInfo _guildTotalWarRewardInfo;
        [SerializeField] private GuildTotalWarReward _guildTotalWarReward;
        [SerializeField] private UILabel _weeklyTotalDamageLabel;
        [SerializeField] private UILabel _guildRankLabel;
        [SerializeField] private UILabel _prevRankLabel;
        [SerializeField] private UILabel _remainTimeLabel;
        [SerializeField] private DialogGuildTotalWarLobby _dialogGuildTotalWarLobby;
        private Coroutine _checkRemainTimeCoroutine;
        private DateTime _refreshTime;
        private Account _account;
        /// <summary>
        /// Set by open and checked by gevReceiveReward to decide whether a reward request is sent
        /// at all.
        /// </summary>
        private bool _hasPrevBattle;

        private void Awake()
        {
            _account = Singleton<Account>.instance;
        }

        public void open(uint weeklyTotalDamage, int rank, int prevRank, bool hasPrevBattle, DialogGuildTotalWarLobby dialogLobby)
        {
            _hasPrevBattle = hasPrevBattle;

            // A value of zero for the previous rank, weekly damage or current rank means there is
            // no record, so "-" is shown instead of a number.
            if (prevRank == 0)
            {
                _prevRankLabel.text = "-";
            }
            else
            {
                string prevText = L10n.getText("txt_ui_guild_totalwar_rank_1");
                _prevRankLabel.text = string.Format(prevText, L10n.toIntString(prevRank));
            }

            if (weeklyTotalDamage == 0)
            {
                _weeklyTotalDamageLabel.text = "-";
            }
            else
            {
                _weeklyTotalDamageLabel.text = L10n.toIntString(weeklyTotalDamage);
            }

            if (rank == 0)
            {
                _guildRankLabel.text = "-";
            }
            else
            {
                string expected = L10n.getText("txt_ui_guild_totalwar_rank_1");
                // Lower rank numbers are better, so a positive difference is an improvement:
                // previous 5 and current 3 give 2, shown as "▲2" in the upper colour; previous 3
                // and current 5 give -2, shown as "▼2".
                int changeRank = prevRank - rank;
                string text = string.Empty;

                if (prevRank == 0)
                {
                    text = expected; // 전주 기록 없음.
                }
                else if (changeRank != 0) // 순위 차이 있음.
                {
                    string sign = changeRank > 0 ? "▲" : "▼";
                    Color col = changeRank > 0 ? Colors.itemUpper : Colors.itemLower;
                    // The rank template is passed in as an argument, so its own placeholder stays
                    // intact here and is filled with the rank on the final Format below.
                    text = string.Format("{0} ({1})", expected, Colors.makeColorNGUIText(string.Format("{0}{1:N0}", sign, Math.Abs(changeRank)), col));
                }
                else // 순위 차이 없음.
                {
                    text = expected;
                }
                            
                _guildRankLabel.text = string.Format(text, L10n.toIntString(rank));
            }

            // The object is activated before StartCoroutine, because Unity cannot start a
            // coroutine on an inactive GameObject.
            gameObject.SetActive(true);

            _dialogGuildTotalWarLobby = dialogLobby;

            int day = (int)TimeManager.serverTime.DayOfWeek;
            // Sunday (0) is mapped to 7, so Monday through Sunday become 1 to 7. On a Wednesday
            // (3), 7 - 3 + 1 = 5 days are added; on a Sunday (7), 1 day is added; on a Monday, 7
            // days are added.
            day = day == 0 ? 7 : day;
            _refreshTime = TimeManager.serverTime.AddDays(7 - day + 1).Date; // 다음주 월 00:00:00

            _checkRemainTimeCoroutine = StartCoroutine(checkRemainTime());
        }

        public void close()
        {
            if (_checkRemainTimeCoroutine != null)
            {
                StopCoroutine(_checkRemainTimeCoroutine);
                _checkRemainTimeCoroutine = null;
            }

            gameObject.SetActive(false);
        }

        private IEnumerator checkRemainTime()
        {
            var waitTime = new WaitForSeconds(0.5f);

            while (true)
            {
                long remainTick = _refreshTime.Ticks - TimeManager.serverTime.Ticks;
                _remainTimeLabel.text = GUITime.tickToTimeStringForShop(remainTick);

                // Once the reset time has passed, every tick asks the lobby to reload the
                // competition data.
                if (remainTick <= 0)
                {
                    _dialogGuildTotalWarLobby.refreshCompeteInfo();
                }

                yield return waitTime;
            }
        }

        private void reqGetGuildTotalWarCompeteReward()
        {
            // On success, the receive time comes from the server response and is stored on the
            // account before the lobby refreshes. On failure, the result code and retry callback
            // go to the shared error handler.
            MonoSingleton<SessionManager>.instance.getGuildTotalWarCompetReward(_account.id, (requestResultCode, value, retryCallback) =>
                {
                    if (SessionManager.isOK(requestResultCode))
                    {
                        _guildTotalWarReward.open(value.rewards);

                        _account.setGuildTotalWarCompeteRewardTime(value.recvDate);
                        _dialogGuildTotalWarLobby.refreshCompeteInfo();
                    }
                    else
                    {
                        MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback, null);
                    }
                });
        }

        public void gevShowRanking()
        {
            _guildTotalWarRankInfo.open(GuildTotalWarRankState.WeeklyRanking);
        }

        public void gevShowRewards()
        {
            _guildTotalWarRewardInfo.open(GuildTotalWarRewardMenuState.CompetitionReward);
        }

        public void gevReceiveReward()
        {
            if (_hasPrevBattle == false)
            {
                var text = L10n.getText("txt_msg_guildtotalwar_do_not_entry_lastweek");
                MonoSingleton<CommonMessageBox>.instance.showOk(text, null);
                return;
            }

            reqGetGuildTotalWarCompeteReward();
        }
    }
}
