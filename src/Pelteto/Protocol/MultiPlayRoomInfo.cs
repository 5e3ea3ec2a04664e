/*
 * MultiPlayRoomInfo extends ErrorResult with the address, port, secret and room id of a
 * multiplayer room, plus a list of SimplePetInfo records.
 */
using System;
using System.Collections.Generic;

namespace Pelteto.Protocol {
	public class SimplePetInfo {
		public UInt64 petId;
		public UInt32 petCode;
		public UInt16 activePoint;
		public DateTime lastUseAPTime;
		public Byte grade = 1;
		/// <summary>
		/// Defaults to -1, while grade and skillLevel default to 1.
		/// </summary>
		public SByte slot = -1;
		public Byte skillLevel = 1;
	}

	[Serializable]
	public class MultiPlayRoomInfo : ErrorResult {
		public string address;
		public ushort port;
		public uint secret;
		public uint roomId;
		public List<SimplePetInfo> pets;
	}
}
