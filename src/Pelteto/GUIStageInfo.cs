/*
 * Holds the stage info screen's widgets and a few settings, all linked in the prefab and read by
 * the code that fills the screen; it has no behaviour of its own.
 */
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// Widgets of the screen, linked in the prefab, that its script fills.
    /// </summary>
    public class GUIStageInfo : MonoBehaviour
    {
        /// <summary>The stage name label; it hides Object.name.</summary>
        public new UILabel name;
        /// <summary>
        /// Set in the inspector per prefab; nothing here reads or changes it.
        /// </summary>
        public bool                    isDailyDungeon;
        /// <summary>
        /// Buttons for the stage's difficulties, in the order set in the prefab.
        /// </summary>
        public StageDifficultyButton[] difficulties;
        public GameObject[]            enablePetContent;
        public GameObject              petCautionAP;
        public GameObject              bossSprite;
        public UIToggle                autoSkillToggle;
        /// <summary>
        /// The array's length, set in the prefab, is how many monster slots exist.
        /// </summary>
        public GUIMonsterInfo[]        spawnMonsters;
        public GameObject              infoTooltipPrefab;
        public Vector3                 tooltipOffset;
        public UILabel                 caution;
        public StagePartyInfo          partyInfo;
        public UIToggle                dialogEventToggle;
        /// <summary>
        /// Most values come as a title label and a value label, linked separately so each can be
        /// set on its own.
        /// </summary>
        public UILabel                 recommendLevelTitle;
        public UILabel                 recommendLevel;
        public UILabel                 difficultyTitle;
        public UILabel                 difficulty;
        public UILabel                 recommendAttributionTitle;
        public UISprite                recommendAttributionIcon;
        public UILabel                 recommendAttribution;
        public UILabel                 gainableGradeTitle;
        public UILabel                 gainableGrade;
        public UILabel                 dailyGainablePrefix;
        public UILabel                 dailyGainableManaShard;
        public UILabel                 dailyGainableGold;
        public UILabel                 gainableLevelTitle;
        public UILabel                 gainableLevel;
        public UILabel                 gainableGoldTitle;
        public UILabel                 gainableGold;
        public UILabel                 autoSkillCost;
        public UILabel                 entranceCount;
        public UICamera                stageInfoUICamera;
        public GameObject              helpPageRoot;
        public string                  elementalHelpName;
    }
}
