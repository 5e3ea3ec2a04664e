using System;

namespace Pelteto.Protocol
{
	/// <summary>
	/// A party member; slot counts from 1.
	/// </summary>
	[Serializable]
	public class PartyMemberInfo
	{
		public byte slot;
		public uint npcCode;

		public DataCode.Value npcDataCode { get { return (DataCode.Value)npcCode; } }
	}
}
