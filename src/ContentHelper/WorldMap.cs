/*
 * Builds world-map display strings and sprite names for nations, regions, difficulties and clear
 * ranks. Both nation tables are indexed by the nation value minus one, so nation values start at 1
 * and the two arrays must stay in the same order.
 */
namespace ContentHelper
{
	using System;
	using Pelteto;

	public static class WorldMap
	{
		private static string[] nationNames = new string[] { "txt_ui_nation_dameld", "txt_ui_nation_nacriema", "txt_ui_nation_godome", "txt_ui_nation_sorund", "txt_ui_nation_sorund_2" };
		private static string[] nationIconNames = new string[] { "WM_Dameld", "WM_Nacriema",  "WM_Godome", "WM_Sorund", "WM_Sorund2" };

		public static string getNationName(StageNation nation)
		{
			// Only the upper bound is checked; an index past the table gives an empty string. For
			// example, nation 2 reads the text key at index 1.
			int index = (byte)nation - 1;
			if (nationNames.Length <= index)
				return String.Empty;
			return L10n.getText(nationNames[index]);
		}
		
		/// <summary>
		/// The name comes from the localized name of scene 1 at Normal difficulty in that region.
		/// Its last space-separated word is dropped and the rest are joined without spaces, so "Red
		/// Valley 1" becomes "RedValley". A one-word name gives an empty string.
		/// </summary>
		public static string getRegionName(StageNation nation, byte region)
		{
			DataCode.Value code = SceneCode.makeSceneCode(nation, region, 1, StageDifficulty.Normal);
			string name = L10n.getDataCodeName(code);
			if (String.IsNullOrEmpty(name))
				return name;
			
			string[] split = name.Split(' ');
			string result = String.Empty;
			for (int i = 0, size = split.Length - 1; i < size; ++i) {
				result = String.Format("{0}{1}", result, split[i]);
			}
			return result;
		}

		public static string getDifficultyName(StageDifficulty difficulty)
		{
			if (difficulty == StageDifficulty.Normal) {
				return L10n.getText("txt_ui_complexity_normal");
			} else if (difficulty == StageDifficulty.Hard) {
				return L10n.getText("txt_ui_complexity_hard");
			} else if (difficulty == StageDifficulty.VeryHard) {
				return L10n.getText("txt_ui_complexity_very_hard");
			}
			return String.Empty;
		}

		public static string getClearRank(StageDifficulty difficulty, byte clearRank)
		{
			// Only rank values 1 through 6 are accepted. A rank in that range with no matching
			// ClearRank case leaves the suffix after "_Result_" empty.
			if (clearRank < 1 || 7 <= clearRank)
				return String.Empty;

			// For example, Hard with rank S gives "Silver_Result_S".
			return String.Format("{0}_Result_{1}", getClearRankDifficulty(difficulty), getClearRank(clearRank));
		}

		private static string getClearRank(byte clearRank)
		{
			switch ((ClearRank)clearRank) {
				case ClearRank.C:
					return "C";
				case ClearRank.B:
					return "B";
				case ClearRank.A:
					return "A";
				case ClearRank.S:
					return "S";
				case ClearRank.SS:
					return "SS";
				case ClearRank.SSS:
					return "SSS";
				default:
					return String.Empty;
			}
		}

		private static string getClearRankDifficulty(StageDifficulty difficulty)
		{
			switch (difficulty) {
				case StageDifficulty.Normal:
					return "Bronze";
				case StageDifficulty.Hard:
					return "Silver";
				case StageDifficulty.VeryHard:
					return "Gold";
				default:
					return String.Empty;
			}
		}

		public static string getNationIconName(StageNation nation, bool enable = true)
		{
			int index = (byte)nation - 1;
			if (nationIconNames.Length <= index)
				return String.Empty;
			// For example, nation 1 with enable false gives "WM_Dameld_Disable".
			return String.Format("{0}{1}", nationIconNames[index], enable ? String.Empty : "_Disable");
		}
	}
}
