namespace Pelteto
{
    /// <summary>
    /// The prefix slots of an equipment or costume item; an empty slot is null or has code 0.
    /// </summary>
    public class ItemPrefixSlot
    {
        public const int MaxPrefixCount = 2;

        public Prefix[] prefix = new Prefix[MaxPrefixCount];

        public void attachPrefix(int index, Prefix attached)
        {
            prefix[index] = attached;
        }

        public bool isPrefixSlotIsFilled(int index)
        {
            return prefix[index] != null && prefix[index].prefixCode != 0;
        }
    }
}
