/*
 * Lists the stage kinds as one byte-backed enum and offers static predicates that decide, for each
 * stage type, which gameplay features apply, such as supporters, pets, party spawning, dialog
 * events, gold gain, signposts and clear ranks. The class holds no state. Each predicate compares
 * the given value with fixed members, and some reuse others, so canSpawnPets follows
 * canSpawnSupporters, which in turn uses isDuals.
 */
using UnityEngine;

namespace Pelteto
{
	public class StageType
	{
		public enum Value : byte
		{
			Mission = 0,
			/// <summary>
			/// Scenario is the same value as Mission, so every Mission check also matches Scenario.
			/// </summary>
			Scenario = Mission,

			Raid = 1,
			DailyDungeon = 2,
			GuildRaid = 3,

			Dual = 4,

			Tower = 5,

			TeamDeathmatch = 10,
			WaveDefense = 11,
			TotalWar = 15,
			GuildTotalWar = 16,
			ExpeditionBattle = 21,

			Tutorial = 25,

			MultiPlayDual = 41,
			MultiPlayRaid = 42,
			MultiPlayFriendly = 43,

			JobExperience = 101,


			Lobby = 201,

			GuildHall = 211,

			Unknown = 251,
			/// <summary>
			/// Boundary is the exclusive upper limit for isValid, so Unknown at 251 still counts as
			/// valid.
			/// </summary>
			Boundary  = 252,
		}

		public StageType()
		{
		}

		// * 프로퍼티 -----
		public static bool isValid(StageType.Value type)
		{
			// A byte can never be negative, so any value below 252 passes, including numbers with
			// no named member, such as 7.
			return (0 <= (byte)type && (byte)type < (byte)Value.Boundary);
		}

		public static bool isTutorial(StageType.Value type)
		{
			return type == StageType.Value.Tutorial;
		}

		public static bool isMission(StageType.Value type) {
			return type == Value.Mission;
		}

		public static bool isJobPreview(StageType.Value type)
		{
			return type == StageType.Value.JobExperience;
		}

		public static bool isDual(StageType.Value type) {
			return StageType.Value.Dual == type;
		}

		public static bool isFriendlyDual(StageType.Value type) {
			return StageType.Value.MultiPlayFriendly == type;
		}

		public static bool isTower(StageType.Value type)
		{
			return StageType.Value.Tower == type;
		}

		public static bool isTotalWar(StageType.Value type) {
			return StageType.Value.TotalWar == type;
		}

		public static bool isGuildTotalWar(StageType.Value type) {
			return StageType.Value.GuildTotalWar == type;
		}

		public static bool isMultiPlayDual(StageType.Value type) {
			// Friendly matches count as multiplayer duals here.
			return (StageType.Value.MultiPlayDual == type || StageType.Value.MultiPlayFriendly == type);
		}

		public static bool isMultiPlayRaid(StageType.Value type) {
			return StageType.Value.MultiPlayRaid == type;
		}

		public static bool isTeamPlay(StageType.Value type) {
			return (StageType.Value.TeamDeathmatch == type || StageType.Value.TotalWar == type || StageType.Value.GuildTotalWar == type);
		}

		public static bool isMultiPlay(StageType.Value type) {
			// Team modes such as TeamDeathmatch are not multiplayer by this check.
			return (StageType.Value.MultiPlayDual == type || StageType.Value.MultiPlayRaid == type || StageType.Value.MultiPlayFriendly == type);
		}

		public static bool isTotalWars(StageType.Value type) {
			return ( StageType.Value.TotalWar == type || StageType.Value.GuildTotalWar == type );
		}

		public static bool isDuals(StageType.Value type) {
			// Covers the single dual and both multiplayer dual kinds.
			return (StageType.Value.Dual == type || StageType.Value.MultiPlayDual == type || StageType.Value.MultiPlayFriendly == type);
		}

		public static bool isRaids(StageType.Value type) {
			return ( StageType.Value.Raid == type || StageType.Value.MultiPlayRaid == type );
		}


		public static bool canPartyChat(StageType.Value type) {
			return (Value.MultiPlayRaid == type);
		}

		// 연장전 가능한 경우
		public static bool canPlayContinuousBattle(StageType.Value type)
		{
			return (Value.Mission == type || Value.DailyDungeon == type);
		}

		public static bool canGainGold(StageType.Value type)
		{
			return (Value.Mission == type || StageType.Value.ExpeditionBattle == type);
		}

		public static bool canSpawnParty(StageType.Value type)
		{
			return (StageType.Value.Raid == type) || ( StageType.Value.ExpeditionBattle == type );
		}

		public static bool canSpawnSupporters(StageType.Value type)
		{
			// Supporters appear in missions, every dual kind, the tower, daily dungeons and the
			// tutorial, but not in raids or team modes.
			return (Value.Mission == type || StageType.isDuals(type) || StageType.Value.Tower == type || Value.DailyDungeon == type || (Value.Tutorial == type));
		}

		public static bool canSpawnPets(StageType.Value type)
		{
			// Pets follow the supporter rule, so changing canSpawnSupporters also changes this
			// result.
			return canSpawnSupporters(type);
		}

		public static bool canPlayDialogEvent(StageType.Value type)
		{
			return (Value.Mission == type || Value.Tutorial == type);
		}

		public static bool canPlayBossEncounter(StageType.Value type)
		{
			return (Value.Mission == type || Value.Tutorial == type);
		}

		// 인게임 UI에서 스테이지 명칭을 표시해야 할 때를 구별한다.
		public static bool shouldDisplaySignpost(StageType.Value type)
		{
			return (Value.Mission == type || StageType.Value.MultiPlayRaid == type || Value.DailyDungeon == type);
		}

		public static bool shouldDisplayClearRank(StageType.Value type)
		{
			return (Value.Mission == type || StageType.Value.Raid == type || StageType.Value.ExpeditionBattle == type);
		}

		public static bool canPlayWithFriendSupporter (StageType.Value type) {
			// Friend supporters are limited to missions, daily dungeons and the tower, a narrower
			// set than canSpawnSupporters.
			return (Value.Mission == type || Value.DailyDungeon == type || StageType.Value.Tower == type);
		}

	}
}
