using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// One reward box of the guild total war cooperation gauge.
    /// </summary>
    [System.Serializable]
    public class GuildTotalWarRewardBoxInfo
    {
        public GuildTotalWarRewardBoxButton button;
        public Collider buttonCollider;
        public GameObject activeRewardButton;
        public UISprite activeRewardIcon;
        public UISprite rewardIcon;
        public UILabel totalDamageLabel;
        public TweenPosition tweenPosition;
        public UISprite balloonBorder;
    }
}
