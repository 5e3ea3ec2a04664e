using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// The widgets of a total war challenger card.
    /// </summary>
    [System.Serializable]
    public class TotalWarChallengerInfo
    {
        public UILabel name;
        public UISprite difficultyIcon;
        public UILabel difficultyLabel;
        public UISprite rewardIcon;
        public UILabel rewardAmount;
    }
}
