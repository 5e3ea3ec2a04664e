/*
 * Serializable results for myth amplification and option change. Each reports the resulting
 * option, the remaining currency and two material code/count pairs; amplification also carries a
 * result byte, a point and a bless pair.
 */
using System;

namespace Pelteto.Protocol
{
	/// <summary>
	/// 신화 증폭
	/// </summary>
	[Serializable]
	public class MythAmplificationResult
	{
		public byte result;
		public int option;
		public byte point;
		public UInt64 gold;
		public int materialCode1;
		public int materialCount1;
		public int materialCode2;
		public int materialCount2;
		public int blessCode;
		public int blessCount;
	}

	/// <summary>
	/// 신화 옵션 변경
	/// </summary>
	[Serializable]
	public class MythChangeOptionResult
	{
		public int option;
		public UInt64 cash;
		public int materialCode1;
		public int materialCount1;
		public int materialCode2;
		public int materialCount2;
	}
}
