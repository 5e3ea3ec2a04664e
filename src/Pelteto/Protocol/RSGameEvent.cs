/*
 * Turns a serialized game event record into a GameEvent that answers whether the event is active
 * now. The constructor converts the start day, and the end day when present, to local time, and
 * parses the daily start offset and per-occurrence duration from strings. isEnabled rejects times
 * before the first occurrence, and after it for one-off events. isEnableDay then applies the cycle
 * rule: one window for Once, a window repeated each day for Daily, and weekday bits in cycleValue
 * for Week. Some checks read the device clock, while others read TimeManager.serverTime.
 */
#define SAFE_MODE
using System;
using System.Collections.Generic;

using Pelteto;

namespace Pelteto.Protocol
{
    /// <summary>
    /// 게임 이벤트 정보
    /// </summary>
    [Serializable]
    public class GameEventInfo
    {
        public int eventId; // 이벤트 아이디
        public GameEventType type;
        public GameEventCycleType cycleType;
        public short cycleValue;
        /// <summary>
        /// Day bounds in UTC. An endDayUTC of zero ticks means no end day.
        /// </summary>
        public DateTime startDayUTC;
        public DateTime endDayUTC;

        public DateTime startDayLocal { get { return this.startDayUTC.ToLocalTime(); } }

        public DateTime endDayLocal { get { return this.endDayUTC.ToLocalTime(); } }

        /// <summary>
        /// TimeSpan strings that the GameEvent constructor parses. GameEvent exposes value as
        /// buffDataCode.
        /// </summary>
        public string startTimeInDay;
        public string durationAtOnce;
        public int value;
    }
    
    [Serializable]
    public class GameEventInfoList
    {
        public List<GameEventInfo> list;
    }   

    public class GameEvent
    {
        private int eventId;

        private GameEventType type;
        private GameEventCycleType cycleType;

        private short cycleValue;

        private DateTime startDay;

        /// <summary>
        /// Stays default(DateTime) when no end day was sent. afterEnable then compares against
        /// DateTime.MinValue and returns true.
        /// </summary>
        private DateTime endDay;

        /// <summary>
        /// Offset from midnight of startDay at which each occurrence opens.
        /// </summary>
        private TimeSpan startTimeInDay;

        /// <summary>
        /// Length of one occurrence, used by every cycle type to close its window.
        /// </summary>
        private TimeSpan durationAtOnce;

        private int eventValue;

        public GameEvent(GameEventInfo info)
        {
            this.eventId = info.eventId;
            this.type = info.type;
            this.cycleType = info.cycleType;
            this.cycleValue = info.cycleValue;
            this.startDay = info.startDayUTC.ToLocalTime();

            // Zero ticks is read as no end day, so endDay is not converted.
            if (info.endDayUTC.Ticks != 0)
            {
                this.endDay = info.endDayUTC.ToLocalTime();
            }

            // The TryParse results are ignored. On a null or malformed string the out field
            // becomes TimeSpan.Zero, so the window opens at midnight or has zero length.
            TimeSpan.TryParse(info.startTimeInDay, out this.startTimeInDay);

            TimeSpan.TryParse(info.durationAtOnce, out this.durationAtOnce);

            this.eventValue = info.value;
        }

        public GameEventType getType
        {
            get { return this.type; }
            set { this.type = value; }
        }

        public int getId
        {
            get { return this.eventId; }
            set { this.eventId = value; }
        }

        /// <summary>
        /// Casts eventValue to and from DataCode.Value with no check.
        /// </summary>
        public DataCode.Value buffDataCode
        {
            get { return (DataCode.Value)this.eventValue; }
            set { this.eventValue = (int)value; }
        }

        /// <summary>
        /// Compares against startDay only, without adding startTimeInDay.
        /// </summary>
        public bool beforeEnable
        {
            get
            {
                return TimeManager.serverTime < startDay;
            }
        }

        public bool afterEnable
        {
            get
            {
                return endDay < TimeManager.serverTime;
            }
        }
        
        /// <summary>
        /// Example: startDay at midnight with startTimeInDay 20:00 gives 20:00 that day. getEndTime
        /// adds durationAtOnce, so a two-hour duration ends at 22:00.
        /// </summary>
        public DateTime getStartTime
        {
            get
            {
                return this.startDay.Add(this.startTimeInDay);
            }
        }
        
        public DateTime getEndTime
        {
            get
            {
                return this.getStartTime.Add(this.durationAtOnce);
            }
        }

        /// <summary>
        /// Checks local clock time against the first occurrence's start (and, for one-off events,
        /// its end), then the cycle-specific day rule.
        /// </summary>
        public bool isEnabled()
        {
            // Device local clock, used for both the start check and the Once end check below.
            DateTime systemTime = DateTime.Now;

            if (this.getStartTime.Subtract(systemTime).TotalSeconds > 0)
            {
                return false;
            } 
            
            // Only Once events are cut off after the first occurrence ends. Repeating events are
            // left to isEnableDay.
            if (this.cycleType == GameEventCycleType.Once && systemTime.Subtract(this.getEndTime).TotalSeconds > 0)
            {
                return false;
            }

            return this.isEnableDay();
        }

        protected bool isEnableDay()
        {
            DateTime now = TimeManager.serverTime;

            switch (this.cycleType)
            {
                case GameEventCycleType.Once:
                    // Repeats the end test from isEnabled: true while no more than durationAtOnce
                    // has passed since the first start.
                    return DateTime.Now.Subtract(getStartTime) <= durationAtOnce;

                case GameEventCycleType.Daily:
                    {
                        // A positive diff is treated as the number of days after startDay, as the
                        // AddDays below uses it.
                        int diff = TimeManager.dateDiffWithServerTime(startDay);

                        if (0 == diff)
                        {
                            if (DateTime.Now.Subtract(getStartTime) <= durationAtOnce)
                            {
                                return true;
                            }
                        }
                        else if (0 < diff)
                        {
                            // Example: startTimeInDay 23:00, duration 02:00, diff 3, now 00:30 on
                            // day 3. elapsed is -22:30, plus one day gives 01:30, which is within
                            // 02:00, so the previous day's window still counts.
                            DateTime enableDay = startDay.AddDays(diff);

                            TimeSpan elapsed = DateTime.Now.Subtract(enableDay.Add(startTimeInDay));
                            // Before today's window opens, yesterday's may still run past midnight.
                            if (elapsed < TimeSpan.Zero)
                            {
                                elapsed += TimeSpan.FromDays(1);
                            }

                            return elapsed >= TimeSpan.Zero && elapsed <= durationAtOnce;
                        }
                        
                        // Reached when diff is 0 and the first window's check failed, or when diff
                        // is negative. It applies the first occurrence's window check again.
                        return DateTime.Now.Subtract(getStartTime) <= durationAtOnce;
                    }

                case GameEventCycleType.Week:
                    {
                        // One bit per weekday in DayOfWeek order, Sunday bit 0 to Saturday bit 6.
                        // A cycleValue of 0x41 therefore enables Sunday and Saturday.
                        short nowDayOfWeek = (short)(1 << ((short)now.DayOfWeek));

                        if (0 == (this.cycleValue & nowDayOfWeek))
                        {
                            // If today's bit is clear, the day reached by stepping back
                            // durationAtOnce is tried instead. A window that began on an enabled
                            // day and runs past midnight still counts.
                            nowDayOfWeek = (short)(1 << ((short)(now - this.durationAtOnce).DayOfWeek));

                            if (0 == (this.cycleValue & nowDayOfWeek))
                            {
                                return false;
                            }
                        }

                        // now is passed, but isEnableTime does not read it.
                        return this.isEnableTime(now);
                    }

                default:
                    return false;
            }
        }

        /// <summary>
        /// targetDay is not read. The window starts at today's server date plus startTimeInDay, or
        /// the previous day's if today's has not begun, compared in UTC.
        /// </summary>
        protected bool isEnableTime(DateTime targetDay)
        {
            DateTime todayEventStartTime = TimeManager.serverTime.Date + this.startTimeInDay;

            if (DateTime.UtcNow < todayEventStartTime.ToUniversalTime())
            {
                todayEventStartTime = todayEventStartTime.AddDays(-1);

                if (0 == (this.cycleValue & (1 << (int)todayEventStartTime.DayOfWeek)))
                {
                    return false;
                }
            }

            // Example, with the device clock matching server time: start 22:00, duration 03:00,
            // Tuesday 00:30. Today's 22:00 has not come, so Monday 22:00 is used if Monday's bit
            // is set, and the window ends Tuesday 01:00, exclusive.
            DateTime todayEventEndTime = todayEventStartTime + this.durationAtOnce;

            return (todayEventStartTime.ToUniversalTime() <= DateTime.UtcNow && DateTime.UtcNow < todayEventEndTime.ToUniversalTime());
        }
    }
}
