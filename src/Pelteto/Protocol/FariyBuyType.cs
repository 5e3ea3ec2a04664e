namespace Pelteto.Protocol
{
    /// <summary>
    /// Fairy bought in the carrot farm, sent as its number.
    /// </summary>
    public enum FariyBuyType
    {
    }
}
