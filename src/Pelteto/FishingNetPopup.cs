/*
 * Popup listing the account's fish in a grid. Activation rebuilds the list: clear the grid, sort
 * the fish, add one FishingNetItem per fish with a positive count and a known template, then
 * reposition and reset the scroll. Deactivation turns the game info UI back on when one exists.
 */
using UnityEngine;
using System.Collections.Generic;
using Pelteto.Protocol;

namespace Pelteto
{
    public class FishingNetPopup : DialogBase
    {
        [SerializeField]
        GameObject closeButton;

        [SerializeField]
        GameObject dim;

        [SerializeField]
        GridController gridCtrlr;

        [SerializeField]
        UIScrollView scrollView;

        public override void onActivateDialogMenu()
        {
            updateContents();
        }

        public override void onDeactivateDialogMenu()
        {
            DialogGameInfoUI gameInfoUI = getDialogUI();
            if (gameInfoUI != null)
            {
                gameInfoUI.activate(true);
            }
        }

        public void addedToShop()
        {
            // When embedded in the shop, the popup's own close button and dim background are
            // hidden.
            this.closeButton.SetActive(false);
            this.dim.SetActive(false);
        }

        public void updateContents()
        {
            gridCtrlr.removeAllItem();
            List<Fish> fishList = Singleton<Account>.instance.getFishList();
			//정렬 - grade > itemCode
			fishList.Sort(sortByGrade);
            for (int i = 0; i < fishList.Count; ++i)
            {
                Fish fish = fishList[i];

                // Empty or negative stacks are skipped, as are types with no fish template.
                if (fish.value <= 0)
                    continue;

                DataCode.Value fishCode = ContentHelper.Fish.getFishCode((PaymentMethod)fish.type);
                FishTemplate fishTemp = BaseDataTable<FishTable, FishTemplate, DataCode.Value>.instance.getTemplate(fishCode);
                if (fishTemp == null)
                    continue;

                GameObject itemObj = gridCtrlr.addItem(false);
                FishingNetItem fishingNetItem = itemObj.GetComponent<FishingNetItem>();
                fishingNetItem.setItem(fishTemp, fish.value);
            }
            // Layout is done once after all rows are added, then the scroll view is reset.
            gridCtrlr.reposition();
            scrollView.ResetPosition();
        }

		private int sortByGrade(Fish lhv, Fish rhv)
		{
			ItemGrade.Value lhvGrade = ContentHelper.Fish.getGrade((PaymentMethod)lhv.type);
			ItemGrade.Value rhvGrade = ContentHelper.Fish.getGrade((PaymentMethod)rhv.type);
			// Higher grade comes first. Within a grade the lower type code comes first, so types 3
			// and 5 of equal grade sort as 3, 5.
			if (lhvGrade > rhvGrade)
				return -1;
			else if(lhvGrade < rhvGrade)
				return 1;

			int lhvCode = lhv.type;
			int rhvCode = rhv.type;
			if (lhvCode < rhvCode)
				return -1;
			else if (lhvCode > rhvCode)
				return 1;
			return 0;
		}

        public void gevClose()
        {
            closeDialogMenu();
        }
    }
}
