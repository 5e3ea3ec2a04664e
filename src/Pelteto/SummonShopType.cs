/*
 * Kinds of summon shop, pet or supporter; no member has the value 0.
 */
namespace Pelteto
{
    public enum SummonShopType
    {
        Pet = 1,
        Supporter = 2,
    }
}
