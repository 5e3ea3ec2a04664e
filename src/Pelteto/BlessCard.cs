namespace Pelteto
{
    /// <summary>
    /// A blessing card; its blessed types are the byte values a prefix carries (0 = not blessed).
    /// </summary>
    public class BlessCard
    {
        static public class BlessedType
        {
            public const byte none = 0;
        }
    }
}
