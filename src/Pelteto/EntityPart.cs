namespace Pelteto
{
    /// <summary>
    /// Part of an entity a summonee is placed at, sent as 0 or 1.
    /// </summary>
    static public class EntityPart
    {
        public enum Value
        {
        }
    }
}
