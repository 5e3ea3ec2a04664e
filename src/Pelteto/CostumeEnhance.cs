namespace Pelteto
{
    using UnityEngine;

    /// <summary>
    /// The upgrade popup of a costume opened from its tooltip: the costume and its two upgrade
    /// costs from the costume template.
    /// </summary>
    public class CostumeEnhance : MonoBehaviour
    {
        [SerializeField] private UILabel costumeName;
        [SerializeField] private UISprite[] costIcons;
        [SerializeField] private UILabel[] costLabels;

        public void open(CostumeItem costume)
        {
            CostumeTemplate template = costume.costumeTemplate;
            costumeName.text = L10n.getDataCodeName(costume.itemCode);
            setCost(0, template.upgradePaymentType1, template.upgradeCost1);
            setCost(1, template.upgradePaymentType2, template.upgradeCost2);
        }

        public void gevClose()
        {
            gameObject.SetActive(false);
        }

        private void setCost(int index, DataCode.Value payment, uint cost)
        {
            bool used = DataCode.isValid(payment) && cost > 0;
            costIcons[index].gameObject.SetActive(used);
            costLabels[index].text = used ? L10n.toIntString(cost) : string.Empty;
            if (used)
            {
                costIcons[index].atlas = ContentHelper.Item.getAtlas(payment);
                costIcons[index].spriteName = ContentHelper.Item.getIconName(payment);
            }
        }
    }
}
