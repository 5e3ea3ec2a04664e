using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// One reward icon of the guild total war clear result.
    /// </summary>
    [System.Serializable]
    public class GuildTotalWarClearRewardInfo
    {
        public GameObject baseObject;
        public UISprite rewardSprite;
        public UILabel rewardAmount;
    }
}
