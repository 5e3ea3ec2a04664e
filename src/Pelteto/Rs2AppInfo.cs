/*
 * Static helpers that describe the running client. The market and OS type come from
 * Application.platform, and currency numbers come from a fixed lookup of eight entries.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// What the client tells the game server about itself: login platforms, store, OS.
    /// </summary>
    public static class Rs2AppInfo
    {
        public enum PlatformCode
        {
            None = 0,
            Guest,
            Facebook,
            googlePlus,
            gameCenter,
            Lnk,
            Unknown
        }

        public enum MarketCode
        {
            None = 0,
            GooglePlay,
            AppStore
        }

        /// <summary>
        /// Only these eight codes resolve; any other code gives 0.
        /// </summary>
        static readonly Dictionary<string, int> currencyNumbers = new Dictionary<string, int>
        {
            { "KRW", 410 }, { "JPY", 392 }, { "USD", 840 }, { "EUR", 978 },
            { "GBP", 826 }, { "CNY", 156 }, { "TWD", 901 }, { "HKD", 344 }
        };

        /// <summary>
        /// Android maps to GooglePlay and iPhone to AppStore; every other platform, the editor
        /// included, reports None.
        /// </summary>
        static public MarketCode market
        {
            get
            {
                switch (Application.platform)
                {
                case RuntimePlatform.Android: return MarketCode.GooglePlay;
                case RuntimePlatform.IPhonePlayer: return MarketCode.AppStore;
                default: return MarketCode.None;
                }
            }
        }

        static public string getOSType()
        {
            switch (Application.platform)
            {
            case RuntimePlatform.Android: return "android";
            case RuntimePlatform.IPhonePlayer: return "ios";
            // Every platform other than Android and iPhone, the editor included, is reported as
            // pc.
            default: return "pc";
            }
        }

        /// <summary>
        /// ISO 4217 number of a currency code, 0 for one not known here.
        /// </summary>
        static public int getCurrencyNumber(string isoCurrencyCode)
        {
            int number;
            // The lookup ignores case: "usd" is upper-cased to USD and gives 840, while null or an
            // unlisted code such as "CHF" gives 0.
            return isoCurrencyCode != null && currencyNumbers.TryGetValue(isoCurrencyCode.ToUpperInvariant(), out number) ? number : 0;
        }
    }
}
