/*
 * Turns an ExpeditionInfo record into an Expedition holding its ids, codes, start and end times
 * and exactly three timed events. It also exposes the integer codes as DataCode.Value and the
 * stored local times as UTC.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using Pelteto;
using Pelteto.Protocol;

using DateTime = System.DateTime;

namespace Pelteto
{
	public class ExpeditionEvent
	{
		public ExpeditionEventType type;
		public DateTime eventTimeUTC;
		public int addTime;
		public bool isRequest;

		public ExpeditionEvent()
		{
		}

		/// <summary>
		/// Sets isRequest to false; addTime keeps its default of zero.
		/// </summary>
		public ExpeditionEvent( ExpeditionEventType _type, DateTime _time_utc )
		{
			type = _type;
			eventTimeUTC = _time_utc;
			isRequest = false;
		}
	}

	public class Expedition
	{
		public AccountId accountId;
		public int expeditionCode;
		public int expeditionKey;
		public AvatarId avatarId;
		public int npcCode;
		public DateTime startTime;
		public DateTime endTime;
		public ExpeditionEvent[] events = new ExpeditionEvent[ 3 ];

		public Expedition()
		{
		}

		/// <summary>
		/// event1 to event3 from the data go into slots 0 to 2 of events, in that order.
		/// </summary>
		public Expedition( ExpeditionInfo data )
		{
			expeditionCode = data.expeditionCode;
			expeditionKey = data.expeditionKey;
			avatarId = data.avatarId;
			npcCode = data.npcCode;
			startTime = data.startTime;
			endTime = data.endTime;
			events[ 0 ] = new ExpeditionEvent( data.event1, data.event1TimeUTC );
			events[ 1 ] = new ExpeditionEvent( data.event2, data.event2TimeUTC );
			events[ 2 ] = new ExpeditionEvent( data.event3, data.event3TimeUTC );
		}
		
		public DataCode.Value expeditionDataCode
		{
			get { return ( DataCode.Value )this.expeditionCode; }
			set { this.expeditionCode = ( int )value; }
		}

		public DataCode.Value npcDataCode
		{
			get { return ( DataCode.Value )this.npcCode; }
			set { this.npcCode = ( int )value; }
		}

		/// <summary>
		/// startTime is held in local time, and this property converts on each access, so assigning
		/// a UTC value stores its local equivalent.
		/// </summary>
		public DateTime startTimeUTC
		{
			get { return this.startTime.ToUniversalTime(); }
			set { this.startTime = value.ToLocalTime(); }
		}

		public DateTime endTimeUTC
		{
			get { return this.endTime.ToUniversalTime(); }
			set { this.endTime = value.ToLocalTime(); }
		}

		/// <summary>
		/// Lets an ExpeditionInfo be assigned wherever an Expedition is expected, building a new
		/// instance on each conversion.
		/// </summary>
		static public implicit operator Expedition( ExpeditionInfo data )
		{
			Expedition newItem = new Expedition( data );
			return newItem;
		}
	}

}
