/*
 * Decodes and builds NPC data codes, in which bits 8–23 hold a group code and the low 8 bits hold
 * a group index. It turns the index into a grade, a star count and coloured grade or card text.
 * Every five consecutive group indices share one ItemGrade value: indices 1–5 give grade 1, 6–10
 * give grade 2, and so on, and the star count is the index's position within its block. The
 * DataCode overloads only extract the group index and forward it to the int overloads.
 */
namespace Pelteto
{
    public static class NpcCode
    {
        public static int getNpcGroupCode(DataCode.Value value)
        {
            // A code of any other type reads as group 0 here and as index 0 below, and getNpcGrade
            // maps index 0 to grade 1.
            if ((sbyte)DataCode.getCodeType(value) != 4)
                return 0;
            return (((int)value & 16776960) >> 8);
        }

        public static int getNpcGroupIndex(DataCode.Value value)
        {
            if ((sbyte)DataCode.getCodeType(value) != 4)
                return 0;
            return (int)value & 255;
        }

        public static ItemGrade.Value getNpcGrade(DataCode.Value value)
        {
            int groupIndex = getNpcGroupIndex(value);
            return getNpcGrade(groupIndex);
        }

        /// <summary>
        /// supporter_id 기반 등급 함수입니다. 
        /// </summary>
        public static ItemGrade.Value getNpcGrade(int groupIndex)
        {
            // Integer division groups indices in fives. Index 7 gives 6/5 + 1 = 2, index 5 gives
            // 1, and index 0 also gives 1 because -1/5 truncates to 0.
            int index = (groupIndex - 1) / 5 + 1;
            return (ItemGrade.Value)index;
        }

        public static DataCode.Value getDataCode(int supporterId, int grade)
        {
            // supporterId goes in from bit 8 upward and grade sits in the low 8 bits, matching
            // getNpcGroupCode and getNpcGroupIndex; a grade above 255 would carry into the id
            // bits.
            return (DataCode.Value)(67108864 + ((supporterId << 8) + grade));
        }

        public static bool isValid(DataCode.Value value)
        {
            return (sbyte)DataCode.getCodeType(value) == 4;
        }

        /// <summary>
        /// grade로 카드 이름 가져오기
        /// </summary>
        public static string getCardNameGrade(ItemGrade.Value grade)
        {
            // Any grade without a case, including values beyond Mythic, gives an empty name.
            switch (grade)
            {
                case Pelteto.ItemGrade.Value.Normal: return "SummonCard_N";
                case Pelteto.ItemGrade.Value.Masterpiece: return "SummonCard_P";
                case Pelteto.ItemGrade.Value.Artifact: return "SummonCard_6S";
                case Pelteto.ItemGrade.Value.Legend: return "SummonCard_G";
                case Pelteto.ItemGrade.Value.Mythic: return "SummonCard_M";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// role로 카드 이름 가져오기
        /// </summary>
        public static string getCardNameRole(RoleType.Value role)
        {
            // Only the three named roles map to a card name; Invalid and the other values return
            // an empty string.
            switch (role)
            {
                case Pelteto.RoleType.Value.tanker: return "SummonCard_T";
                case Pelteto.RoleType.Value.dealer: return "SummonCard_D";
                case Pelteto.RoleType.Value.supporter: return "SummonCard_S";
                default:
                    return string.Empty;
            }
        }
        
        public static string getGradeText(DataCode.Value value)
        {
            int groupIndex = getNpcGroupIndex(value);
            return getGradeText(groupIndex);
        }

        public static string getGradeText(int groupIndex)
        {
            ItemGrade.Value grad = getNpcGrade(groupIndex);
            // The colour comes from the computed grade even when the switch falls back to the
            // normal text.
            UnityEngine.Color color = Colors.getGradeColor(grad);
            
            switch(grad)
            {
                case ItemGrade.Value.Normal: return Colors.makeColorNGUIText(L10n.getText("txt_itemgrade_normal"), color);
                case ItemGrade.Value.Masterpiece: return Colors.makeColorNGUIText(L10n.getText("txt_itemgrade_masterpiece"), color);
                case ItemGrade.Value.Artifact: return Colors.makeColorNGUIText(L10n.getText("txt_itemgrade_artifact"), color);
                case ItemGrade.Value.Legend: return Colors.makeColorNGUIText(L10n.getText("txt_itemgrade_legend"), color);
                case ItemGrade.Value.Mythic: return Colors.makeColorNGUIText(L10n.getText("txt_itemgrade_mythic"), color);
                default:
                    return Colors.makeColorNGUIText(L10n.getText("txt_itemgrade_normal"), color);
            }
        }
        
        /// <summary>
        /// supporter의 등급의 별표 단계에 !까지 합산하여 출력하기
        /// </summary>
        public static string getGradeTextWithStar(int groupIndex)
        {
            ItemGrade.Value itemGrade = getNpcGrade(groupIndex);
            // 별표 갯수 구하기
            int starCount = groupIndex % 5 == 0 ? 5 : groupIndex % 5;
            UnityEngine.Color color = Colors.getGradeColor(itemGrade);
            string text = null;

            switch(itemGrade)
            {
                case ItemGrade.Value.Normal: 
                    text = "txt_itemgrade_normal"; break;
                case ItemGrade.Value.Masterpiece: 
                    text = "txt_itemgrade_masterpiece"; break;
                case ItemGrade.Value.Artifact: 
                    text = "txt_itemgrade_artifact"; break;
                case ItemGrade.Value.Legend: 
                    text = "txt_itemgrade_legend"; break;
                case ItemGrade.Value.Mythic: 
                    text = "txt_itemgrade_mythic"; break;
                default:
                    text = "txt_itemgrade_normal"; break;
            }

            // The result is the localized grade name followed by a star and the count, for example
            // ★2 for index 7, all wrapped in the grade colour.
            return Colors.makeColorNGUIText(string.Format("{0}★{1}", L10n.getText(text), starCount), color);
        }

        /// <summary>
        /// supporter 등급 의 카드 이름 
        /// </summary>
        public static string getCardGradeText(DataCode.Value value)
        {
            int groupIndex = getNpcGroupIndex(value);
            return getCardGradeText(groupIndex);
        }

        /// <summary>
        /// Uses the same grade mapping as getGradeText but with card name keys; unknown grades fall
        /// back to the normal card text.
        /// </summary>
        public static string getCardGradeText(int groupIndex)
        {
            ItemGrade.Value grad = getNpcGrade(groupIndex);
            UnityEngine.Color color = Colors.getGradeColor(grad);

            switch (grad)
            {
                case ItemGrade.Value.Normal: return Colors.makeColorNGUIText(L10n.getText("txt_ui_normal_card"), color);
                case ItemGrade.Value.Masterpiece: return Colors.makeColorNGUIText(L10n.getText("txt_ui_masterpiece_card"), color);
                case ItemGrade.Value.Artifact: return Colors.makeColorNGUIText(L10n.getText("txt_ui_artifact_card"), color);
                case ItemGrade.Value.Legend: return Colors.makeColorNGUIText(L10n.getText("txt_ui_legend_card"), color);
                case ItemGrade.Value.Mythic: return Colors.makeColorNGUIText(L10n.getText("txt_itemgrade_mythic"), color);
                default:
                    return Colors.makeColorNGUIText(L10n.getText("txt_ui_normal_card"), color);
            }
        }
    }
}
