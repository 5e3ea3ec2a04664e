// Stand-in for Unity's engine (Application, Screen, Input, Handheld): a desktop player with no touches.
using System;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Application
    {
        static string dataPath;
        /// <summary>
        /// Fixed here; Unity reports the platform the player actually runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static bool isEditor => false;
        public static bool isPlaying => true;
        // The player's identifier is the one the game's build settings write into its CurrentBundleVersion class.
        public static string bundleIdentifier => AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType("CurrentBundleVersion")).FirstOrDefault(t => t is not null)
            ?.GetField("bundleIdentifier")?.GetValue(null) as string ?? "";
        // PELTETO_DATA if set, else ~/.pelteto.
        public static string persistentDataPath
        {
            get
            {
                if (dataPath is not null) return dataPath;
                dataPath = Environment.GetEnvironmentVariable("PELTETO_DATA");
                if (string.IsNullOrEmpty(dataPath))
                    dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".pelteto");
                Directory.CreateDirectory(dataPath);
                return dataPath;
            }
        }
        public static string streamingAssetsPath => Path.Combine(Resources.Root, "StreamingAssets");
        public static NetworkReachability internetReachability => System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable() ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
        /// <summary>
        /// Only three languages are mapped here, where Unity reports many more.
        /// </summary>
        public static SystemLanguage systemLanguage => CultureInfo.CurrentUICulture.TwoLetterISOLanguageName switch
        {
            "ko" => SystemLanguage.Korean,
            "en" => SystemLanguage.English,
            "ja" => SystemLanguage.Japanese,
            _ => SystemLanguage.Unknown,
        };
        /// <summary>
        /// Only logs the URL; Unity opens it.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
        // Tells the scripts (OnApplicationQuit) and ends the process, as a player does.
        public static void Quit()
        {
            EngineLoop.Broadcast("OnApplicationQuit");
            Environment.Exit(0);
        }
        public delegate void AdvertisingIdentifierCallback(string advertisingId, bool trackingEnabled, string errorMsg);
        // There is no advertising identifier on this platform: the request is refused, as on platforms without one.
        public static bool RequestAdvertisingIdentifierAsync(AdvertisingIdentifierCallback delegateMethod) => false;
    }

    public enum RuntimePlatform { IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum SystemLanguage { English = 10, Japanese = 22, Korean = 23, Unknown = 42 }

    public static class Screen
    {
        /// <summary>
        /// Fixed size here; Unity reports the real window size.
        /// </summary>
        public static int width => 1280;
        public static int height => 720;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Input
    {
        public static int touchCount => 0;
        /// <summary>
        /// Always false; Unity reports a key released this frame.
        /// </summary>
        public static bool GetKeyUp(KeyCode key) => false;
    }
    public enum KeyCode { Escape = 27 }

    public static class Handheld
    {
        public static void Vibrate() { }
    }
}
