/*
 * Holds the game's UI palette as public static Color fields and color markup strings, plus lookups
 * that turn an entity type or an item, prefix, option or scroll grade into one of those fields.
 * Each lookup is a switch that returns a field's value at the time of the call, so reassigning a
 * field changes every lookup that returns it. Enum values a switch does not list fall back to
 * white or normalColor. The string fields use the same "[RRGGBB]" tags that makeColorNGUIText
 * builds from any Color at run time.
 */
using UnityEngine;

namespace Pelteto {
    public static class Colors {
        /// <summary>
        /// Each channel is divided by 255.0f to reach Unity's 0 to 1 range, so 90 / 255.0f is about
        /// 0.353; integer division, 90 / 255, would give 0 and black. The three-argument
        /// constructor leaves alpha at 1.
        /// </summary>
        public static Color disabledColor = new Color(90 / 255.0f, 90 / 255.0f, 90 / 255.0f);
        public static Color friendlyNameColor = new Color(30 / 255.0f, 144 / 255.0f, 1f);
        /// <summary>
        /// Red is 1f * 0.8f, so this name color is a darker red of 0.8, 0, 0.
        /// </summary>
        public static Color hostileNameColor = new Color(1f * 0.8f, 0f, 0f);
        /// <summary>
        /// Fields set from built-in colors such as Color.yellow hold their own copy, because Color
        /// is a struct.
        /// </summary>
        public static Color neutralColor = Color.yellow;
        public static Color friendlyHpColor = new Color(154 / 255.0f, 1f, 0f);
        public static Color hostileHpColor = new Color(1f, 75 / 255.0f, 22 / 255.0f);
        public static Color healColor = Color.green;
        /// <summary>
        /// Top and Bottom fields come in pairs (damage, enemy damage, player damage, recovery,
        /// critical damage); change both halves of a pair together.
        /// </summary>
        public static Color damageColorTop = new Color(1f, 195 / 255.0f, 67 / 255.0f);
        public static Color damageColorBottom = Color.red;
        public static Color defaultGradientBottom = new Color(179 / 255.0f, 179 / 255.0f, 179 / 255.0f);
        public static Color dodgeColor = Color.white;
        public static Color counterColor = Color.white;
        public static Color freezeColor = Color.white;
        public static Color stoneColor = Color.white;
        public static Color stunColor = Color.white;
        public static Color captureColor = Color.white;
        public static Color skillDisabledColor = Color.white;
        public static Color skillSubDescUpper = new Color(85 / 255.0f, 254 / 255.0f, 85 / 255.0f);
        public static Color skillSubDescNormal = Color.white;
        public static Color enemyDamageColorTop = new Color(1f, 1f, 1f);
        public static Color enemyDamageColorBottom = new Color(165 / 255.0f, 165 / 255.0f, 165 / 255.0f);  // in rgb 165, 165, 165   
        public static Color playerDamageColorTop = new Color(1f, 101 / 255.0f, 80 / 255.0f);  // in rgb 255, 101, 80   
        public static Color playerDamageColorBottom = new Color(197 / 255.0f, 3 / 255.0f, 3 / 255.0f);  // in rgb 197, 3, 3   
        public static Color recoveryColorTop = new Color(79 / 255.0f, 240 / 255.0f, 90 / 255.0f);
        public static Color recoveryColorBottom = new Color(54 / 255.0f, 151 / 255.0f, 1 / 255.0f);
        public static Color crtDamageColorTop = new Color(1f, 216 / 255.0f, 58 / 255.0f);
        public static Color crtDamageColorBottom = new Color(253 / 255.0f, 85 / 255.0f, 11 / 255.0f);
        public static Color deathColor = new Color(112 / 255.0f, 138 / 255.0f, 144 / 255.0f);
        public static Color deathSpriteTintColor = new Color(138 / 255.0f, 138 / 255.0f, 138 / 255.0f);
        /// <summary>
        /// getEntityColor returns goldCoinColor for dropped items and playerColor for the Player
        /// entity type.
        /// </summary>
        public static Color goldCoinColor = new Color(1f, 215 / 255.0f, 0f);
        public static Color playerColor = Color.cyan;
        public static Color manaColor = new Color(0.4392157f, 0.7176471f, 0.99607843f);
        public static Color xpColor = new Color(1f, 0.49803922f, 0f);
        /// <summary>
        /// waveColor copies manaColor's value once during static initialization, which works
        /// because manaColor is declared above it; reassigning manaColor later leaves waveColor
        /// unchanged.
        /// </summary>
        public static Color waveColor = manaColor;
        /// <summary>
        /// normalColor is the fallback in the grade lookups below, so changing it also recolors any
        /// unlisted grade.
        /// </summary>
        public static Color normalColor = Color.white;
        /// <summary>
        /// The item grade colors are shared by getGradeColor, getPrefixGradeColor and
        /// getOptionGradeColor; of those three, only getGradeColor returns itemMythicColor.
        /// </summary>
        public static Color itemMasterpieceColor = new Color(29.0f / 255.0f, 136.0f / 255.0f, 219.0f / 255.0f); // RGB 29 136 219
        public static Color itemArtifactColor = new Color(177.0f / 255.0f, 64.0f / 255.0f, 236.0f / 255.0f); // RGB 177 64 236
        public static Color itemLegendColor = new Color(235.0f / 255.0f, 139.0f / 255.0f, 36.0f / 255.0f); // RGB 235 139 36
        public static Color itemMythicColor = new Color(226.0f / 255.0f, 38.0f / 255.0f, 38.0f / 255.0f); // RGB 226 38 38
        public static Color itemUpper = new Color(73.0f / 255.0f, 238.0f / 255.0f, 48.0f / 255.0f);  // RGB 73, 238, 48
        public static Color itemLower = new Color(232.0f / 255.0f, 47.0f / 255.0f, 45.0f / 255.0f);  // RGB 232, 47, 45
        public static Color itemValid = Color.red;
        /// <summary>
        /// getOptionGradeColor returns these two for the DecreaseEffect and IndigenousOption
        /// grades.
        /// </summary>
        public static Color optionDecreaseEffect = new Color(180.0f / 255.0f, 180.0f / 255.0f, 180.0f / 255.0f);  // RGB 180, 180, 180
        public static Color optionIndigenousOprion = new Color(30.0f / 255.0f, 255.0f / 255.0f, 0f);  // RGB 30, 255, 0
        public static Color dialogFxRed = new Color(1f, 137.0f / 255.0f, 137.0f / 255.0f);
        public static Color dialogFxDark = new Color(62.0f / 255.0f, 62.0f / 255.0f, 62.0f / 255.0f);
        public static Color dealerType = new Color(250.0f / 255.0f, 53.0f / 255.0f, 50.0f / 255.0f); // RGB 250, 53, 50
        public static Color tankerType = new Color(33.0f / 255.0f, 187.0f / 255.0f, 252.0f / 255.0f); // RGB 33, 187, 252
        public static Color supporterType = new Color(28.0f / 255.0f, 230.0f / 255.0f, 42.0f / 255.0f); // RGB 28, 230, 42
        public static Color ability = new Color(141.0f / 255.0f, 182.0f / 255.0f, 238.0f / 255.0f); // RGB 141, 182, 238
        public static Color level = new Color(255.0f / 255.0f, 234.0f / 255.0f, 89.0f / 255.0f); // RGB 255, 234, 89
        public static Color abilityValue = new Color(255.0f / 255.0f, 255.0f / 255.0f, 255.0f / 255.0f); // RGB 255, 255, 255
        public static Color idleCooldown = Color.green;
        public static Color superArmorOutline = Color.red;
        /// <summary>
        /// getScrollGradeColor returns this for Normal and for any grade it does not list; the
        /// fourth argument sets alpha below 1, so it draws partly see-through.
        /// </summary>
        public static Color blessedPrefixColorNormal = new Color(1f, 0.850980401f, 0.525490224f, 0.7058824f);
        public static Color blessedPrefixColorMasterpiece = new Color(29.0f / 255.0f, 142.0f / 255.0f, 236.0f / 255.0f);
        public static Color blessedPrefixColorArtifact = new Color(219.0f / 255.0f, 0f, 1f);
        public static Color blessedPrefixColorLegend = new Color(1f, 142.0f / 255.0f, 0f);
        public static Color blessedPrefixColorMyth = new Color(226.0f / 255.0f, 38.0f / 255.0f, 38.0f / 255.0f);
        /// <summary>
        /// Clear rank colors: C is red, A and B share plain white, and S is a yellow.
        /// </summary>
        public static Color clearRankC = new Color(0.9843137f, 0.20784314f, 0.20784314f);
        public static Color clearRankAB = Color.white;
        public static Color clearRankS = new Color (0.99215686f, 0.84705883f, 0.34117648f);
        /// <summary>
        /// Both marker colors pass a fourth alpha argument, about 0.26 for hostileMarker and 0.1
        /// for allyMarker, so they tint without hiding what lies under them.
        /// </summary>
        public static Color hostileMarker = new Color(1f, 0f, 0f, 0.2627451f);
        public static Color allyMarker = new Color(1f, 0.49803922f, 0f, 0.1f);
        public static Color alertSupporterDeathColor = new Color(1.000f, 58 / 255.0f, 58 / 255.0f);
        public static Color alertCampfireTitleColor = new Color(1.000f, 216 / 255.0f, 1 / 255.0f);
        public static Color alertCampfireEffectColor = new Color(108 / 255.0f, 1.000f, 0.000f);

        // chat colors
        public static string chatGM = "[ffde58]{0}[-]";  // ffde58
        /// <summary>
        /// Unlike chatGM, these five hold only an opening color tag with no {0} and no closing [-];
        /// text appended after one keeps that color until a [-] follows.
        /// </summary>
        public static string chatNotification = "[ffde58]";  // ffde58
        public static string chatAcquireNotification = "[f3e0a8]";  // f3e0a8
        public static string chatGetter = "[f3e0a8]";  // f3e0a8
        public static string chatAcquiredStage = "[8eb1ff]";  // 8eb1ff
        public static string chatAcquiredSupporter = "[ff7171]";  // ff7171

        /// <summary>
        /// Strings with {0} are string.Format patterns: formatting chatSystmeMessage with "Hi"
        /// yields "[FBE652]Hi[-]".
        /// </summary>
        public static string chatSystmeMessage = "[FBE652]{0}[-]";   // FBE652  
        /// <summary>
        /// The chat prefixes wrap the placeholder in full-width brackets, so a channel name "3"
        /// comes out as "[FFFFFF]［3］[-]".
        /// </summary>
        public static string channelChatPrefix = "[FFFFFF]［{0}］[-]"; // FFFFFF  
        public static string whisperChatPrefix = "[FC5598]［{0}］[-]"; // FC5598 
        public static string guildChatPrefix = "[F88E55]［{0}］[-]";  // F88E55 
        public static string partyChatPrefix = "[37D7EF]［{0}］[-]";   // 37D7EF  
        public static string bonfireHost = "[68FF2B]{0}[-]";   // 68FF2B  
        public static string accountNameColor = "[5CFF29]{0}[-]"; // 5CFF29 
        public static string supporterTitleNameColor = "[F7E5AB]{0}[-]"; // F7E5AB  
        public static string characterLevelColor = "[FFED00]{0}[-]";   // FFED00  
        public static string skillPointColor = "[35C0FA]{0}[-]";   // 35C0FA   
        public static string transSkillPointColor = "[C74FFF]{0}[-]";   // C74FFF  
        /// <summary>
        /// alertFeverEffectColor has the same channel values as alertCampfireEffectColor but is a
        /// separate field, so each can change on its own.
        /// </summary>
        public static Color alertFeverEffectColor = new Color(108 / 255.0f, 1f, 0f);

        /// <summary>
        /// errorCodeColor uses the same hex value as chatGM.
        /// </summary>
        public static string errorCodeColor = "[ffde58]{0}[-]";  // ffde58

        public static string guildShopLock = "[f6c917]{0}[-]";

        /// <summary>
        /// Players get playerColor, supporters the friendly name color, monsters the hostile name
        /// color, drop items the gold coin color, breakable entities Unity's built-in blue, and any
        /// other type white.
        /// </summary>
        public static Color getEntityColor(EntityType.Value entityType) {
            switch ( entityType ) {
                case EntityType.Value.Player:
                    return Colors.playerColor;
                case EntityType.Value.Supporter:
                    return Colors.friendlyNameColor;
                case EntityType.Value.Monster:
                    return Colors.hostileNameColor;
                case EntityType.Value.DropItem:
                    return Colors.goldCoinColor;
                case EntityType.Value.BreakableEntity:
                    return Color.blue;
                default:
                    return Color.white;
            }
        }

        /// <summary>
        /// Maps Normal through Mythic to their item colors; any other value, including an
        /// out-of-range cast, returns normalColor.
        /// </summary>
        public static Color getGradeColor(ItemGrade.Value grade) {
            switch ( grade ) {
            case ItemGrade.Value.Normal:
                return Colors.normalColor;
            case ItemGrade.Value.Masterpiece:
                return Colors.itemMasterpieceColor;
            case ItemGrade.Value.Artifact:
                return Colors.itemArtifactColor;
            case ItemGrade.Value.Legend:
                return Colors.itemLegendColor;
            case ItemGrade.Value.Mythic:
                return Colors.itemMythicColor;
            default:
                return Colors.normalColor;
            }
        }

        /// <summary>
        /// Prefix grades reuse the item grade colors, but only Normal through Legend are mapped;
        /// every other value returns normalColor.
        /// </summary>
        public static Color getPrefixGradeColor(PrefixData.Grade grade) {
            switch ( grade ) {
            case PrefixData.Grade.Normal:
                return Colors.normalColor;
            case PrefixData.Grade.Masterpiece:
                return Colors.itemMasterpieceColor;
            case PrefixData.Grade.Artifact:
                return Colors.itemArtifactColor;
            case PrefixData.Grade.Legend:
                return Colors.itemLegendColor;
            default:
                return Colors.normalColor;
            }
        }

        /// <summary>
        /// Option grades share the item colors for Normal through Legend and add colors for
        /// DecreaseEffect and IndigenousOption; unlisted grades get normalColor.
        /// </summary>
        public static Color getOptionGradeColor(OptionGrade grade) {
            switch ( grade ) {
            case OptionGrade.Normal:
                return Colors.normalColor;
            case OptionGrade.Masterpiece:
                return Colors.itemMasterpieceColor;
            case OptionGrade.Artifact:
                return Colors.itemArtifactColor;
            case OptionGrade.Legend:
                return Colors.itemLegendColor;
            case OptionGrade.DecreaseEffect:
                return Colors.optionDecreaseEffect;
            case OptionGrade.IndigenousOption:
                return Colors.optionIndigenousOprion;
            default:
                return Colors.normalColor;
            }
        }

        /// <summary>
        /// Scroll colors come from the blessedPrefix set rather than the item set, and Normal and
        /// unlisted grades both return blessedPrefixColorNormal.
        /// </summary>
        public static Color getScrollGradeColor(PrefixData.Grade grade) {
            switch ( grade ) {
            case PrefixData.Grade.Normal:
                return Colors.blessedPrefixColorNormal;
            case PrefixData.Grade.Masterpiece:
                return Colors.blessedPrefixColorMasterpiece;
            case PrefixData.Grade.Artifact:
                return Colors.blessedPrefixColorArtifact;
            case PrefixData.Grade.Legend:
                return Colors.blessedPrefixColorLegend;
            default:
                return Colors.blessedPrefixColorNormal;
            }
        }

        /// <summary>
        /// ColorUtility.ToHtmlStringRGB writes six hex digits with no # and drops alpha, so
        /// Color.red with "Hit" gives "[FF0000]Hit[-]"; text holding its own brackets is inserted
        /// as is.
        /// </summary>
        public static string makeColorNGUIText(string text, Color color) {
            return string.Format("[{0}]{1}[-]", ColorUtility.ToHtmlStringRGB(color), text);
        }
    }
}
