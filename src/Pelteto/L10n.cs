/*
 * Looks up display texts in the loaded l10n table, loading the table on first need, and formats
 * numbers, skill descriptions and stage reward summaries for the UI. Lookups by key go through a
 * name index that is rebuilt whenever the table instance changes, while data-code lookups ask the
 * table directly. Every getter passes its result through orMissing, so the caller gets the found
 * text, else the given default, else the key itself. The description helpers color the level
 * placeholders, and the stage helpers parse number lists from the scene row before they color
 * grades or write a level range.
 */
using System.Collections.Generic;
using System.Text;
using Schemas;
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// Texts of the current language, from the l10n table: a data code's name, description and
    /// sub description, and texts by key (the row whose name is the key; its desc is the text).
    /// A text that is missing shows as its key.
    /// </summary>
    public static class L10n
    {
        /// <summary>
        /// getText(Key) passes key.ToString(), so each member's name is the l10n row name it reads,
        /// and renaming a member changes which row is used.
        /// </summary>
        public enum Key
        {
            txt_msg_campfire_info_2,
            txt_msg_fishing_exit,
            txt_msg_friendlydual_invitation_1,
            txt_msg_not_enough_raid_ticket,
            txt_msg_raid_invitation,
            txt_msg_raid_level_low_active_player,
            txt_query_friendlydual_invitation_1,
            txt_ui_accept,
            txt_ui_campfire_big,
            txt_ui_no,
            txt_ui_reject
        }

        /// <summary>
        /// The table instance that _textsByKey was last built from; comparing against it detects a
        /// reloaded or replaced table.
        /// </summary>
        static L10nTable _indexedTable;
        /// <summary>
        /// Maps row name to row for getText; it is reused across calls and cleared before each
        /// rebuild.
        /// </summary>
        static readonly Dictionary<string, L10nTemplate> _textsByKey = new Dictionary<string, L10nTemplate>();

        // Before the tables load (the title's update check), the texts come from the application's own l10n table.
        static L10nTable loadedTable()
        {
            // A null instance triggers one load attempt; if the instance is still null after
            // loading, callers get null and fall back to their defaults.
            if (L10nTable.instance == null)
            {
                DataTableLoader.loadL10nTable();
            }
            return L10nTable.instance;
        }

        static L10nTemplate findText(string key)
        {
            L10nTable table = loadedTable();
            // A null key returns null here and never reaches Dictionary.TryGetValue, which would
            // throw on it.
            if (table == null || key == null)
            {
                return null;
            }
            // The index is rebuilt only when the table object differs, so after the first lookup
            // each call is a single hash probe.
            if (table != _indexedTable)
            {
                _textsByKey.Clear();
                foreach (L10nTemplate template in table.templates)
                {
                    // Rows without a name are not indexed and can never be found by key.
                    if (!string.IsNullOrEmpty(template.name))
                    {
                        // The indexer is used instead of Add, so a duplicate name keeps the last
                        // row in table order instead of throwing.
                        _textsByKey[template.name] = template;
                    }
                }
                _indexedTable = table;
            }
            L10nTemplate text;
            // On a miss TryGetValue leaves text null, and the callers turn that into the default
            // or the key.
            _textsByKey.TryGetValue(key, out text);
            return text;
        }

        static L10nTemplate findDataCode(DataCode.Value code)
        {
            L10nTable table = loadedTable();
            return table == null ? null : table.getTemplate(code);
        }

        static string orMissing(string text, string defaultText, string key)
        {
            // An empty string counts as found and is returned as it is; only null falls through.
            if (text != null)
            {
                return text;
            }
            // Example: getText("txt_ui_no") with no such row and no default gives "txt_ui_no".
            return defaultText ?? key;
        }

        static public string getText(string key, string defaultText = null)
        {
            L10nTemplate text = findText(key);
            // The row's desc is the text; its name serves only as the lookup key.
            return orMissing(text == null ? null : text.desc, defaultText, key);
        }

        static public string getText(Key key)
        {
            return getText(key.ToString());
        }

        /// <summary>
        /// The same lookup, by the name of the eTextType member.
        /// </summary>
        static public string getText(eTextType key)
        {
            return getText(key.ToString());
        }

        static public string getDataCodeName(DataCode.Value code, string defaultText = null)
        {
            L10nTemplate template = findDataCode(code);
            // A code with no row shows as the enum's name for that value, or as its number when
            // the value has no name.
            return orMissing(template == null ? null : template.name, defaultText, code.ToString());
        }

        static public string getDataCodeDesc(DataCode.Value code, string defaultText = null)
        {
            L10nTemplate template = findDataCode(code);
            return orMissing(template == null ? null : template.desc, defaultText, code.ToString());
        }

        static public string getDataCodeSubDesc(DataCode.Value code, string defaultText = null)
        {
            L10nTemplate template = findDataCode(code);
            return orMissing(template == null ? null : template.subDesc, defaultText, code.ToString());
        }

        /// <summary>
        /// A whole number with group separators, e.g. 12345 gives "12,345".
        /// </summary>
        static public string toIntString<T>(this T value)
        {
            // N0 takes the group separator from the current culture, so the character between
            // groups follows the culture.
            return string.Format("{0:N0}", value);
        }

        static public string getUpperArrowNumber<T>(T value)
        {
            // Puts an up arrow in front of the grouped number, e.g. 1500 gives "▲ 1,500".
            return "▲ " + toIntString(value);
        }

        /// <summary>
        /// Fills a skill or buff description: {0} is the skill level and {1} the caster's level,
        /// both in color. Only the first showDetailLevel lines after the first are kept; 0 keeps
        /// all.
        /// </summary>
        static public string parseDescText(string desc, int skillLevel, Color color, int casterLevel, int showDetailLevel)
        {
            if (string.IsNullOrEmpty(desc))
            {
                return string.Empty;
            }
            // Both placeholders are replaced wherever they occur, and this happens before the
            // split, so a placeholder on any kept line is filled.
            string text = desc.Replace("{0}", Colors.makeColorNGUIText(skillLevel.ToString(), color))
                .Replace("{1}", Colors.makeColorNGUIText(casterLevel.ToString(), color));
            if (showDetailLevel <= 0)
            {
                return text;
            }
            string[] lines = text.Split('\n');
            // The first line is the main text and each further line is a detail. Example: four
            // lines with showDetailLevel 2 keep 1 + 2 = 3 lines, and asking for 5 is capped at the
            // four lines that exist.
            int count = Mathf.Min(lines.Length, 1 + showDetailLevel);
            return string.Join("\n", lines, 0, count);
        }

        static public string parseDescText(DataCode.Value code, int skillLevel, Color color)
        {
            // Caster level 1 and detail level 0, so every line is kept.
            return parseDescText(getDataCodeDesc(code), skillLevel, color, 1, 0);
        }

        static public string parseSubDescText(DataCode.Value code, int skillLevel, Color color, int casterLevel, int showDetailLevel)
        {
            // Sub descriptions are filled and trimmed the same way as descriptions.
            return parseDescText(getDataCodeSubDesc(code), skillLevel, color, casterLevel, showDetailLevel);
        }

        /*
         * What a stage gives: scene_t.gainable_equipment lists grades ("1,2"),
         * attainable_reward_level the level range ("10,20").
         */
        static List<int> parseNumbers(string text)
        {
            List<int> numbers = new List<int>();
            if (!string.IsNullOrEmpty(text))
            {
                // Splits on both ',' and '~', so "10,20" and "10~20" both give [10, 20]; blank or
                // non-numeric parts such as "a" are skipped without error.
                foreach (string part in text.Split(',', '~'))
                {
                    int number;
                    if (int.TryParse(part.Trim(), out number))
                    {
                        numbers.Add(number);
                    }
                }
            }
            return numbers;
        }

        static string getGrades(SceneTemplate sceneTemplate, string prefix)
        {
            StringBuilder text = new StringBuilder();
            foreach (int number in parseNumbers(sceneTemplate.entry.gainable_equipment))
            {
                // Each number is cast straight to an ItemGrade value, with no range check.
                ItemGrade.Value grade = (ItemGrade.Value)number;
                // With a prefix, such as a daily content name, each entry reads "prefix
                // gradeName".
                string name = prefix == null ? ItemGrade.getText(grade) : string.Format("{0} {1}", prefix, ItemGrade.getText(grade));
                // A separator goes only between entries, so an empty list gives an empty string.
                if (text.Length > 0)
                {
                    text.Append(", ");
                }
                text.Append(Colors.makeColorNGUIText(name, Colors.getGradeColor(grade)));
            }
            return text.ToString();
        }

        static public string getGainableEquipmentGrade(SceneTemplate sceneTemplate)
        {
            return getGrades(sceneTemplate, null);
        }

        static public string getGainableEquipmentGradeDaily(SceneTemplate sceneTemplate, string dailyContentsName)
        {
            return getGrades(sceneTemplate, dailyContentsName);
        }

        static public string getGainableEquipmentLevel(SceneTemplate sceneTemplate)
        {
            List<int> levels = parseNumbers(sceneTemplate.entry.attainable_reward_level);
            if (levels.Count == 0)
            {
                // When no level can be parsed, a dash is shown.
                return "-";
            }
            // Only the first and last numbers are used, in the order listed: "10,15,20" gives
            // "Lv.10 ~ Lv.20" and "10" gives "Lv.10".
            int min = levels[0], max = levels[levels.Count - 1];
            return min == max ? string.Format("Lv.{0}", min) : string.Format("Lv.{0} ~ Lv.{1}", min, max);
        }

        static public string getGainableGold(SceneTemplate sceneTemplate)
        {
            // Writes the gold range as grouped numbers, e.g. 1000 and 2500 give "1,000 ~ 2,500".
            return string.Format("{0} ~ {1}", toIntString(sceneTemplate.entry.clear_gold_min), toIntString(sceneTemplate.entry.clear_gold_max));
        }
    }
}
