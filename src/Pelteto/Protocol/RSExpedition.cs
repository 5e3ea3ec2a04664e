/*
 * Serializable expedition payloads: a running expedition with up to three timed events, list and
 * start wrappers, and results for retiring, clearing an event, starting an event battle and
 * finishing. Codes travel as int fields, with DataCode.Value properties that cast without range
 * checks. ExpeditionInfo stores local times and derives its UTC properties from them, the reverse
 * of the other protocol classes here. A value set through an ...UTC property is therefore
 * converted to local time on the way in.
 */
using System;
using System.Collections.Generic;

namespace Pelteto.Protocol
{
    [Serializable]
    public class ExpeditionInfo
    {
        public int expeditionCode;

        public DataCode.Value expeditionDataCode
        {
            get { return (DataCode.Value)this.expeditionCode; }
            set { this.expeditionCode = (int)value; }
        }

        public int expeditionKey;
        public AvatarId avatarId;

        public int npcCode;

        public DataCode.Value npcDataCode
        {
            get { return (DataCode.Value)this.npcCode; }
            set { this.npcCode = (int)value; }
        }

        /// <summary>
        /// Each event slot starts as Unknown, so a slot that is never assigned keeps that value.
        /// </summary>
        public ExpeditionEventType event1 = ExpeditionEventType.Unknown;
        public DateTime event1Time;
        public ExpeditionEventType event2 = ExpeditionEventType.Unknown;
        public DateTime event2Time;
        public ExpeditionEventType event3 = ExpeditionEventType.Unknown;
        public DateTime event3Time;
        public DateTime startTime;
        public DateTime endTime;

        /// <summary>
        /// The getter converts with ToUniversalTime and the setter stores through ToLocalTime, so a
        /// round trip keeps the same instant. The three event-time properties and endTimeUTC below
        /// follow the same pattern.
        /// </summary>
        public DateTime startTimeUTC
        {
            get { return this.startTime.ToUniversalTime(); }
            set { this.startTime = value.ToLocalTime(); }
        }

        public DateTime event1TimeUTC
        {
            get { return this.event1Time.ToUniversalTime(); }
            set { this.event1Time = value.ToLocalTime(); }
        }

        public DateTime event2TimeUTC
        {
            get { return this.event2Time.ToUniversalTime(); }
            set { this.event2Time = value.ToLocalTime(); }
        }

        public DateTime event3TimeUTC
        {
            get { return this.event3Time.ToUniversalTime(); }
            set { this.event3Time = value.ToLocalTime(); }
        }

        public DateTime endTimeUTC
        {
            get { return this.endTime.ToUniversalTime(); }
            set { this.endTime = value.ToLocalTime(); }
        }
    }

    [Serializable]
    public class ExpeditionList
    {
        public List<ExpeditionInfo> expeditions;
    }

    [Serializable]
    public class ExpeditionStartInfo
    {
        public ExpeditionInfo expedition;
    }

    [Serializable]
    public class ExpeditionRetireInfo
    {
        public int expeditionKey;
        public AvatarId avatarId;

        public int npcCode;

        /// <summary>
        /// Read-only here, unlike ExpeditionInfo.npcDataCode, which also writes back to npcCode.
        /// </summary>
        public DataCode.Value npcDataCode
        {
            get { return (DataCode.Value)this.npcCode; }
        }
    }

    [Serializable]
    public class ExpeditionEventClearInfo
    {
        public int expeditionCode;

        public DataCode.Value expeditionDataCode
        {
            get { return (DataCode.Value)this.expeditionCode; }
        }

        public int expeditionKey;
        public sbyte eventNumber;
        public ExpeditionEventType eventType;
        public uint gold;
        public ItemBase item;
        public PrefixScroll prefix;

        /// <summary>
        /// Uses the item's code when DataCode.isValid accepts it, otherwise the prefix scroll's
        /// code. item is always dereferenced, while prefix is read only in the fallback.
        /// </summary>
        public DataCode.Value itemDataCode
        {
            get
            {
                if (DataCode.isValid(this.item.itemDataCode))
                {
                    return this.item.itemDataCode;
                }
                else
                {
                    return this.prefix.itemDataCode;
                }
            }
        }
    }

    [Serializable]
    public class ExpeditionEventBattleStartInfo
    {
        public AvatarId avatarId;
        public int sceneCode;

        public DataCode.Value sceneDataCode
        {
            get { return (DataCode.Value)this.sceneCode; }
        }

        public int expeditionCode;

        public DataCode.Value expeditionDataCode
        {
            get { return (DataCode.Value)this.expeditionCode; }
        }

        public int expeditionKey;
        public ExpeditionEventType eventType;
        public sbyte eventNumber;
        public List<PetInfo> pet;
    }

    [Serializable]
    public class ExpeditionClearInfo
    {
        /// <summary>
        /// int flag read through isSuccess.
        /// </summary>
        public int success;

        public bool isSuccess()
        {
            // Only exactly 1 counts as success; 0, 2 or any other value reads as failure.
            return (this.success == 1);
        }

        public int expeditionCode;

        public DataCode.Value expeditionDataCode
        {
            get { return (DataCode.Value)this.expeditionCode; }
        }

        public int expeditionKey;
        public AvatarId avatarId;
        public int npcCode;

        public DataCode.Value npcDataCode
        {
            get { return (DataCode.Value)this.npcCode; }
        }

        public ulong exp;
        public uint gold;
        public ItemInfo item;

        /// <summary>
        /// Dereferences item directly, so item must be set before this is read.
        /// </summary>
        public DataCode.Value itemDataCode
        {
            get { return this.item.itemDataCode; }
        }
    }
}
