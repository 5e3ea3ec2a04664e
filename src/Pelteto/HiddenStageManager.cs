/*
 * Keeps the hidden stages the current avatar has unlocked, keyed by hidden scene code with an
 * expiry time each, plus a list of codes flagged as new. reqHiddenStageList rebuilds both
 * collections from the session server's reply. checkAndAddHiddenStage adds a stage from a
 * stage-clear result, after updateHiddenStageList has pruned the expired entries.
 * removeWonHiddenStage drops a single entry. Both collections are created lazily by their
 * properties, and the dictionary compares keys with DataCodeComparer.
 */
namespace Pelteto
{
    using static DataCode;
    using Pelteto.Protocol;
    using System;
    using System.Collections.Generic;

    public class HiddenStageManager
    {
        /// <summary>
        /// Maps a hidden scene code to its info. The info's fromSceneCode holds the same code as
        /// the key.
        /// </summary>
        private Dictionary<Value, HiddenStageInfo> _hiddenStages;
        /// <summary>
        /// Codes of the stages added since the last reload. Each is also a key in _hiddenStages
        /// until it expires.
        /// </summary>
        private List<Value> _newHiddenList;

        public Dictionary<Value, HiddenStageInfo> hiddenStages
        {
            get
            {
                if (this._hiddenStages == null)
                {
                    this._hiddenStages = new Dictionary<Value, HiddenStageInfo>(new DataCodeComparer());
                }
                return this._hiddenStages;
            }
            private set
            {
                if (this._hiddenStages == null)
                {
                    this._hiddenStages = new Dictionary<Value, HiddenStageInfo>(new DataCodeComparer());
                }
                this._hiddenStages = value;
            }
        }

        public List<Value> newHiddenList
        {
            get
            {
                if (this._newHiddenList == null)
                {
                    this._newHiddenList = new List<Value>();
                }
                return this._newHiddenList;
            }
            private set
            {
                if (this._newHiddenList == null)
                {
                    this._newHiddenList = new List<Value>();
                }
                this._newHiddenList = value;
            }
        }

        /// <summary>
        /// Returns true only when the result unlocks a hidden stage that was not already tracked.
        /// If the stage is already tracked, its type and expiry are refreshed in place and false is
        /// returned. For example, a result with hiddenStage 0 returns false and changes nothing.
        /// </summary>
        public bool checkAndAddHiddenStage(StageClearResult result, Value sceneCode)
        {
            bool flag = false;
            if ((result == null) || (0 == result.hiddenStage))
            {
                return flag;
            }
            // The hidden code is built from the cleared scene and the hidden type. A 0 result
            // means no code could be made.
            Value key = SceneCode.makeSceneCodeHidden(sceneCode, result.hiddenStage);
            if (0 == key)
            {
                return flag;
            }
            // Expired entries are pruned before the lookup, so an expired stage that was unlocked
            // again counts as new.
            this.updateHiddenStageList();
            HiddenStageInfo info = null;
            if (this.hiddenStages.ContainsKey(key))
            {
                info = this.hiddenStages[key];
            }
            else
            {
                info = new HiddenStageInfo();
                flag = true;
            }
            info.fromSceneCode = key;
            info.hiddenType = result.hiddenStage;
            info.expireTime = result.hiddenStageExpireTime;
            // Only new keys reach newHiddenList, so a refreshed stage is not flagged as new a
            // second time.
            if (!this.hiddenStages.ContainsKey(key))
            {
                this.hiddenStages.Add(key, info);
                this.newHiddenList.Add(info.fromSceneCode);
            }
            return flag;
        }

        public HiddenStageInfo getHiddenStageInfo(Value hStageCode)
        {
            if (this.hiddenStages.ContainsKey(hStageCode))
            {
                return this.hiddenStages[hStageCode];
            }
            return null;
        }

        /// <summary>
        /// Uses expireTime through DateTimeUtil, while updateHiddenStageList compares expireTimeUTC
        /// with the server time.
        /// </summary>
        public bool hasActiveHiddenStage()
        {
            if (0 < this.hiddenStages.Count)
            {
                Dictionary<Value, HiddenStageInfo>.Enumerator enumerator = this.hiddenStages.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    HiddenStageInfo current = enumerator.Current.Value;
                    if (!DateTimeUtil.isExpired(current.expireTime))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public void removeWonHiddenStage(Value hStageCode)
        {
            if (this.hiddenStages.ContainsKey(hStageCode))
            {
                this.hiddenStages.Remove(hStageCode);
            }
        }

        /// <summary>
        /// Both collections are emptied before the request is sent. If the request fails, the
        /// manager is left empty rather than stale.
        /// </summary>
        public void reqHiddenStageList(Action callback = null)
        {
            if (this.hiddenStages != null)
            {
                this.hiddenStages.Clear();
            }
            if (this.newHiddenList != null)
            {
                this.newHiddenList.Clear();
            }
            Account singleton = Singleton<Account>.instance;
            // On success, every stage from the reply is added and also marked as new.
            MonoSingleton<SessionManager>.instance.getHiddenStages(singleton.id, singleton.activeAvatar.id, delegate (RequestResultCode requestResultCode, HiddenStageList value, Action retryCallback) {
                if (SessionManager.isOK(requestResultCode))
                {
                    if (this.hiddenStages == null)
                    {
                        this.hiddenStages = new Dictionary<Value, HiddenStageInfo>(new DataCodeComparer());
                    }
                    if (this.newHiddenList == null)
                    {
                        this.newHiddenList = new List<Value>();
                    }
                    List<HiddenStageInfo> list = value.list;
                    for (int num = 0; num < list.Count; num++)
                    {
                        HiddenStageInfo item = list[num];
                        this.hiddenStages.Add(item.fromSceneCode, item);
                        this.newHiddenList.Add(item.fromSceneCode);
                    }
                }
                else
                {
                    // On failure the error goes to SessionManager along with the retry callback.
                    // The caller's callback still runs afterwards in both cases.
                    MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback, null);
                }
                if (callback != null)
                {
                    callback();
                }
            });
        }

        /// <summary>
        /// Removes every stage whose UTC expiry is earlier than the server time, both from the
        /// dictionary and from newHiddenList. When no stages are tracked, the new list is simply
        /// cleared.
        /// </summary>
        public void updateHiddenStageList()
        {
            if (0 < this.hiddenStages.Count)
            {
                // Expired keys are collected first, because removing entries while enumerating the
                // dictionary would invalidate the enumerator.
                List<Value> list = new List<Value>();
                Dictionary<Value, HiddenStageInfo>.Enumerator enumerator = this.hiddenStages.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    if (enumerator.Current.Value.expireTimeUTC < TimeManager.serverTimeUTC)
                    {
                        list.Add(enumerator.Current.Key);
                    }
                }
                if (0 <= list.Count)
                {
                    int index = 0;
                    while (index < list.Count)
                    {
                        this.hiddenStages.Remove(list[index]);
                        int num2 = 0;
                        // Only the first matching code is removed from newHiddenList for each
                        // expired key.
                        while (num2 < this.newHiddenList.Count)
                        {
                            if (this.newHiddenList[num2] == list[index])
                            {
                                this.newHiddenList.RemoveAt(num2);
                                break;
                            }
                            num2++;
                        }
                        index++;
                    }
                }
            }
            else
            {
                this.newHiddenList.Clear();
            }
        }
    }
}
