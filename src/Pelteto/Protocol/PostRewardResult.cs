/*
 * Holds the item code and count of a reward received from a post.
 */
using System;

namespace Pelteto.Protocol{
	[Serializable]
	public class PostRewardResult{
		public int itemCode;
		public int itemCount;
	}
}
