using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// The widgets of a member's row in the guild total war cooperation ranking.
    /// </summary>
    [System.Serializable]
    public class GuildTotalWarCoopRankInfo
    {
        public GameObject baseObject;
        public UISprite rankSprite;
        public UILabel rankLabel;
        public Transform avatarCardTransform;
        public UILabel accountNickLabel;
        public UILabel avatarLevelNameLabel;
        public UILabel damageLabel;
    }
}
