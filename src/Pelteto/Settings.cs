/*
 * Keeps per-device preferences in PlayerPrefs under keys that start with "Settings.". Keys ending
 * in a dot are prefixes, completed by a permission, category, product or item code for per-item
 * values. Booleans go through setFlag and getFlag as 1 or 0, and small lists (supporter sort,
 * sales popup slots) as comma-separated strings. Only the language is cached in the singleton
 * instance; every other getter reads PlayerPrefs on each call. setLoginInfo and setAutoEquipRules
 * write several keys and save once at the end.
 */
using System;
using System.Collections.Generic;
using Pelteto.Protocol;
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// The device's own settings, each kept under its own PlayerPrefs key and saved at once.
    /// The language is read once per start, when Settings is first used.
    /// </summary>
    public class Settings : Singleton<Settings>
    {
        const string prefix = "Settings.";
        const string keyLanguage = prefix + "language";
        const string keyAutoLogin = prefix + "autoLogin";
        const string keyLoginPlatform = prefix + "loginPlatform";
        const string keyLoginUsn = prefix + "loginUsn";
        const string keyGuestAccountId = prefix + "guestAccountId";
        const string keyTermsAgreed = prefix + "termsAgreed";
        const string keyVoicesDownloaded = prefix + "scenarioVoicesDownloaded";
        const string keyLowResolutionTextures = prefix + "lowResolutionTextures";
        const string keyPvPLeagueResultShowDay = prefix + "pvpLeagueResultShowDay";
        const string keyGuildAttendancedDay = prefix + "guildAttendancedDay";
        const string keyAutoSkills = prefix + "autoSkills";
        const string keyAutoMoves = prefix + "autoMoves";
        const string keyBattleStopByHiddenStage = prefix + "battleStopByHiddenStage";
        const string keyHiddenStageAlarm = prefix + "hiddenStageAlarm";
        const string keyContinuousBattleAlarm = prefix + "continuousBattleAlarm";
        const string keySupporterSort = prefix + "supporterSort";
        const string keyOpenSalesPopup = prefix + "openSalesPopup";
        const string keySalesPopupOrderDays = prefix + "salesPopupOrderDays";
        const string keySalesPopupOrders = prefix + "salesPopupOrders";
        /// <summary>
        /// These dot-ended keys are prefixes: e.g. keyHelpPage plus a TutorialCategory gives
        /// "Settings.helpPage." followed by the enum member's name.
        /// </summary>
        const string keySalesPopupSeen = prefix + "salesPopupSeen.";
        const string keyDirty = prefix + "dirty.";
        const string keyHelpPage = prefix + "helpPage.";
        const string keyIapPurchase = prefix + "iapPurchase.";
        const string keyAutoEquipRule = prefix + "autoEquipRule.";

        /// <summary>
        /// Cached copy of the stored language, loaded by the constructor and kept in step by
        /// setLanguage; currentLanguage reads only this.
        /// </summary>
        string _language;

        public Settings()
        {
            // With no stored language, the device language decides through getDefaultLanguage.
            _language = PlayerPrefs.GetString(keyLanguage, getDefaultLanguage());
        }

        static void save()
        {
            PlayerPrefs.Save();
        }

        static void setFlag(string key, bool on)
        {
            PlayerPrefs.SetInt(key, on ? 1 : 0);
            save();
        }

        static bool getFlag(string key, bool defaultValue)
        {
            // Only a stored 1 counts as true; defaultValue is used only when the key is absent.
            return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1;
        }

        static void setString(string key, string value)
        {
            PlayerPrefs.SetString(key, value);
            save();
        }

        /*
         * Language
         */
        static public string currentLanguage
        {
            get { return instance._language; }
        }

        static public string getDefaultLanguage()
        {
            // Korean and English map to their own codes; every other system language falls back to
            // "ja".
            switch (Application.systemLanguage)
            {
            case SystemLanguage.Korean: return "ko";
            case SystemLanguage.English: return "en";
            default: return "ja";
            }
        }

        /// <summary>
        /// Returns true when the language changed.
        /// </summary>
        static public bool setLanguage(string language)
        {
            // Compared before assigning; the value is stored and saved even when unchanged.
            bool changed = instance._language != language;
            instance._language = language;
            setString(keyLanguage, language);
            return changed;
        }

        /*
         * Login
         */
        static public void setLoginInfo(Rs2AppInfo.PlatformCode platform, string platformUsn)
        {
            // Platform and USN are set without saving; the setFlag call that follows saves all
            // three together and turns auto-login on.
            PlayerPrefs.SetInt(keyLoginPlatform, (int)platform);
            PlayerPrefs.SetString(keyLoginUsn, platformUsn);
            setFlag(keyAutoLogin, true);
        }

        static public bool wasLoggedIn()
        {
            // True once any platform other than None has been stored; disableAutoLogin leaves the
            // platform in place, so this stays true after it.
            return getAutoLoginPlatform() != Rs2AppInfo.PlatformCode.None;
        }

        static public Rs2AppInfo.PlatformCode getAutoLoginPlatform()
        {
            return (Rs2AppInfo.PlatformCode)PlayerPrefs.GetInt(keyLoginPlatform, (int)Rs2AppInfo.PlatformCode.None);
        }

        static public string getAutoLoginPlatformUsn()
        {
            return PlayerPrefs.GetString(keyLoginUsn, string.Empty);
        }

        static public bool shouldLoginAuto()
        {
            // Needs both the auto-login flag and a stored platform.
            return getFlag(keyAutoLogin, false) && wasLoggedIn();
        }

        static public void disableAutoLogin()
        {
            setFlag(keyAutoLogin, false);
        }

        static public void setGuestAccountId(string guestId)
        {
            setString(keyGuestAccountId, guestId);
        }

        static public string getGuestAccountId()
        {
            return PlayerPrefs.GetString(keyGuestAccountId, string.Empty);
        }

        static public bool isTermsAgreed()
        {
            return getFlag(keyTermsAgreed, false);
        }

        static public void setTermsAgreed()
        {
            setFlag(keyTermsAgreed, true);
        }

        /*
         * Downloads
         */
        static public bool wasScenarioVoicesDownloaded()
        {
            // The title's first read of a start: the kept language is read with it, before the tables load.
            return instance != null && getFlag(keyVoicesDownloaded, false);
        }

        static public void setScenarioVoicesDownloaded()
        {
            setFlag(keyVoicesDownloaded, true);
        }

        static public bool getLowResolutionTextures()
        {
            return getFlag(keyLowResolutionTextures, false);
        }

        /*
         * Permissions asked once (Android)
         */
        static public bool isDirty(string permission)
        {
            // One key per permission string, "Settings.dirty." plus the permission; false until
            // setDirty.
            return getFlag(keyDirty + permission, false);
        }

        static public void setDirty(string permission)
        {
            setFlag(keyDirty + permission, true);
        }

        static public void clearDirty(string permission)
        {
            // Deleting the key returns isDirty to its default of false.
            PlayerPrefs.DeleteKey(keyDirty + permission);
            save();
        }

        /*
         * Play
         */
        static public string getPvPLeagueResultShowDay()
        {
            return PlayerPrefs.GetString(keyPvPLeagueResultShowDay, string.Empty);
        }

        static public void setPvPLeagueResultShowDay(string day)
        {
            setString(keyPvPLeagueResultShowDay, day);
        }

        static public string getGuildAttendancedDay()
        {
            return PlayerPrefs.GetString(keyGuildAttendancedDay, string.Empty);
        }

        static public void setGuildAttendancedDay(string days)
        {
            setString(keyGuildAttendancedDay, days);
        }

        /// <summary>
        /// Auto skills and auto moves are kept as the caller's strings, unparsed here; empty until
        /// first set.
        /// </summary>
        static public string getAutoSkills()
        {
            return PlayerPrefs.GetString(keyAutoSkills, string.Empty);
        }

        static public void setAutoSkills(string data)
        {
            setString(keyAutoSkills, data);
        }

        static public string getAutoMoves()
        {
            return PlayerPrefs.GetString(keyAutoMoves, string.Empty);
        }

        static public void setAutoMoves(string data)
        {
            setString(keyAutoMoves, data);
        }

        /// <summary>
        /// These three flags default to on: they read true until a 0 has been stored under their
        /// key.
        /// </summary>
        static public bool isBattleStopByHiddenStageOn()
        {
            return getFlag(keyBattleStopByHiddenStage, true);
        }

        static public bool isHiddenStageAlarmOn()
        {
            return getFlag(keyHiddenStageAlarm, true);
        }

        static public bool isContinuousBattleAlarmOn()
        {
            return getFlag(keyContinuousBattleAlarm, true);
        }

        static public bool isDisplayedHelpPage(TutorialCategory category)
        {
            // The key uses the enum member's name, so renaming a TutorialCategory member leaves
            // its stored flag behind.
            return getFlag(keyHelpPage + category, false);
        }

        static public void setDisplayedHelpPage(TutorialCategory category, bool displayed)
        {
            setFlag(keyHelpPage + category, displayed);
        }

        static public void getAutoEquipRules(ref Dictionary<AutoEquipRules, bool> rules)
        {
            // Fills an entry for every AutoEquipRules member, overwriting what the dictionary
            // held; rules with nothing stored read false.
            foreach (AutoEquipRules rule in Enum.GetValues(typeof(AutoEquipRules)))
            {
                rules[rule] = getFlag(keyAutoEquipRule + rule, false);
            }
        }

        static public void setAutoEquipRules(Dictionary<AutoEquipRules, bool> rules)
        {
            foreach (KeyValuePair<AutoEquipRules, bool> rule in rules)
            {
                // Each rule is written without saving, and one Save follows the loop; rules absent
                // from the dictionary keep their stored value.
                PlayerPrefs.SetInt(keyAutoEquipRule + rule.Key, rule.Value ? 1 : 0);
            }
            save();
        }

        /// <summary>
        /// Stored as "sortType,roleType,ascending"; grade, all roles, ascending until first saved.
        /// </summary>
        static public void getSupporterSortRules(out SortType sortType, out RoleType.Value filterRoleType, out bool isAscending)
        {
            sortType = SortType.Grade;
            filterRoleType = RoleType.Value.Boundary;
            isAscending = true;

            // An absent key splits into a single empty element, so only a value with exactly three
            // parts replaces the defaults; e.g. "2,5,0" gives SortType 2, filter 5 and descending.
            string[] values = PlayerPrefs.GetString(keySupporterSort, string.Empty).Split(',');
            if (values.Length == 3)
            {
                sortType = (SortType)int.Parse(values[0]);
                filterRoleType = (RoleType.Value)int.Parse(values[1]);
                // Only "1" means ascending.
                isAscending = values[2] == "1";
            }
        }

        static public void setSupporterSortRules(SortType sortType, RoleType.Value filterRoleType, bool isAscending)
        {
            // Written as the enums' integer values with 1 or 0 for the direction, the format
            // getSupporterSortRules reads back.
            setString(keySupporterSort, string.Format("{0},{1},{2}", (int)sortType, (int)filterRoleType, isAscending ? 1 : 0));
        }

        /*
         * In-app purchases waiting for the server's receipt check
         */
        static public string getIapPurchaseIdx(string productId)
        {
            // One key per product id; an empty string means no purchase is waiting for that
            // product.
            return PlayerPrefs.GetString(keyIapPurchase + productId, string.Empty);
        }

        static public void addIapPurchase(string productId, string purchaseIdx)
        {
            setString(keyIapPurchase + productId, purchaseIdx);
        }

        static public void removeIapPurchase(string productId)
        {
            // Deletes and saves, so getIapPurchaseIdx returns empty for the product afterwards.
            PlayerPrefs.DeleteKey(keyIapPurchase + productId);
            save();
        }

        /*
         * Sales popups: per slot, the item picked for one day; per item, the day it was seen.
         */
        static public bool getOpenSalesPopupFlag()
        {
            return getFlag(keyOpenSalesPopup, false);
        }

        static public void setOpenSalesPopupFlag(bool open)
        {
            setFlag(keyOpenSalesPopup, open);
        }

        /// <summary>
        /// An absent or empty value gives an empty list rather than one empty slot, since splitting
        /// "" would give one element.
        /// </summary>
        static List<string> getSlots(string key)
        {
            string value = PlayerPrefs.GetString(key, string.Empty);
            return new List<string>(value.Length == 0 ? new string[0] : value.Split(','));
        }

        static string getSlot(string key, int index)
        {
            List<string> slots = getSlots(key);
            // An index past the end reads as an empty slot.
            return index < slots.Count ? slots[index] : string.Empty;
        }

        static void setSlot(string key, int index, string value)
        {
            List<string> slots = getSlots(key);
            // Pads with empty slots up to the index, e.g. setting index 2 on an empty list stores
            // ",,value".
            while (slots.Count <= index)
            {
                slots.Add(string.Empty);
            }
            slots[index] = value;
            setString(key, string.Join(",", slots.ToArray()));
        }

        static public bool hasSalesPopupOrderToday(int index, string day)
        {
            // True only when the day stored for this slot equals day exactly; any day format works
            // as long as it is written and checked the same way.
            return getSlot(keySalesPopupOrderDays, index) == day;
        }

        static public void setSalesPopupOrderToday(int index, string day)
        {
            setSlot(keySalesPopupOrderDays, index, day);
        }

        static public DataCode.Value getSalesPopupOrder(int index)
        {
            string code = getSlot(keySalesPopupOrders, index);
            // An empty slot reads as Invalid; anything else is parsed as the code's unsigned
            // value.
            return code.Length == 0 ? DataCode.Value.Invalid : (DataCode.Value)uint.Parse(code);
        }

        static public void setSalesPopupOrder(int index, DataCode.Value shopItemCode)
        {
            // Stored as the code's unsigned value, so Invalid is also stored as a number rather
            // than as an empty slot.
            setSlot(keySalesPopupOrders, index, ((uint)shopItemCode).ToString());
        }

        /// <summary>
        /// A sold-out item leaves every slot that had picked it, so the slot picks again.
        /// </summary>
        static public void checkSoldOutSalesPopupAndReset(DataCode.Value shopItemCode)
        {
            // The slot count is read once. Each reset rewrites the whole stored list through
            // setSlot, and getSalesPopupOrder rereads it, so later slots see earlier resets.
            List<string> slots = getSlots(keySalesPopupOrders);
            for (int i = 0; i < slots.Count; ++i)
            {
                if (getSalesPopupOrder(i) == shopItemCode)
                {
                    setSalesPopupOrder(i, DataCode.Value.Invalid);
                }
            }
        }

        static public bool hasSeenSalesPopupToday(DataCode.Value shopItemCode, string day)
        {
            // One key per item code; true only when the stored day equals day.
            return PlayerPrefs.GetString(keySalesPopupSeen + (uint)shopItemCode, string.Empty) == day;
        }

        static public void setSeenSalesPopupToday(DataCode.Value shopItemCode, string day)
        {
            setString(keySalesPopupSeen + (uint)shopItemCode, day);
        }
    }
}
