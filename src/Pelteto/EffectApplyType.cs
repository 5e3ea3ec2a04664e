namespace Pelteto
{
    /// <summary>
    /// How a buff applies its effect: once, kept while it lasts, or as damage over time.
    /// </summary>
    static public class EffectApplyType
    {
        public enum Value
        {
            Once = 0,
            Keep = 1,
            Dot = 2,
        }
    }
}
