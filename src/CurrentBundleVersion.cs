/// <summary>
/// Current Bundle Version. it should be modified everytime updating client.
/// because it is the thing to distinguish the version of current client.
/// </summary>
public class CurrentBundleVersion
{
    /// <summary>
    /// Identifies this client build; change it with every client update.
    /// </summary>
    public static string version = "1.0.9";
    public static readonly string bundleIdentifier = "com.garvobex.redstone2";
}
