using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// A currency the event shop accepts, with the amount the account holds.
    /// </summary>
    public class EventPaymentItem : MonoBehaviour
    {
        [SerializeField] private UISprite paymentIcon;
        [SerializeField] private UILabel amountLabel;

        public void setItem(DataCode.Value paymentCode)
        {
            paymentIcon.atlas = ContentHelper.Item.getAtlas(paymentCode);
            paymentIcon.spriteName = ContentHelper.Item.getIconName(paymentCode);
            amountLabel.text = L10n.toIntString(Singleton<Account>.instance.inventory.getItemAmount(paymentCode));
        }
    }
}
