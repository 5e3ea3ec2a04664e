/*
 * Names costume wear kinds; Whole, value 0, is the only one.
 */
namespace Pelteto
{
    static public class CostumeWearType
    {
        public enum Value
        {
            Whole = 0,
        }
    }
}
