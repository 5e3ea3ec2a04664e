/*
 * Holds a representative supporter's id, grade and accumulated experience value.
 */
using Newtonsoft.Json;
using Pelteto.Protocol;
using System;

namespace Pelteto.Protocol
{
	[Serializable]
	public class RepresentSupporterInfo
	{
		public int supporterId;
		public byte grade;
		public ulong experience;
	}
}
