namespace Pelteto
{
    /// <summary>
    /// Prefix blessing as stored on an equipped prefix; Default applies the prefix's normal buffs,
    /// any other value its extended buffs.
    /// </summary>
    static public class PrefixBlessedType
    {
        public const byte Default = BlessedType.None;
    }
}
