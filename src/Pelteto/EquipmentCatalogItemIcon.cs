using System;
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// One equipment of the catalog: dimmed until owned, with a reward button while its reward is
    /// unclaimed. Events carry the icon's grid index.
    /// </summary>
    public class EquipmentCatalogItemIcon : MonoBehaviour
    {
        [SerializeField] private UISprite itemIcon;
        [SerializeField] private UISprite itemGrade;
        [SerializeField] private GameObject notOwnedCover;
        [SerializeField] private GameObject rewardButton;
        [SerializeField] private GameObject selected;

        public event Action<int> selectItem;
        public event Action<int> receiveReward;

        private int _index;

        /// <summary>
        /// isRewarded is true when the owned item has no reward left to claim.
        /// </summary>
        public void updateContent(int index, DataCode.Value itemCode, bool have, bool isRewarded)
        {
            _index = index;
            itemIcon.atlas = ContentHelper.Item.getAtlas(itemCode);
            itemIcon.spriteName = ContentHelper.Item.getIconName(itemCode);
            itemGrade.spriteName = ContentHelper.Item.getGradeSpriteName(itemCode);
            notOwnedCover.SetActive(!have);
            rewardButton.SetActive(have && !isRewarded);
        }

        public void select(bool isSelected)
        {
            selected.SetActive(isSelected);
        }

        public void gevClicked()
        {
            if (selectItem != null)
            {
                selectItem(_index);
            }
        }

        public void gevReceiveReward()
        {
            if (receiveReward != null)
            {
                receiveReward(_index);
            }
        }
    }
}
