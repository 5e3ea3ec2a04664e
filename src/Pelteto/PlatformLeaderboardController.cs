/*
 * Maps a LeaderboardType to a platform leaderboard id from PlatformLeaderboardTable, registers
 * every table entry with UltimateMobileSettings on construction, submits scores through Game
 * Center on iOS and Google Play on Android, and reads the player's all-time global score.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Pelteto {
public class PlatformLeaderboardController {
	public PlatformLeaderboardController()
	{
		createUMLeaderboard();
	}
	public void leaderboardSubmitScore(LeaderboardType type, int score)
	{
		string leaderboardid = getLeaderboardID (type);

		// An empty id means no template matched, so the score is dropped.
		if (leaderboardid != string.Empty) {
			leaderboardSubmitScore (leaderboardid, score);
		}
	}

	public UM_Score getCurrentScore(LeaderboardType type)
	{
		// The id is passed on even when no template matched and it is empty.
		return getCurrentScore (getLeaderboardID (type));
	}

	UM_Score getCurrentScore(string leaderboardid)
	{
		return UM_GameServiceManager.Instance.GetCurrentPlayerScore ( leaderboardid, UM_TimeSpan.ALL_TIME, UM_CollectionType.GLOBAL);
	}


	void leaderboardSubmitScore(string leadboardid, int score)
	{
		// Other platforms, such as the editor, submit nothing.
		switch(Application.platform) {
		case RuntimePlatform.IPhonePlayer:
			GameCenterManager.ReportScore(
				score,                  // Score
				leadboardid,                  // Leaderboard ID
				0);				// Context
			break;
		case RuntimePlatform.Android:
			GooglePlayManager.Instance.SubmitScoreById(
				leadboardid,                  // Leaderboard ID
				score);                  // Score

			break;
		}		
	}

	string getLeaderboardID(LeaderboardType type)
	{
		IEnumerator<PlatformLeaderboardTemplate> iterator = BaseDataTable<PlatformLeaderboardTable, PlatformLeaderboardTemplate, DataCode.Value>.instance.templates.GetEnumerator();

		while (iterator.MoveNext()) {
			PlatformLeaderboardTemplate template = iterator.Current;

			// The first template with a matching type wins.
			if (template.targetType == type) {
				return template.platformLeaderboardCode;
			}
		}

		return string.Empty;
	}

	private void createUMLeaderboard()
	{
		IEnumerator<PlatformLeaderboardTemplate> iterator = BaseDataTable<PlatformLeaderboardTable, PlatformLeaderboardTemplate, DataCode.Value>.instance.templates.GetEnumerator();

		while (iterator.MoveNext()) {
			PlatformLeaderboardTemplate template = iterator.Current;
			var V = new UM_Leaderboard();
			// The same code serves as the generic, iOS and Android id.
			V.id = template.platformLeaderboardCode;
			V.IOSId = template.platformLeaderboardCode;
			V.AndroidId = template.platformLeaderboardCode;
			UltimateMobileSettings.Instance.AddLeaderboard(V);
		}
	}
}
}
