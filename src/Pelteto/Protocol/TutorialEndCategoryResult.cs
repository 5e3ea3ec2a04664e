/*
 * Holds the numeric result and the reward item from finishing a tutorial category.
 */
using System;

namespace Pelteto.Protocol
{
	[Serializable]
	public class TutorialEndCategoryResult {
		public int result;
		public ItemInfo rewards;
	}
}
