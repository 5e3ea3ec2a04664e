using System;

namespace Pelteto.Protocol
{
	/// <summary>
	/// One post in the mailbox. Times arrive in UTC; Account turns them to local time on arrival.
	/// </summary>
	[Serializable]
	public class PostData
	{
		public ulong id;
		public DataCode.Value itemCode;
		public int itemCount;
		public DateTime sendTime;
		public DateTime expireTime;
		/// <summary>
		/// Typed view over the raw id field, which is the value that gets serialized.
		/// </summary>
		public PostId postId {
			get { return (PostId)id; }
			set { id = (ulong)value; }
		}
	}
}
