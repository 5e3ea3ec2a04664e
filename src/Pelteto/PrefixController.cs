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

        public void open(InventoryItem item, ItemPrefixSlot prefixSlot, int slotIndex, PrefixData selected)
        {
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

        public void gevClose()
        {
            gameObject.SetActive(false);
        }
    }
}
