namespace Pelteto
{
    /// <summary>
    /// Slot of a total war party member.
    /// </summary>
    static public class TotalwarGroupIndex
    {
        public const int TANKER1 = 0;
        public const int TANKER2 = 1;
        public const int DEALER1 = 2;
        public const int DEALER2 = 3;
        public const int HEALER = 4;
    }
}
