/*
 * Grab bag of UI helpers: ordinal and localised text, NGUI colour markup, element and weekday
 * names, level gates for battle menus, a PlayerPrefs record of the last cleared daily dungeon
 * stage, raid event checks and the in-app purchase price label. Most methods read shared
 * singletons (account, data tables, localisation) and return a display string or number. The tower
 * and raid minimum levels are scanned from their tables and cached in two static fields, which
 * getLevelLimit reads through. A cached 0 means nothing was found yet, so the scan repeats until a
 * nonzero limit exists.
 */
using Pelteto;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ContentHelper
{
    public static class Etc
    {
        /// <summary>
        /// Cache for getRaidMinLevelLimit. A value of 0 means it was not computed or no raid has a
        /// nonzero level_min, so the next call scans again. Because the field is public, any caller
        /// can reset it to force a rescan.
        /// </summary>
        public static int _raidLevelLimit = 0;
        /// <summary>
        /// Same scheme, for getTowersMinLevelLimit.
        /// </summary>
        public static int _towerLevelLimit = 0;



        /// <summary>
        /// Builds the ordinal form of a rank. Korean shows the bare number; every other language
        /// gets English suffixes, so 2 becomes "2nd" and 7 becomes "7th".
        /// </summary>
        public static string toOrderString(int order)
        {
            string result = string.Empty;
            switch (SupportLanguages.defaultLanguage)
            {
                case SupportLanguages.Code.Korean:
                    result = order.ToString();
                    break;
                default:
                    {
                        // Zero and negative values match no branch, so the result stays empty.
                        if (order == 1)
                            result = "1st";
                        else if (order == 2)
                            result = "2nd";
                        else if (order == 3)
                            result = "3rd";
                        else if (order > 3)
                            result = string.Format("{0}th", order);
                    }
                    break;
            }
            return result;
        }

        /// <summary>
        /// Regex.Split treats devider as a regular expression, so characters such as '.', '|' or
        /// '+' split literally only when escaped.
        /// </summary>
        public static string[] divideString(string contents, string devider)
        {
            return System.Text.RegularExpressions.Regex.Split(contents, devider);
        }

        public static string changeNormalColor(string contents, UnityEngine.Color color)
        {
            return Pelteto.Colors.makeColorNGUIText(contents, color);
        }

        /// <summary>
        /// Returns a new array of the same length, with each entry wrapped by the single-string
        /// overload; the input array is not modified.
        /// </summary>
        public static string[] changeNormalColor(string[] contents, UnityEngine.Color color)
        {
            string[] strArray = new string[contents.Length];
            for (int i = 0; i < contents.Length; i++)
                strArray[i] = changeNormalColor(contents[i], color);
            return strArray;
        }

        /// <summary>
        /// Looks up the localised element name. When colored is true, it wraps the name in NGUI
        /// colour markup using a fixed per-element colour; neutral and none keep white.
        /// </summary>
        public static string getElementName(Pelteto.ElementType type, bool colored = true)
        {
            string txtCode = null;
            UnityEngine.Color elementColor = UnityEngine.Color.white;

            switch (type)
            {
                case Pelteto.ElementType.neutral: txtCode = "txt_ui_element_neutral"; break;
                case Pelteto.ElementType.fire: txtCode = "txt_ui_element_fire"; elementColor = new UnityEngine.Color(255f / 255f, 77f / 255f, 77f / 255f); break;
                case Pelteto.ElementType.water: txtCode = "txt_ui_element_water"; elementColor = new UnityEngine.Color(64f / 255f, 207f / 255f, 248f / 255f); break;
                case Pelteto.ElementType.wind: txtCode = "txt_ui_element_wind"; elementColor = new UnityEngine.Color(152f / 255f, 241f / 255f, 74f / 255f); break;
                case Pelteto.ElementType.earth: txtCode = "txt_ui_element_earth"; elementColor = new UnityEngine.Color(226f / 255f, 182f / 255f, 98f / 255f); break;
                case Pelteto.ElementType.light: txtCode = "txt_ui_element_light"; elementColor = new UnityEngine.Color(254f / 255f, 241f / 255f, 38f / 255f); break;
                case Pelteto.ElementType.darkness: txtCode = "txt_ui_element_darkness"; elementColor = new UnityEngine.Color(179f / 255f, 91f / 255f, 254f / 255f); break;
                case Pelteto.ElementType.none: txtCode = "txt_ui_none"; break;
            }

            // Element values not in the switch leave txtCode null and return an empty string,
            // whether coloured or not.
            if (txtCode != null)
            {
                string getText = Pelteto.L10n.getText(txtCode);
                if (colored)
                    return Pelteto.Colors.makeColorNGUIText(getText, elementColor);
                else
                    return getText;
            }

            return string.Empty;
        }

        /// <summary>
        /// Same lookup as getElementName but without colour; none and any unlisted value return an
        /// empty string.
        /// </summary>
        public static string getDailyDungeonName(ElementType elementType)
        {
            string txtCode = null;
            switch (elementType)
            {
                case Pelteto.ElementType.neutral: txtCode = "txt_ui_daily_dungeon_neutral"; break;
                case Pelteto.ElementType.fire: txtCode = "txt_ui_daily_dungeon_fire"; break;
                case Pelteto.ElementType.water: txtCode = "txt_ui_daily_dungeon_water"; break;
                case Pelteto.ElementType.wind: txtCode = "txt_ui_daily_dungeon_wind"; break;
                case Pelteto.ElementType.earth: txtCode = "txt_ui_daily_dungeon_earth"; break;
                case Pelteto.ElementType.light: txtCode = "txt_ui_daily_dungeon_light"; break;
                case Pelteto.ElementType.darkness: txtCode = "txt_ui_daily_dungeon_darkness"; break;
            }

            if (txtCode != null)
                return Pelteto.L10n.getText(txtCode);

            return string.Empty;
        }

        /// <summary>
        /// Every DayOfWeek member has a case, so the empty result is reached only by a value cast
        /// from outside 0 to 6.
        /// </summary>
        public static string getDayOfWeekText(DayOfWeek dayOfWeek)
        {
            switch (dayOfWeek)
            {
                case DayOfWeek.Sunday:
                    return Pelteto.L10n.getText("txt_ui_sunday");
                case DayOfWeek.Monday:
                    return Pelteto.L10n.getText("txt_ui_monday");
                case DayOfWeek.Tuesday:
                    return Pelteto.L10n.getText("txt_ui_tuesday");
                case DayOfWeek.Wednesday:
                    return Pelteto.L10n.getText("txt_ui_wednesday");
                case DayOfWeek.Thursday:
                    return Pelteto.L10n.getText("txt_ui_thursday");
                case DayOfWeek.Friday:
                    return Pelteto.L10n.getText("txt_ui_friday");
                case DayOfWeek.Saturday:
                    return Pelteto.L10n.getText("txt_ui_saturday");
            }

            return string.Empty;
        }

        /// <summary>
        /// Stores the element and stage index as "element;index" under a single PlayerPrefs key.
        /// Each call overwrites the previous entry, so only the last clear is kept. The element is
        /// written by its enum name, which the loader compares as text.
        /// </summary>
        public static void saveDailyDungeonLastClearInfo(StageNation elementType, int index)
        {
            string key = "DAILYDUNGEONLASTCLEARINFO";
            ElementType et = (ElementType)(byte)((byte)elementType - 190);
            string value = string.Format("{0};{1}", et, index);
            PlayerPrefs.SetString(key, value);
        }

        /// <summary>
        /// Returns the saved index only when the saved element name equals the element of the
        /// account's current daily dungeon; an empty record or another element gives 0. For
        /// example, a saved "fire;3" returns 3 while the account is on fire and 0 while it is on
        /// water.
        /// </summary>
        public static int loadDailyDungeonLastClearInfo()
        {
            string key = "DAILYDUNGEONLASTCLEARINFO";
            string getData = PlayerPrefs.GetString(key);
            int getIndex = 0;

            string[] getArray = new string[2];
            if (!string.IsNullOrEmpty(getData))
            {
                getArray = getData.Split(';');
                if (getArray[0] == Pelteto.Account.instance.dailyDungeonData.elementType.ToString())
                {
                    // Expects the "element;index" form written by saveDailyDungeonLastClearInfo;
                    // Convert.ToInt32 throws FormatException on a non-numeric index.
                    getIndex = Convert.ToInt32(getArray[1]);
                }
            }

            return getIndex;
        }

        /// <summary>
        /// Finds the smallest nonzero levelLimit among the first floors of all towers and caches
        /// it. For example, limits 0, 30, 20 seed the result with 30 at the first nonzero entry,
        /// then lower it to 20. If every limit is zero, the result is 0 and nothing is cached.
        /// </summary>
        public static int getTowersMinLevelLimit()
        {
            if (_towerLevelLimit != 0)
                return _towerLevelLimit;

            List<TowerTemplate> towerList = Pelteto.BaseDataTable<Pelteto.TowerTable, Pelteto.TowerTemplate, Pelteto.DataCode.Value>.instance.getTowersFirstFloors();
            for (int i = 0; i < towerList.Count; ++i)
            {
                if (_towerLevelLimit == 0)
                {
                    if (towerList[i].levelLimit != 0)
                        _towerLevelLimit = towerList[i].levelLimit;
                    continue;
                }

                if (towerList[i].levelLimit != 0 && _towerLevelLimit > towerList[i].levelLimit)
                    _towerLevelLimit = towerList[i].levelLimit;
            }

            return _towerLevelLimit;
        }

        /// <summary>
        /// Returns only the first-floor towers whose levelLimit equals avatarLevel exactly, not
        /// those below it. For example, limits 10, 20, 20 with avatarLevel 20 return the last two.
        /// </summary>
        public static List<TowerTemplate> getOpenedTowerList(int avatarLevel)
        {
            List<TowerTemplate> towerList = new List<TowerTemplate>();
            List<TowerTemplate> allList = Pelteto.BaseDataTable<Pelteto.TowerTable, Pelteto.TowerTemplate, Pelteto.DataCode.Value>.instance.getTowersFirstFloors();
            for (int i = 0; i < allList.Count; ++i)
            {
                TowerTemplate template = allList[i];
                if (template.levelLimit == avatarLevel)
                {
                    towerList.Add(template);
                }
            }

            return towerList;
        }

        public static int getPvPMinLevelLimit()
        {
            return 15;
        }

        /// <summary>
        /// Smallest nonzero level_min across all raid templates, with the same zero-skipping and
        /// caching as getTowersMinLevelLimit, stored in _raidLevelLimit.
        /// </summary>
        public static int getRaidMinLevelLimit()
        {
            if (_raidLevelLimit != 0)
                return _raidLevelLimit;

            IEnumerator<RaidTemplate> itor = Pelteto.BaseDataTable<Pelteto.RaidTable, Pelteto.RaidTemplate, Pelteto.DataCode.Value>.instance.templates.GetEnumerator();
            while (itor.MoveNext())
            {
                int level = (int)itor.Current.entry.level_min;
                if (_raidLevelLimit == 0)
                {
                    if (level != 0)
                        _raidLevelLimit = level;
                    continue;
                }

                if (level != 0 &&  _raidLevelLimit > level)
                    _raidLevelLimit = level;
            }

            return _raidLevelLimit;
        }

        /// <summary>
        /// Minimum avatar level to open a battle menu. Impregnability is fixed at 120, PvP at 15
        /// and Expedition at 0. Towers and raids come from the cached table scans, and the daily
        /// dungeon reads the property table. Any other scene type returns 0.
        /// </summary>
        public static int getLevelLimit(SceneSubType type)
        {
            int limitLevel = 0;

            switch (type)
            {
                case SceneSubType.Impregnability:
                    limitLevel = 120;
                    break;

                case SceneSubType.FiveTowerMenu:
                    limitLevel = Etc.getTowersMinLevelLimit();
                    break;

                case SceneSubType.PvPMenu:
                    limitLevel = Etc.getPvPMinLevelLimit();
                    break;

                case SceneSubType.ExpeditionMenu:
                    limitLevel = 0;
                    break;

                case SceneSubType.RaidMenu:
                    limitLevel = Etc.getRaidMinLevelLimit();
                    break;

                case SceneSubType.DailyWorldMapMenu:
                    limitLevel = (int)Pelteto.PropertyTable.limitLevelDailyDungeon;
                    break;
            }
            return limitLevel;
        }

        /// <summary>
        /// Only TotalWarLobby has a supporter cap, 15; every other scene type gets 0.
        /// </summary>
        public static int getSupporterCountLimit(SceneSubType type)
        {
            int spCount = 0;

            switch (type)
            {
                case SceneSubType.TotalWarLobby:
                    spCount = 15;
                    break;
            }

            return spCount;
        }

        /// <summary>
        /// Formats the localised content-open alert with the title at position (int)menuType. Index
        /// 0 is empty, so the titles must stay in BattleMenuType order, and a value above 6 throws.
        /// All six localised lookups run on every call.
        /// </summary>
        public static string getBattleContentsOpenMsg(Pelteto.DialogBattleMenu.BattleMenuType menuType)
        {
            string[] contentsTitle = new string[]
            {
                string.Empty,
                Pelteto.L10n.getText("txt_ui_five_towers"),
                Pelteto.L10n.getText("txt_ui_pvp"),
                Pelteto.L10n.getText("txt_ui_title_expedition"),
                Pelteto.L10n.getText("txt_ui_raid"),
                Pelteto.L10n.getText("txt_ui_daily_dungeon"),
                Pelteto.L10n.getText("txt_ui_totalwar"),
            };

            return string.Format(Pelteto.L10n.getText("txt_alert_contents_open"), contentsTitle[(int)menuType]);
        }

        /// <summary>
        /// The template is dereferenced without a check, so the code must exist in the buff table.
        /// </summary>
        public static bool isRaidEventBuffCode(Pelteto.DataCode.Value buffcode)
        {
            BuffTemplate buffTemplate = Pelteto.BaseDataTable<Pelteto.BuffTable, Pelteto.BuffTemplate, Pelteto.DataCode.Value>.instance.getTemplate(buffcode);
            return buffTemplate.isRaidEvent;
        }

        /// <summary>
        /// True when any active game event's buff has a first effect script whose value at position
        /// 1 equals index + 1, or equals 100, which matches any index. For example, index 2 matches
        /// a value of 3.
        /// </summary>
        public static bool isRaidEventButtonItem(int index)
        {
            List<Pelteto.Protocol.GameEvent> eventBuffs = Pelteto.Account.instance.gameEventInfoList;
            for (int i = 0; i < eventBuffs.Count; i++)
            {
                BuffTemplate buffTemplate = Pelteto.BaseDataTable<Pelteto.BuffTable, Pelteto.BuffTemplate, Pelteto.DataCode.Value>.instance.getTemplate(eventBuffs[i].buffDataCode);
                // A missing buff or effect template ends the scan with false at once, so later
                // events are not checked.
                if (buffTemplate == null)
                {
                    return false;
                }

                // Reads only the first effect script code, so the buff needs at least one.
                EffectScriptTemplate effect = Pelteto.BaseDataTable<Pelteto.EffectScriptTable, Pelteto.EffectScriptTemplate, string>.instance.getTemplate(buffTemplate.effectScriptCodes[0]);
                if (effect == null)
                {
                    return false;
                }

                int value = (int)effect.getEffectValue(1);
                if (index + 1 == value || value == 100)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Medal sprite for ranks 1 to 3; any other rank gets an empty name.
        /// </summary>
        public static string getRaidRankSpriteName(int rank)
        {
            switch (rank)
            {
                case 1: return "Medal_Gold";
                case 2: return "Medal_Silver";
                case 3: return "Medal_Bronze";
            }

            return string.Empty;
        }

        /// <summary>
        /// Price label for a shop item's store product. An item without a productId gets an empty
        /// string. When the purchase manager, its initialisation, the product or its metadata is
        /// missing, a diagnostic text is returned in place of a price, so these strings can reach
        /// the UI.
        /// </summary>
        public static string inAppPurchaseProductInfo(ShopItemTemplate shopItemTemplate)
        {
            string productId = shopItemTemplate.productId;
            if (string.IsNullOrEmpty(productId))
            {
                return string.Empty;
            }

            InAppPurchaseManager iapm = InAppPurchaseManager.instance;
            if (iapm == null)
            {
                return "inAppPurchaseManager is null";
            }

            if (iapm.isInitialized == false)
            {
                return "Initialize is null";
            }

            UnityEngine.Purchasing.Product product = iapm.storeController.products.WithID(productId);
            if (product == null)
            {
                return productId + " is null";
            }

            if (product.metadata == null)
            {
                return productId + " metadata is null";
            }

            // For Korean won, the price is rebuilt as "₩" plus the amount with group separators
            // and no decimals; for example, 12000 becomes "₩12,000" under a culture that uses
            // commas. This branch also sets the shared currencySymbol. Other currencies use the
            // store's own price string.
            if (product.metadata.isoCurrencyCode == PropertyTable.IsoCurrencyCodeKRW)
            {
                decimal getLocalizePrice = product.metadata.localizedPrice;
                Pelteto.InAppPurchaseManager.currencySymbol = "₩";
                return InAppPurchaseManager.currencySymbol + string.Format("{0:##,##0}", getLocalizePrice);
            }

            return product.metadata.localizedPriceString;
        }
    }
}
