/*
 * open fills the name and both cost slots, and it keeps the costume and the callback for
 * gevEnhance. A successful upgrade charges both costs to the account and builds the server's new
 * item in the costume inventory, where it replaces its group. The popup then reopens on the new
 * costume before the callback runs. A failed request leaves everything as it was and goes to the
 * shared error handling.
 */
namespace Pelteto
{
    using System;
    using UnityEngine;

    /// <summary>
    /// The upgrade popup of a costume opened from its tooltip: the costume and its two upgrade
    /// costs from the costume template. The upgrade pays them and gives the costume of the next
    /// grade of its group (CostumeCode), which replaces it in the costume inventory.
    /// </summary>
    public class CostumeEnhance : MonoBehaviour
    {
        [SerializeField] private UILabel costumeName;
        /// <summary>
        /// Index 0 of the icons and labels pairs with the template's first cost and index 1 with
        /// its second, so both arrays need two entries.
        /// </summary>
        [SerializeField] private UISprite[] costIcons;
        [SerializeField] private UILabel[] costLabels;

        private CostumeItem _costume;
        private Action<CostumeItem> _onUpgraded;

        public void open(CostumeItem costume, Action<CostumeItem> onUpgraded)
        {
            _costume = costume;
            _onUpgraded = onUpgraded;
            CostumeTemplate template = costume.costumeTemplate;
            costumeName.text = L10n.getDataCodeName(costume.itemCode);
            setCost(0, template.upgradePaymentType1, template.upgradeCost1);
            setCost(1, template.upgradePaymentType2, template.upgradeCost2);
        }

        public void gevEnhance()
        {
            Account account = Singleton<Account>.instance;
            // The template is read before the request, so the costs charged are those of the
            // costume the popup showed.
            CostumeTemplate template = _costume.costumeTemplate;
            MonoSingleton<SessionManager>.instance.upgradeCostume(account.id, _costume.itemId, (resultCode, value, retry) =>
            {
                if (!SessionManager.isOK(resultCode))
                {
                    MonoSingleton<SessionManager>.instance.requestErrorAction(resultCode, retry);
                    return;
                }

                // The costs are spent locally only after the server succeeds, through account.use,
                // with no header effect.
                account.use(ConsumableItemCode.getType(template.upgradePaymentType1), template.upgradeCost1);
                account.use(ConsumableItemCode.getType(template.upgradePaymentType2), template.upgradeCost2);
                CostumeItem upgraded = account.costumeInventory.createCostume(value, false);
                if (account.activeAvatar.isCostumeWorn(upgraded.itemCode))
                {
                    account.activeAvatar.wearCostume(upgraded.itemCode);
                }
                // Reopening shows the new costume's name and its own upgrade costs, and keeps the
                // same callback.
                open(upgraded, _onUpgraded);
                if (_onUpgraded != null)
                {
                    _onUpgraded(upgraded);
                }
            });
        }

        public void gevClose()
        {
            gameObject.SetActive(false);
        }

        private void setCost(int index, DataCode.Value payment, uint cost)
        {
            // A cost slot shows only for a valid payment code with a cost above 0; otherwise its
            // icon is hidden and its label cleared.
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
