/*
 * Fills the shop mileage tooltip for either the premium or the normal mileage track. Awake sets
 * the title once. update takes an item code and the premium flag, shows the item's name, and fills
 * the progress bar and count from the account's points and maximum for that track. It then swaps
 * the icon atlas, sprite and info text to match the track.
 */
namespace Pelteto {
	using UnityEngine;
    using Protocol;


    public class DialogShopTooltipMileage : MonoBehaviour
    {
        [SerializeField]
        GUIShopTooltipMileage guiLinker;

        void Awake()
        {
			guiLinker.mileageTitle.text = L10n.getText("txt_ui_shop_mileage");
        }

        public void update(DataCode.Value itemCode, bool isPremium)
        {
            guiLinker.itemLabel.text = L10n.getDataCodeName(itemCode);

            int basicMileagePoint = Account.instance.getMileagePoint(isPremium);
            int basicMileageMax = Account.instance.getMileageMax(isPremium);

            // For example, 30 points out of a 100 maximum give a bar value of 0.3 and the text
            // 30/100.
            float progressRaioValue = (float)basicMileagePoint / (float)basicMileageMax;
            guiLinker.progressBar.value = progressRaioValue;
            guiLinker.progressRaio.text = string.Format("{0}/{1}", basicMileagePoint, basicMileageMax);
            
            if (isPremium) {
                guiLinker.mileageIcon.atlas = ResourceManager.instance.loadAtlas("cashshopicon3");
                guiLinker.mileageIcon.spriteName = "Shop_RegendSummonCard";
                guiLinker.mileageInfo.text = L10n.getText("txt_msg_shop_mileage_info_premium");
           } else {
                guiLinker.mileageIcon.atlas = ResourceManager.instance.loadAtlas("cashshopicon2");
                guiLinker.mileageIcon.spriteName = "Shop_5StarSummonCard";
                guiLinker.mileageInfo.text = L10n.getText("txt_msg_shop_mileage_info_normal");
            }
        }
    }
}
