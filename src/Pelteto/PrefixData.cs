/*
 * Holds one owned prefix scroll: its code, item id, blessed type, and equipped and new flags. It
 * derives its grade from the code for the price, text and name.
 */
namespace Pelteto
{
	/// <summary>
	/// A prefix scroll the account holds; its grade runs like ItemGrade, Invalid doubling as the
	/// "all grades" filter.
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

		public DataCode.Value prefixCode;
		public PrefixId itemId;
		public byte blessedType;
		public bool isEquipped;
		public bool isNew;

		public PrefixData(DataCode.Value prefixCode, PrefixId itemId, byte blessedType)
		{
			this.prefixCode = prefixCode;
			this.itemId = itemId;
			this.blessedType = blessedType;
		}

		/// <summary>
		/// The grade is the index PrefixCode reads from the prefix code, worked out on every
		/// access.
		/// </summary>
		public int grade { get { return PrefixCode.getIndex(prefixCode); } }

		/// <summary>
		/// An index outside 0 to 4 casts to an unnamed Grade value.
		/// </summary>
		public Grade prefixGrade { get { return (Grade)grade; } }

		/// <summary>
		/// Builds the key from the grade. For example, grade 2 reads "cost.prefix_sell_2", and a
		/// missing key gives 0.
		/// </summary>
		public uint getPrefixPrice { get { return PropertyTable.getUint32("cost.prefix_sell_" + grade); } }

		static public string getText(Grade grade)
		{
			return ItemGrade.getText((ItemGrade.Value)grade);
		}

		public string getNameWithLevel()
		{
			// Shows the grade as the level, for example the code's name followed by "Lv3" for
			// grade 3.
			return string.Format("{0} Lv{1}", L10n.getDataCodeName(prefixCode), grade);
		}

		public string getBuffdesc(DataCode.Value code)
		{
			// Both description getters use the code passed in, not this scroll's prefixCode.
			return L10n.getDataCodeDesc(code);
		}

		public string getBlessedBuffDesc(DataCode.Value code)
		{
			return L10n.getDataCodeSubDesc(code);
		}
	}
}
