using System.Collections.Generic;

namespace Pelteto
{
	/// <summary>
	/// Plain equality comparer for StageType keys.
	/// </summary>
	public class StageTypeComparer : IEqualityComparer<StageType.Value>
	{
		public bool Equals(StageType.Value x, StageType.Value y)
		{
			return x == y;
		}

		public int GetHashCode(StageType.Value obj)
		{
			return obj.GetHashCode();
		}
	}
}
