/*
 * Shows a popup listing one nation's world-clear rewards for the selected reward tab. setNation
 * stores the nation, syncs the toggles to the current tab and rebuilds the list. The tab handlers
 * rebuild only when the tab actually changes. Each rebuild clears the grid, adds one item per
 * reward template for the current tab and nation, then resets scrolling and layout. Closing only
 * deactivates the object, so the chosen tab persists into the next setNation call.
 */
using UnityEngine;

namespace Pelteto
{
    public class WorldClearRewardsPopup : MonoBehaviour
    {
        [System.Serializable]
        private struct GUIWorldClearRewards
        {
            public UILabel              title;
            public UIToggle[]           toggles;
            public UIScrollView         scrollView;
            public GridController       gridCtrler;
            public UISprite             tab2Icon;
            public string               clearStarIconName;
            public UILabel[]            clearStarTabButtonLabels;
        }
        
        [SerializeField]            private GUIWorldClearRewards    guiLinker;

        StageNation                 _nation;
        /// <summary>
        /// Starts on the tripleSGrade tab and keeps whatever tab was last chosen across later
        /// setNation calls.
        /// </summary>
        WorldRewardTable.RewardType currTabType = WorldRewardTable.RewardType.tripleSGrade;

		// =========================================================================
		private void Start()
		{
            string str = L10n.getText("txt_clear_reward_reward_by_star_grade");

            guiLinker.tab2Icon.spriteName = "3Stars";

            // Every label in the array gets the same localized star-grade text.
            for(int i = 0, count = guiLinker.clearStarTabButtonLabels.Length; i < count; ++i)
            {
                guiLinker.clearStarTabButtonLabels[i].text = str;
            }
		}
        
		// =========================================================================
        public void setNation(StageNation nation)
        {
            _nation = nation;

            UIToggle[] toggles = guiLinker.toggles;
            for (int i = 0; i < toggles.Length; ++i)
            {
                // Only the toggle at index (int)currTabType - 1 is switched on; for example, an
                // enum value of 2 turns on toggle 1 and turns off the rest.
                toggles[i].Set(i == (int)currTabType - 1, true);
            }

            updateContents();
        }

		// =========================================================================
        void updateContents()
        {
            // Clearing first keeps items from a previous nation or tab from piling up in the grid.
            guiLinker.gridCtrler.removeAllItem();

            guiLinker.title.text = ContentHelper.WorldMap.getNationName(_nation);
            var list = BaseDataTable<WorldRewardTable, WorldRewardTemplate, DataCode.Value>.instance.getTemplates(currTabType, _nation);

            for (int i = 0; i < list.Count; ++i)
            {
                AddItem(list[i]);
            }

            // The scroll position is reset and the grid laid out only after all items are added,
            // so the new list is shown from its start.
            guiLinker.scrollView.ResetPosition();
            guiLinker.gridCtrler.reposition();
        }

        GameObject AddItem(WorldRewardTemplate template)
        {
            var obj = guiLinker.gridCtrler.addItem();

            var item = obj.GetComponent<WorldClearRewardsItem>();
            item.setItem(template);

            return obj;
        }

        void setRewardTabType(WorldRewardTable.RewardType newTabType)
        {
            // Reselecting the current tab returns early and skips a needless rebuild.
            if (currTabType == newTabType)
            {
                return;
            }

            currTabType = newTabType;
            updateContents();
        }


        // =========================================================================
        //  Global Event
        // =========================================================================
        public void gevClose()
        {
            gameObject.SetActive(false);
        }

        public void gevTripleSGrade()
        {
            setRewardTabType(WorldRewardTable.RewardType.tripleSGrade);
        }

        public void gevTripleStar()
        {
            setRewardTabType(WorldRewardTable.RewardType.tripleStar);
        }
    }
}
