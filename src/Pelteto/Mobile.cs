using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// The device's screen: dimming can be stopped while the game runs unattended (asset updates,
    /// continuous battles) and handed back to the device's own setting afterwards.
    /// </summary>
    public static class Mobile
    {
        static public void setScreenDimming(bool enabled)
        {
            Screen.sleepTimeout = enabled ? SleepTimeout.SystemSetting : SleepTimeout.NeverSleep;
        }

        static public void setScreenDimmingBySettings()
        {
            setScreenDimming(true);
        }
    }
}
