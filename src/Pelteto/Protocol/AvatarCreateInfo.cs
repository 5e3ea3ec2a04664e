/*
 * A serializable holder for a single AvatarId, asAvatarId, and nothing else.
 */
using System;

namespace Pelteto.Protocol
{
	[Serializable]
	public class AvatarCreateInfo
	{
		public AvatarId asAvatarId;
	}
}
