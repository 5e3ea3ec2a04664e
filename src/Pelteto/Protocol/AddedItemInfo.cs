using System;

namespace Pelteto.Protocol
{
	/// <summary>
	/// An item the server created; an itemId of 0 means nothing was created.
	/// </summary>
	[Serializable]
	public class AddedItemInfo
	{
		public ItemId itemId;
		public DataCode.Value itemCode;
		public int itemCount;
	}
}
