/*
 * Carries a platform-link reply whose result code maps to outcomes: 1 means succeeded, -1 already
 * linked, -2 linked to another account.
 */
using Newtonsoft.Json;
using Pelteto.Protocol;
using System;

namespace Pelteto.Protocol
{
	[Serializable]
	public class RS2M_PlatformLinkResult
	{
		public int result;
		public string nickname = string.Empty;

		public bool isAnotherAccountLinked => result == -2;
		public bool isAlreadyLinked => result == -1;
		public bool isSucceeded => result == 1;
	}
}
