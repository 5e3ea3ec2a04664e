using System;

namespace Pelteto
{
    public static class GUITime
    {
        /// <summary>
        /// Time left, as days/hours/minutes from a day on, else hours/minutes/seconds; a time
        /// already passed shows as zero.
        /// </summary>
        static public string tickToTimeStringForShop(long ticks)
        {
            TimeSpan time = new TimeSpan(Math.Max(0L, ticks));
            if (time.TotalDays >= 1.0)
            {
                return string.Format(L10n.getText("txt_ui_time_type_02"), time.Days, time.Hours, time.Minutes);
            }
            return string.Format(L10n.getText("txt_ui_time_type_03"), time.Hours, time.Minutes, time.Seconds);
        }

        /// <summary>
        /// Seconds as "mm:ss", or "h:mm:ss" from an hour on.
        /// </summary>
        static public string elapsedTimeToString(int seconds)
        {
            TimeSpan time = TimeSpan.FromSeconds(Math.Max(0, seconds));
            if (time.TotalHours >= 1.0)
            {
                return string.Format("{0}:{1:D2}:{2:D2}", (int)time.TotalHours, time.Minutes, time.Seconds);
            }
            return string.Format("{0:D2}:{1:D2}", time.Minutes, time.Seconds);
        }
    }
}
