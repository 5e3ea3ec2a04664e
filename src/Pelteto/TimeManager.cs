using System;
using Pelteto.Protocol;
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// The server's clock, kept as a gap to the device clock from the last sync, and the game's
    /// own clock, which stops while paused (cut scenes) and advances once a frame by tick.
    /// </summary>
    public class TimeManager : Singleton<TimeManager>
    {
        static TimeSpan _clockGap = TimeSpan.Zero;
        static TimeSpan _serverZoneOffset = TimeZoneInfo.Local.GetUtcOffset(DateTime.UtcNow);
        static bool _isPaused;
        static float _gameDeltaTime;

        static public DateTime serverTimeUTC
        {
            get { return DateTime.UtcNow + _clockGap; }
        }

        static public DateTime serverTime
        {
            get { return serverTimeUTC.ToLocalTime(); }
        }

        /// <summary>
        /// A time as the wall clock reads in the server's time zone.
        /// </summary>
        static public DateTime toServerLocalTime(DateTime time)
        {
            return DateTime.SpecifyKind(time.ToUniversalTime() + _serverZoneOffset, DateTimeKind.Unspecified);
        }

        /// <summary>
        /// Days from the date of time to today's server date; 0 on the same day.
        /// </summary>
        static public int dateDiffWithServerTime(DateTime time)
        {
            return dateDiffWithServerTime(time, serverTime);
        }

        static public int dateDiffWithServerTime(DateTime from, DateTime to)
        {
            return (to.Date - from.Date).Days;
        }

        /// <summary>
        /// PvP is closed during the weekly settlement, the first hour of Monday, server time.
        /// </summary>
        static public bool isValidPvPTime
        {
            get
            {
                DateTime now = toServerLocalTime(serverTimeUTC);
                return !(now.DayOfWeek == DayOfWeek.Monday && now.Hour < 1);
            }
        }

        static public bool isPaused
        {
            get { return _isPaused; }
        }

        static public float gameDeltaTime
        {
            get { return _gameDeltaTime; }
        }

        static public void pause()
        {
            _isPaused = true;
        }

        static public void resume()
        {
            _isPaused = false;
        }

        static public void tick()
        {
            _gameDeltaTime = _isPaused ? 0f : Time.deltaTime;
        }

        /// <summary>
        /// Called at login: takes the server's clock.
        /// </summary>
        public void initialize()
        {
            MonoSingleton<SessionManager>.instance.getServerTime((RequestResultCode requestResultCode, ServerTime value, Action retryCallback) =>
            {
                // A failed sync keeps the last gap.
                if (SessionManager.isOK(requestResultCode))
                {
                    apply(value);
                }
            });
        }

        /// <summary>
        /// Syncs again (e.g. back from the background) once a login has initialized the clock.
        /// </summary>
        static public void syncServerTimeAndInitialize()
        {
            if (hasInstance())
            {
                instance.initialize();
            }
        }

        /// <summary>
        /// offset is the server's time zone in minutes east of UTC.
        /// </summary>
        static void apply(ServerTime value)
        {
            DateTime utc = value.timeUTC.Kind == DateTimeKind.Local ? value.timeUTC.ToUniversalTime() : DateTime.SpecifyKind(value.timeUTC, DateTimeKind.Utc);
            _clockGap = utc - DateTime.UtcNow;
            _serverZoneOffset = TimeSpan.FromMinutes(value.offset);
        }
    }
}
