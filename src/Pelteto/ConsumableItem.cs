namespace Pelteto
{
    /// <summary>
    /// A consumable inventory entry: its template from the consumable item table and an amount.
    /// </summary>
    public class ConsumableItem : InventoryItem
    {
        public ConsumableItemTemplate itemTemplate;

        public ConsumableItem(ItemId itemId, ConsumableItemTemplate template, int amount)
        {
            this.itemId = itemId;
            this.itemTemplate = template;
            increaseAmount(amount);
        }

        /// <summary>
        /// An item known only by its code, as shown in a tooltip; it has no id and one unit.
        /// </summary>
        public ConsumableItem(DataCode.Value code)
            : this(default(ItemId), BaseDataTable<ConsumableItemTable, ConsumableItemTemplate, DataCode.Value>.instance.getTemplate(code), 1)
        {
        }

        public override DataCode.Value itemCode
        {
            get
            {
                return itemTemplate.consumableItemCode;
            }
        }
    }
}
