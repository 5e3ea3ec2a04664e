/*
 * Equality comparer for QuestType that compares the values directly and hashes them with the
 * enum's own GetHashCode.
 */
using System.Collections.Generic;

namespace Pelteto
{
	public class QuestTypeComparer : IEqualityComparer<QuestType>
	{
		public bool Equals(QuestType x, QuestType y)
		{
			return x == y;
		}

		public int GetHashCode(QuestType obj)
		{
			return obj.GetHashCode();
		}
	}
} 
