/*
 * Stores per-account, per-avatar on/off flags for auto skill and auto move, each keyed by an
 * AutoValueType that getAutoValueType derives from the stage type. Each flag set is read lazily
 * from Settings as a JSON string the first time it is queried or saved, and the whole set is
 * written back after every save. Reads and writes both go through the current Account's id and
 * active avatar id. While the game is offline, nothing is loaded or written, so reads return false
 * and saves stay only in memory.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Pelteto
{
	public class AutoValues
	{
		private static string ACCOUNT_ID = "accountID";
		private static string ACCOUNT_DATA = "accountData";
		private static string AVATAR_ID = "avatarID";
		private static string AVATAR_DATA = "avatarData";

		/// <summary>
		/// Outer key is the account id, middle key the avatar id, inner map holds one flag per
		/// AutoValueType; null until a load finds data or a save creates it.
		/// </summary>
		private Dictionary<ulong, Dictionary<ulong, Dictionary<AutoValueType, bool>>> autoSkillList;
		private Dictionary<ulong, Dictionary<ulong, Dictionary<AutoValueType, bool>>> autoMoveList;
		/// <summary>
		/// Set by loadAutoList only when it actually reads Settings (online), so saveAutoValue
		/// knows whether stored data still has to be merged in.
		/// </summary>
		private bool autoSkillLoaded;
		private bool autoMoveLoaded;

		public AutoValues()
		{

		}

		/// <summary>
		/// ExpeditionBattle splits on GameManager.instance.isHiddenStage; Tutorial, the friendly
		/// and raid multiplay types, JobExperience and any unlisted type all share Boundary, so
		/// their flags are stored together.
		/// </summary>
		public static AutoValueType getAutoValueType(StageType.Value stageType)
		{
			if(stageType == StageType.Value.Scenario)
			{
				return AutoValueType.Scenario;
			}
			else if(stageType == StageType.Value.Raid)
			{
				return AutoValueType.Raid;
			}
			else if(stageType == StageType.Value.DailyDungeon)
			{
				return AutoValueType.DailyDungeon;
			}
			else if(stageType == StageType.Value.Dual)
			{
				return AutoValueType.PvP;
			}
			else if(stageType == StageType.Value.Tower)
			{
				return AutoValueType.Tower;
			}
			else if(stageType == StageType.Value.GuildTotalWar)
			{
				return AutoValueType.GuildTotalWar;
			}
			else if(stageType == StageType.Value.ExpeditionBattle)
			{
				if(GameManager.instance.isHiddenStage == true)
				{
					return AutoValueType.HiddenStage;
				}
				else
				{
					return AutoValueType.Expedition;
				}
			}
			else if(stageType == StageType.Value.Tutorial)
			{
				return AutoValueType.Boundary;
			}
			else if(stageType == StageType.Value.MultiPlayDual)
			{
				return AutoValueType.PvP;
			}
			else if(stageType == StageType.Value.MultiPlayFriendly)
			{
				return AutoValueType.Boundary;
			}
			else if(stageType == StageType.Value.MultiPlayRaid)
			{
				return AutoValueType.Boundary;
			}
			else if(stageType == StageType.Value.JobExperience)
			{
				return AutoValueType.Boundary;
			}

			return AutoValueType.Boundary;
		}

		public bool isUseAutoSkill(AutoValueType valueType)
		{
			return isUseAuto(AutoType.Skill, valueType);
		}

		public void saveAutoSkill(AutoValueType valueType, bool value)
		{
			saveAutoValue(AutoType.Skill, valueType, value);
		}

		public bool isUseAutoMove(AutoValueType valueType)
		{
			return isUseAuto(AutoType.Move, valueType);
		}

		public void saveAutoMove(AutoValueType valueType, bool value)
		{
			saveAutoValue(AutoType.Move, valueType, value);
		}

		private bool isUseAuto(AutoType autoType, AutoValueType valueType)
		{
			Dictionary<ulong, Dictionary<ulong, Dictionary<AutoValueType, bool>>> autoList = getAutoList(autoType);
			// Null here means offline or nothing stored yet; the load is retried on the next call
			// because the field stays null.
			if(autoList == null)
			{
				return false;
			}

			Account account = Account.instance;
			ulong accountID = (ulong)account.id;
			ulong avatarID = account.activeAvatar.avatarId;
			// Missing account, avatar or flag all read as false, so a never-saved setting defaults
			// to off.
			if(autoList.ContainsKey(accountID) == false ||
			   autoList[accountID].ContainsKey(avatarID) == false ||
			   autoList[accountID][avatarID].ContainsKey(valueType) == false)
			{
				return false;
			}

			return autoList[accountID][avatarID][valueType];
		}

		private Dictionary<ulong, Dictionary<ulong, Dictionary<AutoValueType, bool>>> getAutoList(AutoType autoType)
		{
			if(autoType == AutoType.Skill)
			{
				// Loads only when the field is null; an existing list, even one built from unsaved
				// offline changes, is returned without reading Settings.
				if(autoSkillList == null)
					loadAutoList(autoType);

				return autoSkillList;
			}
			else if(autoType == AutoType.Move)
			{
				if(autoMoveList == null)
					loadAutoList(autoType);

				return autoMoveList;
			}

			return null;
		}

		private void saveAutoValue(AutoType autoType, AutoValueType valueType, bool value)
		{
			Account account = Account.instance;
			ulong accountID = (ulong)account.id;
			ulong avatarID = account.activeAvatar.avatarId;

			Dictionary<ulong, Dictionary<ulong, Dictionary<AutoValueType, bool>>> autoList = null;
			if(autoType == AutoType.Skill)
			{
				// Entries saved before the first real load are set aside, the stored data is
				// loaded into a fresh list, and the pending entries are merged on top so they win.
				// Without clearing the field first, loadAutoList would Add stored accounts into
				// the existing list and could throw on a duplicate account id.
				if(autoSkillLoaded == false)
				{
					var pending = autoSkillList;
					autoSkillList = null;
					loadAutoList(autoType);
					autoSkillList = mergeAutoList(autoSkillList, pending);
				}
				// Still null when offline or nothing is stored, so an empty tree is created to
				// hold this value.
				if(autoSkillList == null)
					autoSkillList = new Dictionary<ulong, Dictionary<ulong, Dictionary<AutoValueType, bool>>>();

				autoList = autoSkillList;
			}
			else if(autoType == AutoType.Move)
			{
				if(autoMoveLoaded == false)
				{
					var pending = autoMoveList;
					autoMoveList = null;
					loadAutoList(autoType);
					autoMoveList = mergeAutoList(autoMoveList, pending);
				}
				if(autoMoveList == null)
					autoMoveList = new Dictionary<ulong, Dictionary<ulong, Dictionary<AutoValueType, bool>>>();

				autoList = autoMoveList;
			}

			if(autoList.ContainsKey(accountID) == false)
			{
				autoList.Add(accountID, new Dictionary<ulong, Dictionary<AutoValueType, bool>>());
			}

			if(autoList[accountID].ContainsKey(avatarID) == false)
			{
				// Every inner map uses AutoValueTypeComparer, matching the maps built by loading
				// and merging.
				autoList[accountID].Add(avatarID, new Dictionary<AutoValueType, bool>(new AutoValueTypeComparer()));
			}

			autoList[accountID][avatarID][valueType] = value;
			// Writes the whole tree for this auto type, not just the changed flag.
			saveAutoList(autoType);
		}

		/// <summary>
		/// Mutates and returns loaded, copying each pending flag over it; e.g. loaded {Raid:false}
		/// and pending {Raid:true, Tower:true} give {Raid:true, Tower:true}. If either side is null
		/// the other is returned unchanged.
		/// </summary>
		private static Dictionary<ulong, Dictionary<ulong, Dictionary<AutoValueType, bool>>> mergeAutoList(Dictionary<ulong, Dictionary<ulong, Dictionary<AutoValueType, bool>>> loaded, Dictionary<ulong, Dictionary<ulong, Dictionary<AutoValueType, bool>>> pending)
		{
			if(loaded == null)
				return pending;
			if(pending == null)
				return loaded;

			foreach(var account in pending)
			{
				if(loaded.ContainsKey(account.Key) == false)
					loaded.Add(account.Key, new Dictionary<ulong, Dictionary<AutoValueType, bool>>());
				foreach(var avatar in account.Value)
				{
					if(loaded[account.Key].ContainsKey(avatar.Key) == false)
						loaded[account.Key].Add(avatar.Key, new Dictionary<AutoValueType, bool>(new AutoValueTypeComparer()));
					foreach(var autoValue in avatar.Value)
						loaded[account.Key][avatar.Key][autoValue.Key] = autoValue.Value;
				}
			}
			return loaded;
		}

		private void saveAutoList(AutoType autoType)
		{
			if(!GameManager.instance.isOnline)
				return;

			Dictionary<ulong, Dictionary<ulong, Dictionary<AutoValueType, bool>>> autoList = null;
			if(autoType == AutoType.Skill)
			{
				autoList = autoSkillList;
			}
			else if(autoType == AutoType.Move)
			{
				autoList = autoMoveList;
			}

			// An empty tree is never written, so stored data cannot be cleared this way.
			if(0 >= autoList.Count)
				return;

			// Produces
			// [{"accountID":id,"accountData":[{"avatarID":id,"avatarData":{"Raid":true,...}}]}],
			// with flags named by AutoValueType.ToString so loadAutoList can match them by name.
			SimpleJson.JsonArray accountList = new SimpleJson.JsonArray();
			foreach(var account in autoList)
			{
				SimpleJson.JsonArray avatarList = new SimpleJson.JsonArray();
				foreach(var avatar in account.Value)
				{
					SimpleJson.JsonObject autoValueList = new SimpleJson.JsonObject();
					foreach(var autoValue in avatar.Value)
					{
						autoValueList.Add(autoValue.Key.ToString(), autoValue.Value);
					}

					SimpleJson.JsonObject avatarData = new SimpleJson.JsonObject();
					avatarData.Add(AVATAR_ID, avatar.Key);
					avatarData.Add(AVATAR_DATA, autoValueList);

					avatarList.Add(avatarData);
				}

				SimpleJson.JsonObject accoount = new SimpleJson.JsonObject();
				accoount.Add(ACCOUNT_ID, account.Key);
				accoount.Add(ACCOUNT_DATA, avatarList);

				accountList.Add(accoount);
			}

			string data = accountList.ToString();
			if(autoType == AutoType.Skill)
			{
				Settings.setAutoSkills(data);
			}
			else if(autoType == AutoType.Move)
			{
				Settings.setAutoMoves(data);
			}
		}

		private void loadAutoList(AutoType autoType)
		{
			if(!GameManager.instance.isOnline)
				return;

			// The flag is set before the read and before any parse failure, so a corrupt or empty
			// stored value still counts as loaded.
			if(autoType == AutoType.Skill)
				autoSkillLoaded = true;
			else if(autoType == AutoType.Move)
				autoMoveLoaded = true;

			string data = string.Empty;
			if(autoType == AutoType.Skill)
			{
				data = Settings.getAutoSkills();
			}
			else if(autoType == AutoType.Move)
			{
				data = Settings.getAutoMoves();
			}

			if(string.IsNullOrEmpty(data))
				return;

			try
			{
				var result = SimpleJson.SimpleJson.DeserializeObject(data);
				SimpleJson.JsonArray accountList = result as SimpleJson.JsonArray;
				if(accountList == null)
					return;

				// Each nested element is turned back into text and parsed again to get a
				// JsonObject; elements lacking the expected keys or shape are skipped, not treated
				// as errors.
				for(int i = 0; i < accountList.Count; i++)
				{
					SimpleJson.JsonObject account = SimpleJson.SimpleJson.DeserializeObject(accountList[i].ToString()) as SimpleJson.JsonObject;
					if(account == null)
						continue;

					object accountIDResult = null;
					if(!account.TryGetValue(ACCOUNT_ID, out accountIDResult))
						continue;
					
					object avatarListResult = null;
					if(!account.TryGetValue(ACCOUNT_DATA, out avatarListResult))
						continue;

					SimpleJson.JsonArray avatarList = avatarListResult as SimpleJson.JsonArray;
					if(avatarList == null)
						continue;

					Dictionary<ulong, Dictionary<AutoValueType, bool>> result2 = new Dictionary<ulong, Dictionary<AutoValueType, bool>>();
					for(int j = 0; j < avatarList.Count; j++)
					{
						SimpleJson.JsonObject avatar = SimpleJson.SimpleJson.DeserializeObject(avatarList[j].ToString()) as SimpleJson.JsonObject;
						if(avatar == null)
							continue;

						object avatarIDResult = null;
						if(!avatar.TryGetValue(AVATAR_ID, out avatarIDResult))
							continue;

						object autoValueResult = null;
						if(!avatar.TryGetValue(AVATAR_DATA, out autoValueResult))
							continue;

						Dictionary<AutoValueType, bool> autoValues = new Dictionary<AutoValueType, bool>(new AutoValueTypeComparer());
						SimpleJson.JsonObject autoValueList = SimpleJson.SimpleJson.DeserializeObject(autoValueResult.ToString()) as SimpleJson.JsonObject;
						if(autoValueList == null)
							continue;

						// Only AutoValueType values 0 through 8 are looked up by name; stored
						// flags under any other name are ignored.
						for(int k = 0; k < 9; k++)
						{
							AutoValueType valueType = (AutoValueType)k;
							if(autoValueList.ContainsKey(valueType.ToString()))
							{
								autoValues.Add(valueType, Convert.ToBoolean(autoValueList[valueType.ToString()]));
							}
						}

						// An avatar with no recognised flags, or an account with no kept avatars,
						// is dropped instead of stored empty.
						if(0 < autoValues.Count)
						{
							result2.Add(Convert.ToUInt64(avatarIDResult), autoValues);
						}
					}

					if(0 < result2.Count)
					{
						if(autoType == AutoType.Skill)
						{
							if(autoSkillList == null)
								autoSkillList = new Dictionary<ulong, Dictionary<ulong, Dictionary<AutoValueType, bool>>>();
							// Add throws on a duplicate account id; that exception, like a failed
							// Convert, lands in the catch below, while accounts already added stay
							// in memory.
							autoSkillList.Add(Convert.ToUInt64(accountIDResult), result2);
						}
						else if(autoType == AutoType.Move)
						{
							if(autoMoveList == null)
								autoMoveList = new Dictionary<ulong, Dictionary<ulong, Dictionary<AutoValueType, bool>>>();
							autoMoveList.Add(Convert.ToUInt64(accountIDResult), result2);
						}
					}
				}
			}
			catch(Exception)
			{
				// Any parse or conversion failure erases the stored string for this auto type, so
				// the same bad data is not read again.
				if(autoType == AutoType.Skill)
				{
					Settings.setAutoSkills(string.Empty);
				}
				else if(autoType == AutoType.Move)
				{
					Settings.setAutoMoves(string.Empty);
				}
			}
		}
	} 

	/// <summary>
	/// Compares AutoValueType values directly with == and hashes with the value's own GetHashCode;
	/// every inner flag map in AutoValues is built with it.
	/// </summary>
	public class AutoValueTypeComparer : IEqualityComparer<AutoValueType>
	{
		public bool Equals(AutoValueType x, AutoValueType y)
		{
			return x == y;
		}

		public int GetHashCode(AutoValueType obj)
		{
			return obj.GetHashCode();
		}
	}
}
