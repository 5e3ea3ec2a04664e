// Stand-in for the game server's copy of the data tables: the rows its rules read, taken from the client's own
// tables (src/Resources/tables); a missing table, row or key reads as 0, as PropertyTable and ExpTable read it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;

namespace StandIns
{
    sealed partial class GameRules
    {
        readonly Dictionary<string, string> properties = new Dictionary<string, string>();
        readonly Dictionary<int, uint> maxFatigue = new Dictionary<int, uint>();
        readonly Dictionary<string, string[]> prohibitedWords = new Dictionary<string, string[]>();

        public GameRules()
        {
            foreach (XElement row in Rows("tables/property_table", "property_template"))
                properties[(string)row.Attribute("key") ?? ""] = (string)row.Attribute("value");
            foreach (XElement row in Rows("tables/exp_table", "exp_template"))
                maxFatigue[(int)row.Attribute("level")] = (uint?)row.Attribute("max_fatigue") ?? 0;
        }

        public uint Property(string key) => properties.TryGetValue(key, out string value) && uint.TryParse(value, out uint n) ? n : 0;

        // exp_table's max_fatigue of the level (Avatar.getMaxFatigueLimit).
        public uint MaxFatigue(int level) => maxFatigue.TryGetValue(level, out uint max) ? max : 0;

        // As ProhibitedWordTable: the name, in lower case, holds a word of the language's table.
        public bool IsProhibited(string name, string language)
        {
            if (string.IsNullOrEmpty(language))
                return false;
            if (!prohibitedWords.TryGetValue(language, out string[] words))
                prohibitedWords[language] = words = Rows("tables/prohibited/" + language + "/prohibited_word_table", "prohibited_word_template")
                    .Select(row => ((string)row.Attribute("word") ?? "").ToLowerInvariant()).Where(word => word.Length > 0).ToArray();
            string lower = name.ToLowerInvariant();
            return words.Any(word => lower.Contains(word));
        }

        static IEnumerable<XElement> Rows(string asset, string row)
        {
            string text = Resources.Load<TextAsset>(asset)?.text;
            return text == null ? Enumerable.Empty<XElement>() : XDocument.Parse(text).Root.Elements(row);
        }
    }
}
