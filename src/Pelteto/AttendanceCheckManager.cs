/*
 * Requests the daily attendance reward and guild attendance from the server and keeps both
 * recurring. reqAttendanceReward claims the daily reward and then chains into
 * reqHasEventAttendance. When the account has an event attendance, that step goes on to
 * reqAttendanceEventReward. The caller's callback is passed along the chain and invoked at its
 * end, or earlier on failure. Each reply to the daily and guild requests starts a GameManager
 * coroutine that waits until just past the next server midnight, then sends the request again with
 * no callback. Results are stored on the Account singleton.
 */
using System;
using System.Collections;
using static Pelteto.DataCode;
using Pelteto.Protocol;
using UnityEngine;

namespace Pelteto
{
    public class AttendanceCheckManager
    {
        public void reqAttendanceReward(Action callback = null)
        {
            // This flag is shared by every run of the reply handler below, so the caller's
            // callback fires at most once on the failure path. Once it has fired, a later success
            // passes null down the chain.
            bool callbackInvoked = false;
            MonoSingleton<SessionManager>.instance.getAttendanceReward(Singleton<Account>.instance.id, (requestResultCode, value, retryCallback) =>
            {
                if (SessionManager.isOK(requestResultCode))
                {
                    // Stamps the record with the server clock at receipt before storing it on the
                    // account.
                    value.recvTimeUTC = TimeManager.serverTimeUTC;
                    Singleton<Account>.instance.setLastAttendanceRecord(value);

                    reqHasEventAttendance(callbackInvoked ? null : callback);
                }
                else
                {
                    // On failure, the callback runs before any error handling.
                    if (callback != null && callbackInvoked == false)
                    {
                        callbackInvoked = true;
                        callback();
                    }

                    // An already-received reward is an expected outcome, so it gets neither error
                    // handling nor an error report.
                    bool isAlreadyReceivedAttendanceReward = (requestResultCode.errorCode == PropertyTable.alreadyReceivedAttendanceReward);

                    if (isAlreadyReceivedAttendanceReward == false)
                    {
                        MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback);


                        // [오류전송]출석
                        var reason = L10n.getDataCodeName((Value)requestResultCode.errorCode);
                        var category = "출석";
                        MonoSingleton<SessionManager>.instance.sendError(Singleton<Account>.instance.id, reason, category, (result, value2, retryCallback2) => { });
                    }
                }

                // Scheduled after success and failure alike, so each run of this handler queues
                // another next-day attempt.
                MonoSingleton<GameManager>.instance.StartCoroutine(reqAttendanceRewardNextDay());
            });
        }

        /// <summary>
        /// When the account is not in a guild, or shouldGuildAttendance returns false, the method
        /// returns early: it runs the callback and schedules the next-day retry but sends no
        /// request. If the request fails, the callback is not invoked.
        /// </summary>
        public void reqSetGuildAttendance(Action callback = null)
        {
            var account = Singleton<Account>.instance;

            if (account.isGuildJoined() == false)
            {
                if (callback != null)
                {
                    callback();
                }
                MonoSingleton<GameManager>.instance.StartCoroutine(reqSetGuildAttendanceNextDay());
                return;
            }

            if (ContentHelper.Guild.shouldGuildAttendance() == false)
            {
                if (callback != null)
                {
                    callback();
                }
                MonoSingleton<GameManager>.instance.StartCoroutine(reqSetGuildAttendanceNextDay());
                return;
            }

            MonoSingleton<SessionManager>.instance.attendanceGuild(account.id, account.guild.guildId, (result, value, retryCallback) =>
            {
                if (SessionManager.isOK(result))
                {
                    var attendanceTime = TimeManager.serverTime;

                    // 현재시간으로 세팅 (결과값을 RecvTimeUTC로 받지 않음)
                    ContentHelper.Guild.setGuildAttendance(attendanceTime);
                    account.setGuildAttendance(attendanceTime);

                    if (callback != null)
                    {
                        callback();
                    }
                }
                else
                {
                    MonoSingleton<SessionManager>.instance.requestErrorAction(result, retryCallback);
                }
                MonoSingleton<GameManager>.instance.StartCoroutine(reqSetGuildAttendanceNextDay());
            });
        }

        private void reqHasEventAttendance(Action callback = null)
        {
            var account = Singleton<Account>.instance;
            MonoSingleton<SessionManager>.instance.getAttendanceEvent((requestResultCode, value, retryCallback) =>
            {
                if (SessionManager.isOK(requestResultCode))
                {
                    // A null event, or one not running at the current server time, both count as
                    // no event attendance.
                    if (value == null || value.isOnEventAttendance(TimeManager.serverTime) == false)
                    {
                        account.setNoEventAttendance();
                    }
                    else
                    {
                        account.checkHasEventAttendance(value);
                    }
                }
                else
                {
                    // Any failure clears the event flag. The no-event code is expected, so it gets
                    // no error handling.
                    account.setNoEventAttendance();
                    if (requestResultCode.errorCode != PropertyTable.thereisNoEventAttendance)
                    {
                        MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback);
                    }
                }

                // Only an account with event attendance goes on to claim the event reward, and
                // that step invokes the callback. Otherwise the callback runs here.
                if (account.hasEventAttendance)
                {
                    reqAttendanceEventReward(callback);
                }
                else
                {
                    if (callback != null)
                    {
                        callback();
                    }
                }
            });
        }

        /// <summary>
        /// The callback runs whether the claim succeeded or failed.
        /// </summary>
        private void reqAttendanceEventReward(Action callback = null)
        {
            MonoSingleton<SessionManager>.instance.getAttendanceEventReward(Singleton<Account>.instance.id, (requestResultCode, value, retryCallback) =>
            {
                if (SessionManager.isOK(requestResultCode))
                {
                    value.recvTimeUTC = TimeManager.serverTimeUTC;
                    Singleton<Account>.instance.setLastAttendanceEventRecord(value);
                }
                else
                {
                    // UIConfirm를 사용하지 않음 - 바로 오류 메시지를 보내는 이유는 보내지 않으면 관련 기록을 체크하는 로직이 정상 적으로 돌지 않기 때문
                    if (requestResultCode.errorCode != PropertyTable.thereisNoEventAttendance &&
                        requestResultCode.errorCode != PropertyTable.alreadyReceivedAttendanceReward)
                    {
                        MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback);
                    }
                }

                if (callback != null)
                {
                    callback();
                }
            });
        }

        private IEnumerator reqAttendanceRewardNextDay()
        {
            // Waits until the start of the next server day plus a 10 second margin. At server time
            // 23:59:30, midnight is 30 seconds away, so the wait is 40 seconds. WaitForSeconds
            // counts Unity's scaled time.
            var refreshTime = TimeManager.serverTime.AddDays(1).Date;
            var remainSeconds = (float)refreshTime.Subtract(TimeManager.serverTime).TotalSeconds + 10.0f;//10초여유
            yield return new WaitForSeconds(remainSeconds);

            reqAttendanceReward();
        }

        private IEnumerator reqSetGuildAttendanceNextDay()
        {
            // Uses the same wait as the daily reward, then retries guild attendance without a
            // callback.
            var refreshTime = TimeManager.serverTime.AddDays(1).Date;
            var remainSeconds = (float)refreshTime.Subtract(TimeManager.serverTime).TotalSeconds + 10.0f;//10초여유
            yield return new WaitForSeconds(remainSeconds);

            reqSetGuildAttendance();
        }
    }
}
