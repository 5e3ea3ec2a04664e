using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// The widgets of a guild's row in the guild total war competition ranking.
    /// </summary>
    [System.Serializable]
    public class GuildTotalWarCompeteRankInfo
    {
        public GameObject baseObject;
        public UISprite rankSprite;
        public UILabel rankLabel;
        public UISprite emblemSprite;
        public UILabel guildLevelName;
        public UILabel damageLabel;
    }
}
