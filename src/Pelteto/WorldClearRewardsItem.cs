using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// One world clear reward row: the reward item and the clear count that pays it.
    /// </summary>
    public class WorldClearRewardsItem : MonoBehaviour
    {
        [SerializeField] private UISprite rewardIcon;
        [SerializeField] private UILabel rewardName;
        [SerializeField] private UILabel targetCount;

        public void setItem(WorldRewardTemplate template)
        {
            rewardIcon.atlas = ContentHelper.Item.getAtlas(template.reward);
            rewardIcon.spriteName = ContentHelper.Item.getIconName(template.reward);
            rewardName.text = L10n.getDataCodeName(template.reward);
            targetCount.text = L10n.toIntString(template.targetCount);
        }
    }
}
