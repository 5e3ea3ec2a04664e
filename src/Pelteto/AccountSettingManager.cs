using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// The logged-in account's own settings, kept on the device as JSON under a PlayerPrefs key of
    /// that account; save writes them, and with immediately set also flushes PlayerPrefs to disk.
    /// </summary>
    public class AccountSettingManager : Singleton<AccountSettingManager>
    {
        [Serializable]
        public class Setting
        {
            public List<string> whisperTargets = new List<string>();
            public bool useFriendSupporter;
            public ulong lastGuildId;
            public string lastGuildName = string.Empty;
            public bool showDialogEvent = true;
            public DataCode.Value largestClearedMissionSceneCode = DataCode.Value.Invalid;
        }

        private readonly string _key;

        public Setting setting { get; private set; }

        public AccountSettingManager()
        {
            _key = "AccountSetting_" + (ulong)Account.instance.id;
            string json = PlayerPrefs.GetString(_key, string.Empty);
            setting = string.IsNullOrEmpty(json) ? new Setting() : JsonUtil.fromJson<Setting>(json);
        }

        public void save(bool immediately)
        {
            PlayerPrefs.SetString(_key, JsonUtil.toJson(setting));
            if (immediately)
            {
                PlayerPrefs.Save();
            }
        }
    }
}
