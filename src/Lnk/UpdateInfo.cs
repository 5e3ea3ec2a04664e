namespace Lnk
{
    /// <summary>
    /// Progress of one update run: the bundles to download and the bytes done so far, the bundle
    /// being downloaded counted in part.
    /// </summary>
    public class UpdateInfo
    {
        public int numBundle;
        public long totalSize;
        public long totalSizeUpdated;
    }
}
