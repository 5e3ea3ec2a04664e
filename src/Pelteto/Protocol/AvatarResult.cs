/*
 * Carries the avatar id returned by an avatar operation.
 */
using Newtonsoft.Json;
using Pelteto.Protocol;
using System;

namespace Pelteto.Protocol
{
	[Serializable]
	public class AvatarResult
	{
		public AvatarId avatarId;
	}
}
