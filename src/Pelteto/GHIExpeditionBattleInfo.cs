using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// The widgets of the expedition battle info dialog.
    /// </summary>
    [System.Serializable]
    public class GHIExpeditionBattleInfo
    {
        public UILabel title;
        public UILabel monsterName;
        public UITexture monsterImage;
        public UISprite enterFatigueIcon;
        public UILabel enterFatigueCostLabel;
        public UILabel autoSkillCost;
        public UIToggle autoSkillToggle;
    }
}
