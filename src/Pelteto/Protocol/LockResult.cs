/*
 * Reports an item's id together with its new lock state byte.
 */
using Newtonsoft.Json;
using Pelteto.Protocol;
using System;

namespace Pelteto.Protocol
{
	[Serializable]
	public class LockResult
	{
		public ItemId uid;
		public byte lockState;
	}
}
