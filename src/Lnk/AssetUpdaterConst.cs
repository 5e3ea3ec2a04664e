namespace Lnk
{
    public static class AssetUpdaterConst
    {
        // The bundle list on the update server, and its copy beside the downloaded bundles.
        public const string versionFilename = "version.json";
        public const string downloadingExtension = ".download";
    }
}
