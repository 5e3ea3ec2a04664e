namespace Pelteto
{
    /// <summary>
    /// A dropped item: what, how many, and when (seconds since the level loaded).
    /// </summary>
    public class DropItemInfo
    {
        public DataCode.Value dropItemCode { get; private set; }
        public int itemCount { get; private set; }
        public int dropTime { get; private set; }

        public DropItemInfo(DataCode.Value dropItemCode, int itemCount, int dropTime)
        {
            this.dropItemCode = dropItemCode;
            this.itemCount = itemCount;
            this.dropTime = dropTime;
        }
    }
}
