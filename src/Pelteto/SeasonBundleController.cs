/*
 * Decides when the season bundle lists must be fetched again and fetches them. A server call
 * happens only when forced or once server time reaches _nextUpdateTime. Each successful fetch
 * moves that time to the earliest future bundle end, capped at the next midnight.
 */
using System;
using System.Collections.Generic;
using Pelteto.Protocol;
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// Fetches the season bundle lists when forced or once the earliest bundle has ended.
    /// </summary>
    public class SeasonBundleController
    {
        /// <summary>
        /// MinValue makes the first unforced call always fetch.
        /// </summary>
        private DateTime _nextUpdateTime = DateTime.MinValue;

        public void checkSeasonBundleUpdateTime(bool force, Action callback)
        {
            if (!force && TimeManager.serverTime < _nextUpdateTime)
            {
                if (callback != null)
                {
                    callback();
                }
                return;
            }
            MonoSingleton<SessionManager>.instance.getSeasonBundleList(Singleton<Account>.instance.id, (RequestResultCode requestResultCode, SeasonBundleListResult value, Action retryCallback) =>
            {
                if (!SessionManager.isOK(requestResultCode))
                {
                    // On failure the shared error handler gets the retry action, and callback is
                    // not called.
                    MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback);
                    return;
                }
                // Example: at 14:00, bundles ending at 12:00 and 18:00 give 18:00; with no bundle
                // ending today, midnight stays.
                _nextUpdateTime = TimeManager.serverTime.Date.AddDays(1);
                updateNextTime(value.display_list);
                updateNextTime(value.personal_list);
                if (callback != null)
                {
                    callback();
                }
            });
        }

        void updateNextTime(List<SeasonBundleInfo> bundles)
        {
            for (int i = 0; bundles != null && i < bundles.Count; i++)
            {
                if (bundles[i].endTime > TimeManager.serverTime && bundles[i].endTime < _nextUpdateTime)
                {
                    _nextUpdateTime = bundles[i].endTime;
                }
            }
        }
    }
}
