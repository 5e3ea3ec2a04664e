/*
 * Schedules and cancels local notifications for game timers: full fatigue, PvP tickets, expedition
 * completion and five-tower keys. Per-type on/off settings and scheduled notification ids are kept
 * in PlayerPrefs. Init loads both once. scheduleLocalNotification checks the setting, cancels any
 * notification under the same key, computes a delay, schedules, and records the returned id so the
 * notification can be cancelled by key or type. Settings are five 0/1 flags joined by "|".
 * Scheduled entries are Base64 records of "type||key||id", also joined by "|".
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Text;

namespace Pelteto
{
    public class NotificationInfo
    {
        public const int variableCount = 3;
        /// <summary>
        /// Separates fields inside one record. Records are Base64-encoded before being joined with
        /// the single bar, so the two separators never mix.
        /// </summary>
        public const string SPLITTER = "||";

        public NotificationType type;
        public string PrefsKey;
        public int NotificationID;
        public NotificationInfo() { }

        /// <summary>
        /// Parses the decoded "type||key||id" text. A missing field or a non-numeric part throws.
        /// Example: "0||Fatigue||17" gives type 0, key Fatigue and id 17.
        /// </summary>
        public NotificationInfo(string data)
        {
            string[] datas = data.Split(new string[] { SPLITTER }, StringSplitOptions.None);
            type = (NotificationType)Convert.ToInt32(datas[0]);
            PrefsKey = datas[1];
            NotificationID = Convert.ToInt32(datas[2]);
        }

        /// <summary>
        /// Returns the Base64 of the UTF-8 record, so the "|" joiner never appears inside a record.
        /// The constructor expects the decoded text, not this value.
        /// </summary>
        public string SerializedString
        {
            get
            {
                var bytes = System.Convert.ToBase64String(Encoding.UTF8.GetBytes(((int)type).ToString() + SPLITTER + PrefsKey + SPLITTER + NotificationID));
                return bytes;
            }
        }
    }
    public class NotificationService : MonoSingleton<NotificationService>
    {
        private const string SETTINGKEY = "setting";
        private const string NOTIFICATIONKEY = "notification";
        private const string SPLITTER = "|";

        /// <summary>
        /// One flag per NotificationType value 0 to 4, indexed by casting the enum.
        /// </summary>
        private bool[] setting = new bool[5];

        private ExpeditionTemplate _template;
        private AvatarBase _avatarbase;

        private bool _settingLoaded = false;

        List<NotificationInfo> _notificationList;

        public override void Init()
        {
            base.Init();
            _notificationList = new List<NotificationInfo>();
            // Loading from PlayerPrefs happens at most once per instance.
            if(!_settingLoaded)
            {
                loadSetting();
                loadNotification();
                _settingLoaded = true;
            }

            DontDestroyOnLoad(this);
        }
        public void scheduleLocalNotification(NotificationType type, string prefsKey = null)
        {
            // A disabled type schedules nothing and leaves any existing notification for its key
            // in place.
            if(!setting[(int)type])
                return;

            if(prefsKey == null)
            {
                prefsKey = type.ToString();
            }
            // The old notification under this key is cancelled before rescheduling, so a key never
            // has two live notifications. If the new delay is 0, the key ends up with none.
            cancelLocalNotification(prefsKey);

            int delay = getMsgTime(type);

            if(delay <= 0)
                return;
            int notificationID = UM_NotificationController.Instance.ScheduleLocalNotification(getMsgTitle(type), getMsgBody(type), delay);

            saveNotificationID(type, prefsKey, notificationID);
        }

        public void cancelLocalNotification(string key)
        {
            cancelNotification(key);
        }

        public void cancelLocalNotification(NotificationType type)
        {
            // Iterates backwards because cancelNotification removes entries from this list during
            // the loop.
            for(int i = _notificationList.Count - 1; i >= 0; --i)
            {
                if(_notificationList[i].type == type)
                    cancelNotification(_notificationList[i].PrefsKey);
            }
        }

        public void setExpeditionTemplate(ExpeditionTemplate template)
        {
            _template = template;
        }

        public void setAvatarBase(AvatarBase avatarbase)
        {
            _avatarbase = avatarbase;
        }

        /// <summary>
        /// Rewrites the whole settings string, for example "1|1|0|1|1". Turning a type off also
        /// cancels every scheduled notification of that type.
        /// </summary>
        public void setSettingNotification(NotificationType type, bool value)
        {
            setting[(int)type] = value;

            string save = string.Empty;
            for(int i = 0; i < setting.Length; ++i)
            {
                if(i != 0)
                    save += SPLITTER;
                save += (setting[i] ? 1 : 0);
            }
            PlayerPrefs.SetString(SETTINGKEY, save);

            if(!value)
            {
                cancelLocalNotification(type);
            }
        }

        public bool getSettingNotification(NotificationType type)
        {
            return setting[(int)type];
        }

        /// <summary>
        /// A missing or unparsable entry falls back to defaultSetting for that index, so a short or
        /// corrupt string still yields five flags.
        /// </summary>
        private void loadSetting()
        {
            if(PlayerPrefs.HasKey(SETTINGKEY))
            {
                string settingString = PlayerPrefs.GetString(SETTINGKEY);
                string[] strArray = settingString.Split(new string[] { SPLITTER }, StringSplitOptions.None);
                for(int i = 0; i < 5; ++i)
                {
                    try
                    {
                        setting[i] = (int.Parse(strArray[i]) == 1);
                    }
                    catch(Exception e)
                    {
                        setting[i] = (defaultSetting((NotificationType)i) == 1);
                    }
                }
            }
            else
            {
                for(NotificationType i = NotificationType.Notice; (int)i < 5; ++i)
                {
                    setting[(int)i] = (defaultSetting(i) == 1);
                }
            }
        }

        private void loadNotification()
        {
            string saveString = string.Empty;

            if(PlayerPrefs.HasKey(NOTIFICATIONKEY))
            {
                saveString = PlayerPrefs.GetString(NOTIFICATIONKEY);
            }

            if(saveString == string.Empty)
                return;

            // Records are split on the single bar that saveNotificationID uses to join them.
            string[] datas = saveString.Split('|');

            foreach(var data in datas)
            {
                var temp = Encoding.UTF8.GetString(Convert.FromBase64String(data));
                try
                {
                    NotificationInfo notificatioInfo = new NotificationInfo(temp);
                    _notificationList.Add(notificatioInfo);
                }
                catch(Exception e)
                {

                }
            }
        }

        private int defaultSetting(NotificationType type)
        {
            // Defaults by type index: index 2 is off and the rest are on.
            int[] defaultSettings = new int[] { 1, 1, 0, 1, 1 };
            return defaultSettings[(int)type];
        }

        /// <summary>
        /// Appends the new entry, then rewrites the saved string from the whole in-memory list.
        /// Entries removed by cancelNotification therefore leave storage at the next save.
        /// </summary>
        private void saveNotificationID(NotificationType type, string key, int id)
        {
            NotificationInfo info = new NotificationInfo();
            info.type = type;
            info.PrefsKey = key;
            info.NotificationID = id;
            _notificationList.Add(info);

            string saveString = string.Empty;
            for(int i = 0; i < _notificationList.Count; ++i)
            {
                if(i != 0)
                    saveString += SPLITTER;

                saveString += _notificationList[i].SerializedString;
            }
            PlayerPrefs.SetString(NOTIFICATIONKEY, saveString);
        }

        private NotificationInfo getNotification(string key)
        {
            for(int i = 0; i < _notificationList.Count; ++i)
            {
                if(_notificationList[i].PrefsKey == key)
                {
                    return _notificationList[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Cancels and removes only the first entry with this key. An unknown key does nothing.
        /// </summary>
        private void cancelNotification(string key)
        {
            NotificationInfo info = getNotification(key);

            if(info == null)
                return;

            UM_NotificationController.Instance.CancelLocalNotification(info.NotificationID);
            _notificationList.Remove(info);
        }

        private bool isOnlyoneNotificationType(NotificationType type)
        {
            if(type == NotificationType.Fatigue || type == NotificationType.PvPTicket)
            {
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Every type shares the same title text.
        /// </summary>
        private string getMsgTitle(NotificationType type)
        {
            return L10n.getText("txt_ui_dormenia_redstone2");
        }

        private string getMsgBody(NotificationType type)
        {
            switch(type)
            {
                case NotificationType.Fatigue:
                    return L10n.getText("txt_msg_fullfatigue");
                case NotificationType.PvPTicket:
                    return L10n.getText("txt_msg_fillpvpticket");
                case NotificationType.Expansion:
                    // The expansion text reads the avatar set through setAvatarBase.
                    return string.Format(L10n.getText("txt_msg_completeexpansion"), _avatarbase.name);
                case NotificationType.FiveTowerKeyAlarm:
                    return L10n.getText("txt_msg_fill_fivetowerticket");
            }

            // Types without a case get an empty body.
            return string.Empty;
        }

        /// <summary>
        /// Returns the delay in seconds. If the alarm would fall between 21:00 and 07:59 by server
        /// time, the delay becomes 0 and nothing is scheduled. A negative delay is clamped to 0.
        /// Example: at 19:00, a 3-hour delay lands at 22:00, so 0 is returned.
        /// </summary>
        private int getMsgTime(NotificationType type)
        {
            int second = 0;
            switch(type)
            {
                case NotificationType.Fatigue:
                    second = (int)getFatigueTime().TotalSeconds;
                    break;
                case NotificationType.PvPTicket:
                    second = (int)getPvPTicketTime().TotalSeconds;
                    break;
                case NotificationType.Expansion:
                    second = getExpansionTime();
                    break;
                case NotificationType.FiveTowerKeyAlarm:
                    second = (int)getFiveTowerKeyTime().TotalSeconds;
                    break;
            }

            if(checkTime(second))
            {
                second = 0;
            }

            return Mathf.Max(0, second);
        }

        private bool checkTime(int second)
        {
            // Quiet hours are judged by serverTime, while the timer helpers below use UTC
            // differences.
            DateTime now = TimeManager.serverTime;
            DateTime alarmDate = now.AddSeconds(second);

            if(alarmDate.Hour >= 21 || alarmDate.Hour < 8)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Allows ten minutes per missing fatigue point, minus the time since the last fatigue
        /// update. Example: limit 50, fatigue 44, updated 15 minutes ago gives 60 − 15 = 45
        /// minutes.
        /// </summary>
        private TimeSpan getFatigueTime()
        {
            Avatar avatar = Singleton<Account>.instance.activeAvatar;
            int fullFatigue = (int)avatar.getMaxFatigueLimit() - avatar.fatigue;
            TimeSpan currentFatigueTime = TimeManager.serverTimeUTC - avatar.fatigueUpdateTimeUTC;
            TimeSpan fullFatigueTime = new TimeSpan(0, 10 * fullFatigue, 0);
            return fullFatigueTime - currentFatigueTime;
        }

        /// <summary>
        /// Allows thirty minutes per ticket, counting one less than the gap to 5, minus the time
        /// since the last ticket update. Example: 2 tickets, updated 10 minutes ago gives (5 − 2 −
        /// 1) × 30 − 10 = 50 minutes.
        /// </summary>
        private TimeSpan getPvPTicketTime()
        {
            Pelteto.Protocol.PvPMyInfo info = Singleton<Account>.instance.pvpRankInfo;
            int fullTicket = (5 - (info.ticket)) - 1;
            TimeSpan currentTicketTime = TimeManager.serverTimeUTC - info.ticketUpdateTimeUTC;
            TimeSpan fullTicketTime = new TimeSpan(0, 30 * fullTicket, 0);
            return fullTicketTime - currentTicketTime;
        }

        /// <summary>
        /// Uses the expedition entry time as seconds. With no template set it returns 0, so no
        /// Expansion notification is scheduled.
        /// </summary>
        private int getExpansionTime()
        {
            if(_template == null)
                return 0;

            return (int)_template.entry.time;
        }
        
        /// <summary>
        /// Allows rechargeTerm seconds per missing free key, minus the time since the last key
        /// update. Example: term 600, maximum 5, holding 3 gives 1200 seconds minus the elapsed
        /// time.
        /// </summary>
        private TimeSpan getFiveTowerKeyTime()
        {
            Account account = Singleton<Account>.instance;
            int fullFiveTowerKey = account.towerMaxFreeKeyCount - account.towerFreeKeyCount;
            TimeSpan currentFiveTowerKeyTime = TimeManager.serverTimeUTC - account.towerFreeKeyUpdateTimeUTC;
            TimeSpan fullFiveTowerKeyTime = new TimeSpan(0, 0, (int)TowerKeyManager.instance.rechargeTerm * fullFiveTowerKey);
            return fullFiveTowerKeyTime - currentFiveTowerKeyTime;
        }
    }
}
