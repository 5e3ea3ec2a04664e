using System;
using System.Collections.Generic;
using Pelteto.Protocol;
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// Keeps the season bundle lists and fetches them again when forced or once the earliest
    /// bundle has ended.
    /// </summary>
    public class SeasonBundleController
    {
        private DateTime _nextUpdateTime = DateTime.MinValue;

        public List<SeasonBundleInfo> displayBundles { get; private set; }
        public List<SeasonBundleInfo> personalBundles { get; private set; }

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
                    MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback);
                    return;
                }
                displayBundles = value.display_list != null ? value.display_list : new List<SeasonBundleInfo>();
                personalBundles = value.personal_list != null ? value.personal_list : new List<SeasonBundleInfo>();
                _nextUpdateTime = TimeManager.serverTime.Date.AddDays(1);
                updateNextTime(displayBundles);
                updateNextTime(personalBundles);
                if (callback != null)
                {
                    callback();
                }
            });
        }

        void updateNextTime(List<SeasonBundleInfo> bundles)
        {
            for (int i = 0; i < bundles.Count; i++)
            {
                if (bundles[i].endTime > TimeManager.serverTime && bundles[i].endTime < _nextUpdateTime)
                {
                    _nextUpdateTime = bundles[i].endTime;
                }
            }
        }
    }
}
