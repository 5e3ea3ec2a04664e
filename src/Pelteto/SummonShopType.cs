namespace Pelteto
{
    public enum SummonShopType
    {
        Pet = 1,
    }
}
