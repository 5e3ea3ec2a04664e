namespace Pelteto
{
    /// <summary>
    /// The blessing of a prefix, as the byte the server sends; None is an unblessed prefix.
    /// </summary>
    static public class BlessedType
    {
        public const byte None = BlessCard.BlessedType.none;
    }
}
