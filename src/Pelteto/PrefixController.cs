namespace Pelteto
{
    using UnityEngine;

    /// <summary>
    /// The prefix popup of an item's prefix slot opened from its tooltip: the slot's prefix, or
    /// the prefix picked for attaching when the tooltip was opened from the prefix screen.
    /// </summary>
    public class PrefixController : MonoBehaviour
    {
        [SerializeField] private UILabel itemName;
        [SerializeField] private UILabel prefixName;
        [SerializeField] private UILabel prefixDesc;

        private InventoryItem _item;
        private ItemPrefixSlot _prefixSlot;
        private int _slotIndex;
        private PrefixData _selected;

        public void open(InventoryItem item, ItemPrefixSlot prefixSlot, int slotIndex, PrefixData selected)
        {
            _item = item;
            _prefixSlot = prefixSlot;
            _slotIndex = slotIndex;
            _selected = selected;
            itemName.text = L10n.getDataCodeName(item.itemCode);

            DataCode.Value code = DataCode.Value.Invalid;
            if (selected != null)
            {
                code = selected.prefixCode;
            }
            else if (prefixSlot.isPrefixSlotIsFilled(slotIndex))
            {
                code = prefixSlot.prefix[slotIndex].asDataCode;
            }
            prefixName.text = DataCode.isValid(code) ? L10n.getDataCodeName(code) : string.Empty;
            prefixDesc.text = DataCode.isValid(code) ? L10n.getDataCodeDesc(code) : string.Empty;
        }

        /// <summary>
        /// Attaches the picked scroll to the empty slot; the server's item gives the slot's prefix,
        /// and the prefix list is asked again since the scroll is used up.
        /// </summary>
        public void gevAttach()
        {
            if (_selected == null || _prefixSlot.isPrefixSlotIsFilled(_slotIndex))
                return;

            MonoSingleton<SessionManager>.instance.attachPrefix(Singleton<Account>.instance.id, _item.itemId, _selected.itemId, _slotIndex, (requestResultCode, value, retryCallback) =>
            {
                if (SessionManager.isOK(requestResultCode))
                {
                    _prefixSlot.attachPrefix(_slotIndex, _slotIndex == 0 ? new Prefix(value.prefixCode1, value.blessed1) : new Prefix(value.prefixCode2, value.blessed2));
                    Singleton<Account>.instance.prefixInventory.dirty();
                    open(_item, _prefixSlot, _slotIndex, null);

                    DialogEquipment dialogEquipment = GetComponentInParent<DialogEquipment>();
                    dialogEquipment.enableCharacterSlotAttachEffect(false);
                    dialogEquipment.selectInfoTab(InfoTabType.PrefixTab);
                }
                else
                {
                    MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback);
                }
            });
        }

        public void gevClose()
        {
            gameObject.SetActive(false);
        }
    }
}
