/*
 * Runs the card-to-essence exchange for one supporter. setDialogEquipment must be called first,
 * because a successful exchange reloads that dialog. setTargetAvatar looks up the supporter, works
 * out which essence its element gives, and shows the card and essence counts. gevExchange sends
 * every spare card to the server, applies the returned result to the account, and then refreshes
 * both this popup and the equipment dialog.
 */
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// Shows a supporter's spare cards and the essence of its element they are exchanged for.
    /// </summary>
    public class ExchangeCardsToEssencePopup : MonoBehaviour
    {
        [SerializeField] private UILabel supporterName;
        [SerializeField] private UILabel cardCount;
        [SerializeField] private UISprite essenceIcon;
        [SerializeField] private UILabel essenceName;
        [SerializeField] private UILabel essenceCount;

        private DialogEquipment _dialogEquipment;
        private Supporter _supporter;

        public void setDialogEquipment(DialogEquipment dialogEquipment)
        {
            _dialogEquipment = dialogEquipment;
        }

        public void setTargetAvatar(DataCode.Value supporterCode)
        {
            _supporter = Account.instance.getSupporter(supporterCode);
            ElementType element = _supporter.npcTemplate.elementType;
            // Built from the Essence minor code and the element value, so each element gets its
            // own essence item.
            DataCode.Value essenceCode = ConsumableItemCode.getDataCode((ushort)ConsumableItemMinorCode.Essence, (ushort)element);

            supporterName.text = _supporter.name;
            cardCount.text = L10n.toIntString(_supporter.cardCount);
            essenceIcon.spriteName = ContentHelper.Essence.getEssenceIconName(element);
            essenceName.text = L10n.getDataCodeName(essenceCode);
            essenceCount.text = L10n.toIntString(Account.instance.inventory.getConsumeItemAmount(essenceCode));
        }

        /// <summary>
        /// Every spare card of the supporter exchanged for the essence of its element.
        /// </summary>
        public void gevExchange()
        {
            // Sends the supporter's whole current card count.
            MonoSingleton<SessionManager>.instance.exchangeCardsToEssence(Account.instance.id, (uint)_supporter.dataCode, _supporter.cardCount,
                (RequestResultCode result, Protocol.SupporterEssenceResult value, System.Action retryCallback) =>
                {
                    if (SessionManager.isOK(result))
                    {
                        // Subtracts what the server reports as consumed rather than zeroing the
                        // count, and adds the returned item to the inventory.
                        _supporter.decreaseCardCount(value.consumption);
                        Account.instance.inventory.createItem(value.item, true);
                        // Re-reads the supporter and inventory, so the counts shown match the
                        // updated account.
                        setTargetAvatar(_supporter.dataCode);
                        _dialogEquipment.reloadAvatar(_supporter.dataCode);
                    }
                    else
                    {
                        // On failure nothing local changes. The error handler is given the retry
                        // callback.
                        MonoSingleton<SessionManager>.instance.requestErrorAction(result, retryCallback, null);
                    }
                });
        }

        public void gevClose()
        {
            gameObject.SetActive(false);
        }
    }
}
