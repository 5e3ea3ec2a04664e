namespace Pelteto.Protocol
{
    /// <summary>
    /// Sprinkler field bought in the carrot farm, sent as its number.
    /// </summary>
    public enum SprinklerBuyType
    {
    }
}
