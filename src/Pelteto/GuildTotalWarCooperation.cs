/*
 * Shows guild cooperation progress as two damage bars and a row of reward boxes that are claimed
 * in order, and counts down to the next server-day reset. Awake sets up each box's icons, name
 * label and click callback from the cooperation reward table, using a code built from the box's
 * position. open then assigns each box a state from the number of rewards already received and the
 * highest unlocked index, and restarts the countdown coroutine. Only the box whose index equals
 * the received count can be clicked, and clicking it requests that single reward. gevReceiveAll
 * requests every unlocked, unclaimed reward in one call. After either kind of claim, the lobby
 * refreshes with the new count from the server.
 */
using System.Collections;
using Pelteto.Protocol;
using UnityEngine;

namespace Pelteto
{
    public class GuildTotalWarCooperation : MonoBehaviour
    {
        [SerializeField] private GuildTotalWarRankInfo _guildTotalWarRankInfo;
        [SerializeField] private GuildTotalWarRewardInfo _guildTotalWarRewardInfo;
        [SerializeField] private GuildTotalWarReward _guildTotalWarReward;
        [SerializeField] private UIProgressBar _playerTotalDamageBar;
        [SerializeField] private UIProgressBar _guildTotalDamageBar;
        [SerializeField] private GuildTotalWarRewardBoxInfo[] _rewardBoxInfo;
        [SerializeField] private UILabel _remainTimeLabel;
        [SerializeField] private DialogGuildTotalWarLobby _dialogGuildTotalWarLobby;
        private Coroutine _checkRemainTimeCoroutine;
        /// <summary>
        /// Number of rewards already received. It is also the zero-based index of the next box to
        /// claim.
        /// </summary>
        private int _receivedIndex;
        /// <summary>
        /// Highest zero-based box index the guild has unlocked. Boxes beyond it stay locked.
        /// </summary>
        private int _maximumIndex;
        private System.DateTime _refreshTime;
        private Account _account;

        private void Awake()
        {
            initRewardBoxes();
            _account = Singleton<Account>.instance;
        }

        public void open(int rewardCount, int maxIndex, ulong playerTotalDamage, ulong guildTotalDamage, DialogGuildTotalWarLobby dialogLobby)
        {
            gameObject.SetActive(true);

            setRewardBoxes(rewardCount, maxIndex, playerTotalDamage, guildTotalDamage);

            // Any earlier countdown is stopped first, so calling open again does not leave two
            // coroutines updating the label.
            if (_checkRemainTimeCoroutine != null)
            {
                StopCoroutine(_checkRemainTimeCoroutine);
                _checkRemainTimeCoroutine = null;
            }

            _dialogGuildTotalWarLobby = dialogLobby;
            // The countdown targets the next midnight of server time; for example, 15:30 counts
            // down to 00:00 of the following day.
            _refreshTime = TimeManager.serverTime.AddDays(1).Date;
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

        private void initRewardBoxes()
        {
            // Each box's reward code comes from its array position, so the inspector order of the
            // array must match the order of the table entries.
            for (int i = 0, length = _rewardBoxInfo.Length; i < length; i++)
            {
                initRewardBoxInfo(_rewardBoxInfo[i], GuildTotalWarCoopRewardCode.makeCode(i));
            }
        }

        private void initRewardBoxInfo(GuildTotalWarRewardBoxInfo rewardInfo, DataCode.Value value)
        {
            // Boxes whose position gives no valid code are left untouched, both here and in
            // setRewardBoxInfo.
            if (DataCode.isValid(value) == false)
            {
                return;
            }

            var rewardType = GuildTotalWarCoopRewardTable.instance.getTemplate(value);

            rewardInfo.activeRewardIcon.spriteName = rewardType.idleIconName;
            rewardInfo.rewardIcon.spriteName = rewardType.idleIconName;
            rewardInfo.totalDamageLabel.text = L10n.getDataCodeName(rewardType.rewardCode);
            // Every box shares the same click handler, which claims the next reward in sequence
            // rather than a particular box.
            rewardInfo.button.openRewardPopup = receiveRewardBox;
        }

        private void setRewardBoxes(int rewardCount, int maxIndex, ulong playerTotalDamage, ulong guildTotalDamage)
        {
            var rewardTable = GuildTotalWarCoopRewardTable.instance;
            // The table converts raw damage into the bar's fill value.
            _playerTotalDamageBar.value = rewardTable.getRatio(playerTotalDamage);
            _guildTotalDamageBar.value = rewardTable.getRatio(guildTotalDamage);
            _maximumIndex = maxIndex;
            _receivedIndex = rewardCount;

            for (int i = 0, length = _rewardBoxInfo.Length; i < length; i++)
            {
                // Worked example with rewardCount 2 and maxIndex 4: boxes 0 and 1 are Received,
                // box 2 is Activated, boxes 3 and 4 are Ready, and boxes 5 and up are Idle. If
                // rewardCount is greater than maxIndex, no box is Activated.
                var state = GuildTotalWarRewardBoxState.Idle;
                if (i <= _maximumIndex)
                {
                    state = GuildTotalWarRewardBoxState.Ready;

                    if (i == _receivedIndex)
                    {
                        state = GuildTotalWarRewardBoxState.Activated;
                    }
                    else if (i < _receivedIndex)
                    {
                        state = GuildTotalWarRewardBoxState.Received;
                    }
                }

                setRewardBoxInfo(_rewardBoxInfo[i], GuildTotalWarCoopRewardCode.makeCode(i), state);
            }
        }

        private void setRewardBoxInfo(GuildTotalWarRewardBoxInfo rewardInfo, DataCode.Value value, GuildTotalWarRewardBoxState state)
        {
            if (DataCode.isValid(value) == false)
            {
                return;
            }

            var rewardType = GuildTotalWarCoopRewardTable.instance.getTemplate(value);

            if (state == GuildTotalWarRewardBoxState.Received) // 보상을 수령한 상태
            {
                rewardInfo.buttonCollider.enabled = false;
                rewardInfo.activeRewardButton.SetActive(false);
                rewardInfo.rewardIcon.spriteName = rewardType.receivedIconName;
            }
            else if (state == GuildTotalWarRewardBoxState.Activated) // 다음으로 받아야할 보상
            {
                // Only the Activated state enables the collider, so this is the only box the
                // player can click.
                rewardInfo.buttonCollider.enabled = true;
                rewardInfo.activeRewardButton.SetActive(true);
                rewardInfo.rewardIcon.spriteName = rewardType.idleIconName;
                rewardInfo.tweenPosition.enabled = true;
                rewardInfo.balloonBorder.enabled = true;
            }
            else if (state == GuildTotalWarRewardBoxState.Ready) // 수령하지 않았지만 이미 획득한 보상
            {
                rewardInfo.buttonCollider.enabled = false;
                rewardInfo.activeRewardButton.SetActive(true);
                rewardInfo.rewardIcon.spriteName = rewardType.idleIconName;
                rewardInfo.tweenPosition.enabled = false;
                rewardInfo.balloonBorder.enabled = false;
            }
            else // 현재 해금되지 않은 보상 
            {
                rewardInfo.buttonCollider.enabled = false;
                rewardInfo.activeRewardButton.SetActive(false);
                rewardInfo.rewardIcon.spriteName = rewardType.idleIconName;
            }
        }

        private void receiveRewardBox()
        {
            reqGetGuildTotalWarCoopReward();
        }

        private IEnumerator checkRemainTime()
        {
            var waitTime = new WaitForSeconds(0.5f);

            while (true)
            {
                long remainTick = _refreshTime.Ticks - TimeManager.serverTime.Ticks;
                _remainTimeLabel.text = GUITime.tickToTimeStringForShop(remainTick);

                if (remainTick <= 0)
                {
                    _dialogGuildTotalWarLobby.refreshCoopInfo();
                }

                yield return waitTime;
            }
        }

        private void reqGetGuildTotalWarCoopReward()
        {
            // The request uses the received count plus one. With 2 rewards received, 3 is sent,
            // which corresponds to box index 2 (the Activated box).
            MonoSingleton<SessionManager>.instance.getGuildTotalWarCoopReward(_account.id, _receivedIndex + 1, (requestResultCode, value, retryCallback) =>
                {
                    if (SessionManager.isOK(requestResultCode))
                    {
                        _guildTotalWarReward.open(value.rewards);
                        // The lobby refreshes with the server's updated count, which re-runs open
                        // and shifts the Activated box forward.
                        _dialogGuildTotalWarLobby.refreshCoopInfo(value.rewardCount);
                    }
                    else
                    {
                        MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback, null);
                    }
                });
        }

        private void reqGetGuildTotalWarCoopRewardAll()
        {
            // Both bounds are converted to the same count-plus-one form used by the single claim.
            // With rewardCount 2 and maxIndex 4, the request covers 3 to 5, which means boxes 2 to
            // 4.
            int startIndex = _receivedIndex + 1;
            int maximumIndex = _maximumIndex + 1;

            // When everything unlocked has already been claimed (for example, rewardCount 5 and
            // maxIndex 4 give 6 > 5), a message box is shown and no request is sent.
            if (startIndex > maximumIndex)
            {
                string text = L10n.getText("txt_msg_guildtotalwar_no_reward");
                MonoSingleton<CommonMessageBox>.instance.showOk(text, null);

                return;
            }

            MonoSingleton<SessionManager>.instance.getGuildTotalWarCoopRewardAll(_account.id, startIndex, maximumIndex, (requestResultCode, value, retryCallback) =>
                {
                    if (SessionManager.isOK(requestResultCode))
                    {
                        _guildTotalWarReward.open(value.rewards);
                        _dialogGuildTotalWarLobby.refreshCoopInfo(value.rewardCount);
                    }
                    else
                    {
                        MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback, null);
                    }
                });
        }

        public void gevShowRanking()
        {
            _guildTotalWarRankInfo.open(GuildTotalWarRankState.CoopRanking);
        }

        public void gevShowRewards()
        {
            _guildTotalWarRewardInfo.open(GuildTotalWarRewardMenuState.CooperationReward);
        }

        public void gevReceiveAll()
        {
            reqGetGuildTotalWarCoopRewardAll();
        }
    }
}
