/*
 * Code, group and grade all derive from the template's costume code, so replacing costumeTemplate
 * changes all three together.
 */
namespace Pelteto
{
    /// <summary>
    /// An owned or previewed costume: its template, grade from its code, and two prefix slots.
    /// </summary>
    public class CostumeItem : InventoryItem
    {
        public CostumeTemplate costumeTemplate;
        public ItemPrefixSlot prefixSlot = new ItemPrefixSlot();

        public CostumeItem(CostumeTemplate template)
        {
            this.costumeTemplate = template;
            // Each costume starts with an amount of 1.
            increaseAmount(1);
        }

        public override DataCode.Value itemCode
        {
            get
            {
                return costumeTemplate.costumeCode;
            }
        }

        public int costumeGroupCode
        {
            get
            {
                return CostumeCode.getCostumeGroupCode(costumeTemplate.costumeCode);
            }
        }

        public bool isUpgraded
        {
            get
            {
                // Any grade above Normal counts as upgraded.
                return CostumeCode.getCostumeGrade(costumeTemplate.costumeCode) > CostumeGrade.Normal;
            }
        }
    }
}
