/*
 * Identifies type-10 prefix codes, packs an effect type and an index into them, and derives
 * display data for a prefix. getIndex reads the grade from the prefix table's template, and the
 * colour and bead icon helpers all build on that grade.
 */
using UnityEngine;

namespace Pelteto
{
    public static class PrefixCode
    {
        public static bool isValid(Pelteto.DataCode.Value value)
        {
            if ((sbyte)DataCode.getCodeType(value) != 10)
                return false;
            return true;
        }

        public static int getEffectType(Pelteto.DataCode.Value value)
        {
            if (!PrefixCode.isValid(value))
                return 0;
            return ((int)value & 16776960) >> 8;
        }

        /// <summary>
        /// The effect type goes from bit 8 upward and the index into the low 8 bits, which
        /// getEffectType reads back as bits 8–23.
        /// </summary>
        public static DataCode.Value getPrefixCode(int prefixEffectType, int index)
        {
            return (DataCode.Value)(167772160 + ((prefixEffectType << 8) + index));
        }

        public static int getIndex(DataCode.Value value)
        {
            if (!BaseDataTable<PrefixTable, PrefixTemplate, DataCode.Value>.instance.hasTemplate(value))
            {
            }
            return BaseDataTable<PrefixTable, PrefixTemplate, DataCode.Value>.instance.getTemplate(value).grade;
        }

        public static string getPrefix(DataCode.Value value, bool hasNextSlot)
        {
            string prefixDescString = null;
            // A description with exactly two '/'-separated parts picks one by hasNextSlot: 'A/B'
            // gives 'B ' when true and 'A ' when false. A description of any other shape is used
            // whole.
            string[] prefixDescStrings = L10n.getDataCodeDesc(value).Split('/');
            if (prefixDescStrings.Length == 2)
            {
                if (hasNextSlot)
                    prefixDescString = prefixDescStrings[1];
                else
                    prefixDescString = prefixDescStrings[0];
            }
            else
            {
                prefixDescString = L10n.getDataCodeDesc(value);
            }
            return prefixDescString + " ";
        }

        public static UnityEngine.Color getGradeColor(DataCode.Value value)
        {
            // The template grade is reused as an ItemGrade here and as a PrefixData.Grade for the
            // scroll colour.
            return Colors.getGradeColor((ItemGrade.Value)PrefixCode.getIndex(value));
        }

        public static UnityEngine.Color getBlessedScrollColor(DataCode.Value value)
        {
            return Colors.getScrollGradeColor((PrefixData.Grade)PrefixCode.getIndex(value));
        }

        public static string getGradeBeadIcon(DataCode.Value value)
        {
            // For example, grade 3 gives the icon name Icon_Prifix3.
            return string.Format("{0}{1}", "Icon_Prifix", PrefixCode.getIndex(value));
        }
    }
}
