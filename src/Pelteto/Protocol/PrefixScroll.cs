using System;

namespace Pelteto.Protocol
{
	/// <summary>
	/// A prefix scroll; prefixCode and itemDataCode are both typed views of itemCode.
	/// </summary>
	[Serializable]
	public class PrefixScroll
	{
		public PrefixId prefixId;
		public uint itemCode;
		public byte blessed;

		public DataCode.Value itemDataCode { get { return (DataCode.Value)itemCode; } }
		public DataCode.Value prefixCode { get { return (DataCode.Value)itemCode; } }
	}
}
