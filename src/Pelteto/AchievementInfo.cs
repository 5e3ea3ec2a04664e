namespace Pelteto
{
    /// <summary>
    /// An achievement's target as read from its template, and whether it is completed and
    /// rewarded.
    /// </summary>
    public class AchievementInfo
    {
        public byte targetType;
        public uint target_value;
        public uint target_count;
        public bool isCompleted;
        public bool isRewarded;
    }
}
