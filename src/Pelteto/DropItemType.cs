/*
 * Names the drop item kinds and classifies them. Boundary takes the next number, 3, and marks the
 * end of the valid range.
 */
namespace Pelteto
{
    static public class DropItemType
    {
        public enum Value : byte
        {
            Invalid = 0x0,
            Coin = 0x1,
            InstantItem = 0x2,

            Boundary,
        }

        static public bool isValid(DropItemType.Value value)
        {
            // Only 1 and 2 pass; Invalid and Boundary fail.
            return (0 < (byte)value && (byte)value < (byte)Value.Boundary);
        }

        static public bool isCoin(DropItemType.Value value)
        {
            return (value == DropItemType.Value.Coin);
        }

        static public bool isInstantItem(DropItemType.Value value)
        {
            return value == Value.InstantItem;
        }
    }
}
