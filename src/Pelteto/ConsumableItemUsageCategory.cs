namespace Pelteto
{
    /// <summary>
    /// Indexes within the raid-ticket consumable type; index 1 is the raid ticket itself.
    /// </summary>
    static public class ConsumableItemUsageCategory
    {
        public const int Tower = 2;
    }
}
