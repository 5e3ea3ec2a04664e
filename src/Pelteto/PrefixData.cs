namespace Pelteto
{
	/// <summary>
	/// A prefix; its grade runs like ItemGrade, Invalid doubling as the "all grades" filter.
	/// </summary>
	public class PrefixData
	{
		public enum Grade
		{
			Invalid = 0,
			Normal = 1,
			Masterpiece = 2,
			Artifact = 3,
			Legend = 4,
		}
	}
}
