/*
 * An enchant popup for one equipment item: open stores the item and a completion callback, then
 * shows the current and next enchant labels. gevEnhance checks for a next table entry and for both
 * costs locally, then asks SessionManager to enchant. On success it charges the amounts the server
 * reports, raises the item's enchant by one, shows the result and calls back with true. The
 * tutorial path skips the server and calls back with false.
 */
namespace Pelteto
{
    using System;
    using UnityEngine;

    /// <summary>
    /// The enchant popup of an equipment opened from its tooltip: enchant level now and next, and
    /// the result once the enchant is done.
    /// </summary>
    public class ItemEnhance : MonoBehaviour
    {
        [SerializeField] private UILabel itemName;
        [SerializeField] private UILabel enchantBefore;
        [SerializeField] private UILabel enchantAfter;
        [SerializeField] private GameObject resultRoot;

        private EquipmentItem _item;
        /// <summary>
        /// Receives true when the enchant went through the server and false for the tutorial's
        /// local step; it may be null.
        /// </summary>
        private Action<bool> _onEnhanced;

        public void open(EquipmentItem item, Action<bool> onEnhanced)
        {
            _item = item;
            _onEnhanced = onEnhanced;
            // The result block stays hidden until an enchant completes, including when the popup
            // is reopened for another item.
            resultRoot.SetActive(false);
            showLevels();
        }

        /// <summary>
        /// In the enchant tutorial the server does the enchant; this shows it and refreshes the
        /// owner's view.
        /// </summary>
        public void tutorial_showEnhanceResult()
        {
            _item.enchant += 1;
            showLevels();
            resultRoot.SetActive(true);
            if (_onEnhanced != null)
            {
                _onEnhanced(false);
            }
        }

        /// <summary>
        /// One enchant step, paid in gold and the shards of the item's part (equip_enhance_table of its enchant); the
        /// server takes both and the item's enchant grows by one.
        /// </summary>
        public void gevEnhance()
        {
            Account account = Singleton<Account>.instance;
            // When the table has no entry for the level one above the current enchant, the item is
            // at its cap and no request is sent.
            if (EquipEnhanceTable.instance.getTemplate((DataCode.Value)(_item.enchant + 1)) == null)
            {
                MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_msg_max_enchant"));
                return;
            }

            uint gold = (uint)ItemEnhanceCostRate.getGoldCost(_item.enchant, _item.level, _item.grade);
            uint shards = (uint)ItemEnhanceCostRate.getShardCost(_item.enchant, _item.level);
            PaymentMethod shardPayment = shardPaymentOf(EquipCode.getEquipPart(_item.itemCode));
            // Gold is checked before shards, so when both are short only the gold message appears.
            if (!account.hasEnoughPayment(PaymentMethod.Gold, gold))
            {
                account.notEnoughPaymentMessage(PaymentMethod.Gold);
                return;
            }
            if (!account.hasEnoughPayment(shardPayment, shards))
            {
                account.notEnoughPaymentMessage(shardPayment);
                return;
            }

            MonoSingleton<SessionManager>.instance.enchantEquipment(account.id, _item.itemId, (resultCode, value, retry) =>
            {
                if (!SessionManager.isOK(resultCode))
                {
                    MonoSingleton<SessionManager>.instance.requestErrorAction(resultCode, retry);
                    return;
                }

                // After an OK answer, the spent amounts come from the server's reply, not from the
                // costs computed above; a shard missing from the local inventory is simply not
                // decreased.
                MonoSingleton<ContentManager>.instance.pushGameConfigToUse(ConsumableItemType.Value.Gold, value.gold_cost);
                InventoryItem shard = account.inventory.getItemByItemId(value.shardId);
                if (shard != null)
                {
                    account.inventory.decreaseAmount(shard.itemCode, (int)value.shard_cost);
                }
                // For example, enchant 3 becomes 4, and the labels change from +3 → +4 to +4 → +5.
                _item.enchant += 1;
                showLevels();
                resultRoot.SetActive(true);
                if (_onEnhanced != null)
                {
                    _onEnhanced(true);
                }
            });
        }

        public void gevClose()
        {
            gameObject.SetActive(false);
        }

        private static PaymentMethod shardPaymentOf(EquipPart.Value part)
        {
            if (EquipPart.isWeapon(part))
            {
                return PaymentMethod.WeaponShard;
            }
            return EquipPart.isGear(part) ? PaymentMethod.ArmorShard : PaymentMethod.AccessoryShard;
        }

        private void showLevels()
        {
            itemName.text = L10n.getDataCodeName(_item.itemCode);
            enchantBefore.text = "+" + L10n.toIntString(_item.enchant);
            enchantAfter.text = "+" + L10n.toIntString(_item.enchant + 1);
        }
    }
}
