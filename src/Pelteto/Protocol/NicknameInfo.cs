/*
 * Carries a single nickname string, as used in nickname messages.
 */
using Newtonsoft.Json;
using Pelteto.Protocol;
using System;

namespace Pelteto.Protocol
{
	[Serializable]
	public class NicknameInfo
	{
		public string nickname;
	}
}
