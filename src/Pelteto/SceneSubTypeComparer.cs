using System.Collections.Generic;

namespace Pelteto
{
	/// <summary>
	/// Plain equality comparer for SceneSubType keys.
	/// </summary>
	public class SceneSubTypeComparer : IEqualityComparer<SceneSubType>
	{
		public bool Equals(SceneSubType x, SceneSubType y)
		{
			return x == y;
		}

		public int GetHashCode(SceneSubType obj)
		{
			return (int)obj;
		}
	}
}
