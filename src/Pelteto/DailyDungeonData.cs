/*
 * Holds the daily dungeon schedule from the server, with its times converted to server-local time,
 * and works out which element is active. setData must fill the fields before elementType is read;
 * elementType is computed on every read and never cached.
 */
using System;
using Pelteto.Protocol;

namespace Pelteto
{
    public class DailyDungeonData
    {
        public System.DateTime start_day;
        public System.DateTime today;
        public byte type;

        public DailyDungeonData()
        {

        }

        public void setData(DailyDungeonInitData data)
        {
            start_day = TimeManager.toServerLocalTime(data.start_day);
            today = TimeManager.toServerLocalTime(data.today);
            type = data.type;
        }

        public ElementType elementType
        {
            get
            {
                // When the stored day differs from current server time, the element comes from the
                // elapsed value since start_day, made positive. For example, 10 gives week 1 and
                // day 3, so the element is (1 + 3) % 7 = 4. Otherwise the server-sent type is
                // used.
                double elapsedTotal = TimeManager.dateDiffWithServerTime(today, TimeManager.serverTime);
                if(elapsedTotal != 0)
                {
                    elapsedTotal = TimeManager.dateDiffWithServerTime(start_day, TimeManager.serverTime);
                    if (0 > elapsedTotal)
                    {
                        elapsedTotal *= (-1d);
                    }
                        
                    int diffWeek = (int)elapsedTotal / 7;
                    int diffDay = (int)elapsedTotal % 7;
                    return (ElementType)((diffWeek + diffDay) % 7);
                }
                else
                {
                    return (ElementType)type;
                }
            }
        }
    }
}
