/*
 * Serializable notice payloads and small query helpers. The NoticeBoardInfoOutput accessors
 * tolerate a missing data block and return 0, false or null. The other helpers dereference their
 * fields directly, so Text, Banner and list must be present before hasNotice is called.
 */
using System;
using System.Collections.Generic;

namespace Pelteto.Protocol
{
	[Serializable]
	public class NoticeOutput
	{
        public NoticeList   Text;
        public NoticeList   Banner;

		public bool hasNotice()
		{
			// True when either list reports a positive Count.
			return Text.hasNotice() || Banner.hasNotice();
		}
	}

	[Serializable]
	public class NoticeList
	{
		public int Count;
        public List<NoticeData> List;

		public bool hasNotice()
		{
			// Uses the reported Count, not List.Count, so a Count of 0 reads as no notice even if
			// List has entries.
			return 0 < Count;
		}
	}

	[Serializable]
	public class NoticeBoardInfoOutput
	{
        public int	code;
        public string message;
        public string debug;
        public NoticeBoardInfoOutput.Data	data;

        public bool isSucceeded()
        {
            // A code of 0 means success; any other value is a failure.
            return 0 == code;
        }

        /// <summary>
        /// Returns 0 when the response has no data block.
        /// </summary>
        public int getLastestTimestamp()
        {
            int latestStamp = 0;
            if (null != data)
            {
                latestStamp = data.latest_stamp;
            }
            return latestStamp;
        }

        public bool shouldShowLobbyNotice()
        {
            // False when data is missing, so the lobby notice is not shown.
            return null != data && data.lobby;
        }

        public NoticeBoardInfoOutput.FrontData[] getFrontDatas()
        {
            // Null rather than an empty array when data is missing, so callers must check for
            // null.
            return null != data ? data.front_data : null;
        }

        [Serializable]
        public class FrontData
        {
            public int campId;
            public string content;
            public int frontViewOrder;
            public string frontImageUrl;
        }

        [Serializable]
        public class Data
        {
            public int latest_stamp;
            public bool lobby;
            public NoticeBoardInfoOutput.FrontData[] front_data;
        }
	}

	[Serializable]
	public class chatNoticeData
	{
        public int             order_number;
        public string          message;
        public DateTime         start_at_utc;
        public DateTime         end_at_utc;

        /// <summary>
        /// Read-only local views of the UTC fields.
        /// </summary>
        public DateTime         start_at { get { return start_at_utc.ToLocalTime(); } }
        public DateTime         end_at { get { return end_at_utc.ToLocalTime(); } }
	}

	[Serializable]
	public class chatNoticeList
	{
        public List<chatNoticeData> list;

		public bool hasNotice()
		{
            return 0 < list.Count;
		}
	}

	[Serializable]
	public class NoticeData
	{
		public string URL;
		public string Link;

		public bool hasLink()
		{
			// Both null and an empty Link count as no link.
			return !string.IsNullOrEmpty(Link);
		}
	}
}
