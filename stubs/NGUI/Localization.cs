// Stand-in for NGUI (Unity UI plug-in): Localization, NGUI's key-to-text table; a key that is not loaded comes back as itself.
using System.Collections.Generic;

public static class Localization
{
    public static Dictionary<string, string> dictionary = new Dictionary<string, string>();

    public static string Get(string key)
    {
        string val;
        return key != null && dictionary.TryGetValue(key, out val) ? val : key;
    }
}
