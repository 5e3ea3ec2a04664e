/*
 * Keeps the active avatar's quest list in memory and keeps it current. The list is filled from
 * server responses, and progress is then advanced locally as game events arrive. Every insertion
 * goes through addOrUpdateQuest, which clamps progress to the target and replaces any entry with
 * the same quest code. Entries seen for the first time in the Init state are also copied into
 * per-category "new" lists, which drive the hasNew flags until the matching setIdentified call
 * clears them. Job-change quests are built locally from the quest table and the avatar's job lock
 * state. Event quests live in a separate EventQuestList that is re-fetched at most every 30
 * minutes unless forced.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Pelteto;
using Pelteto.Protocol;

namespace Pelteto
{
	public class QuestManager
	{
		// * 필드 -----

		private List<QuestInfo> _questList = new List<QuestInfo>();
		/// <summary>
		/// Number of common_list entries with isActive set, recounted after each successful
		/// reqEventQuest.
		/// </summary>
		public int eventQuestCount;
		/// <summary>
		/// True when any personal_list entry from the last successful event fetch has isReward set.
		/// </summary>
		public bool isRewardEvent;
		/// <summary>
		/// Starts as DateTime.MinValue, so the first reqEventQuest always reaches the server.
		/// </summary>
		public DateTime eventQuestNextUpdateTime;
		/// <summary>
		/// Only entries not already present in _questList reach these three lists, because
		/// addOrUpdateQuest returns before the new-list step when it replaces an entry.
		/// </summary>
		private List<QuestInfo> newTownQuests = new List<QuestInfo>();
		private List<QuestInfo> newChallengeQuests = new List<QuestInfo>();
		private List<QuestInfo> newEventQuests = new List<QuestInfo>();


		// * 프로퍼티 -----

		public List<QuestInfo> questList { get { return _questList; } }


		/// <summary>
		/// Replaced as a whole by each successful event-quest response; never merged.
		/// </summary>
		EventQuestList _eventQuestList = new EventQuestList();
		public EventQuestList eventQuest { get { return _eventQuestList; } }

		/// <summary>
		/// Set to the next whole hour by refreshUpdateTime after each server quest-list or
		/// town-reset response.
		/// </summary>
		public DateTime nextUpdateTime { get; set; }

		/// <summary>
		/// reqQuestList uses this to choose between a full fetch (empty list) and a town reset or
		/// local-only update.
		/// </summary>
		public bool isBlank { get { return 0 >= _questList.Count; } }

		/// <summary>
		/// These three flags count their new-list entries through
		/// GameManager.getLimitedContentsFilteredCount, so a quest is reported only while that
		/// filtered count is above zero.
		/// </summary>
		public bool hasNewTownQuest {
			get {
				return (0 < MonoSingleton<GameManager>.instance.getLimitedContentsFilteredCount(newTownQuests));
			}
		}

		public bool hasNewChallengeQuest {
			get {
				return (0 < MonoSingleton<GameManager>.instance.getLimitedContentsFilteredCount(newChallengeQuests));
			}
		}

		public bool hasEventQuest {
			get {
				return (0 < MonoSingleton<GameManager>.instance.getLimitedContentsFilteredCount(newEventQuests));
			}
		}


		/// <summary>
		/// Read from the avatar's own flags rather than from _questList, so it can be true before
		/// any job quest entry exists here.
		/// </summary>
		public bool hasJobChangeQuest {
			get {
				var avatar = Singleton<Account>.instance.activeAvatar;
				return (avatar.hasFirstJobChangeQuest || avatar.hasSecondJobChangeQuest || avatar.hasThirdJobChangeQuest);
			}
		}


		// * 함수 -----
		public static bool enableJobQuest(QuestType questType)
		{
			// Each tier needs both a job lock state below its limit and a minimum level: tier 1
			// needs a state below 2 and level 20, tier 2 below 4 and level 50, tier 3 below 6 and
			// level 200. For example, a level 60 avatar in state 2 fails tier 1 (2 >= 2) but
			// passes tier 2 (2 < 4, 60 >= 50).
			if (!(questType == QuestType.JobQuest1 || questType == QuestType.JobQuest2 || questType == QuestType.JobQuest3)) {
				return false;
			}

			var account = Singleton<Account>.instance;
			var avatar = account.activeAvatar;
			var jobLockState = avatar.getJobLockState();
			if (questType == QuestType.JobQuest1) {
				if (2 <= (int)jobLockState || 20 > avatar.currentLevel) {
					return false;
				}
			} else if (questType == QuestType.JobQuest2) {
				if (4 <= (int)jobLockState || 50 > avatar.currentLevel) {
					return false;
				}
			} else if (questType == QuestType.JobQuest3) {
				if (6 <= (int)jobLockState || 200 > avatar.currentLevel) {
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Returns null for a non-job type, for a tier enableJobQuest rejects, or for a tier with
		/// no table template.
		/// </summary>
		public static QuestInfo getJobQuestInfo(QuestType jobChangeQuestType)
		{
			if (!(jobChangeQuestType == QuestType.JobQuest1 || jobChangeQuestType == QuestType.JobQuest2 || jobChangeQuestType == QuestType.JobQuest3)) {
				return null;
			}

			var account = Singleton<Account>.instance;
			var avatar = account.activeAvatar;
			var jobLockState = avatar.getJobLockState();

			if (!enableJobQuest(jobChangeQuestType)) {
				return null;
			}

			// Each tier reads a pair of lock-state thresholds: 1 and 2 for tier 1, 3 and 4 for
			// tier 2, 5 and 6 for tier 3.
			bool isClearFirst = false;
			bool isClearSecond = false;
			if (jobChangeQuestType == QuestType.JobQuest1) {
				isClearFirst = (1 <= (int)jobLockState);
				isClearSecond = (2 <= (int)jobLockState);
			} else if (jobChangeQuestType == QuestType.JobQuest2) {
				isClearFirst = (3 <= (int)jobLockState);
				isClearSecond = (4 <= (int)jobLockState);
			} else if (jobChangeQuestType == QuestType.JobQuest3) {
				isClearFirst = (5 <= (int)jobLockState);
				isClearSecond = (6 <= (int)jobLockState);
			}

			var template = BaseDataTable<QuestTable, QuestTemplate, DataCode.Value>.instance.getJobChangeQuest(jobChangeQuestType);

			if (template == null) {
				return null;
			}

			// Gold counts only once the first threshold is reached, and it is capped at the
			// target. For example, 12000 gold against a target of 10000 gives 10000; below the
			// threshold progress is 0.
			var currGoldAmount = (isClearFirst ? account.gold : 0);
			if (currGoldAmount > template.target_value) {
				currGoldAmount = template.target_value;
			}

			// An endTime of DateTime.MaxValue keeps the getListByType event-expiry filter from
			// ever applying to this entry.
			return new QuestInfo(template.entry, template.entry.quest_type, currGoldAmount, isClearFirst, isClearSecond, DateTime.MaxValue);
		}

		/// <summary>
		/// Returns false only for null input. Replacing an existing code keeps the entry's position
		/// and skips new-list tracking. A code not yet present is appended, and in the Init state
		/// it is also recorded as new for town, challenge and unexpired event quests.
		/// </summary>
		bool addOrUpdateQuest(QuestInfo qInfo)
		{
			if (null == qInfo) {
				return false;
			}

			// Clamping here means server data or table seeds above the target never show as
			// progress past 100%.
			if (qInfo.currentCount > qInfo.target_value) {
				qInfo.currentCount = qInfo.target_value;
			}

			for (int i = 0; i < _questList.Count; i++) {
				if (qInfo.questCode == _questList[i].questCode) {
					_questList[i] = qInfo;
					return true;
				}
			}

			if (qInfo.questState == QuestState.Init) {
				if (qInfo.questType == (int)QuestType.Town) {
					updateNewQuest(newTownQuests, qInfo);
				} else if (qInfo.questType == (int)QuestType.ChallengeQuest) {
					updateNewQuest(newChallengeQuests, qInfo);
					// Challenge quests are marked accepted on arrival, so addCount and
					// updatedQuestInfo advance them without an explicit accept.
					qInfo.isAccepted = true;
				} else if (qInfo.questType == (int)QuestType.EventQuest &&
						   qInfo.endTime > TimeManager.serverTimeUTC &&
						   qInfo.questState == QuestState.Init) {
					updateNewQuest(newEventQuests, qInfo);
				}
			}
			_questList.Add(qInfo);
			return true;
		}

		/// <summary>
		/// Does nothing for an Invalid code or a code with no template. Job quests above the
		/// avatar's level are skipped, and a null from getJobQuestInfo makes addOrUpdateQuest
		/// return false.
		/// </summary>
		void addQuest(DataCode.Value questCode)
		{
			if (DataCode.Value.Invalid == questCode) {
				return;
			}

			var template = BaseDataTable<QuestTable, QuestTemplate, DataCode.Value>.instance.getTemplate(questCode);
			if (null == template) {
				return;
			}

			var account = Singleton<Account>.instance;
			var avatar = account.activeAvatar;

			bool addResult = false;
			var questType = (QuestType)template.entry.quest_type;
			if (QuestType.JobQuest1 == questType || QuestType.JobQuest2 == questType || QuestType.JobQuest3 == questType) {
				if (template.entry.quest_level > avatar.currentLevel) {
					return;
				}
				addResult = addOrUpdateQuest(getJobQuestInfo(questType));
			} else if (QuestType.ChallengeQuest == questType) {
				// Challenge quests start from the account's current progress. For example, a
				// GoTowerFloor quest with floor 35 already cleared starts at 35, clamped to its
				// target by addOrUpdateQuest.
				var targetType = (QuestTargetType)template.targetType;
				uint currentCount = 0;
				Schemas.quest_t entry = template.entry;
				if (QuestTargetType.PvPWinPointCount == targetType) {
					// With no PvP rank info, the score seed stays 0.
					if (null != account.pvpRankInfo) {
						currentCount = account.pvpRankInfo.score;
					}
				} else if (QuestTargetType.GoTowerFloor == targetType) {
					currentCount = (uint)account.clearedTowersManager.getMaxClearedFloor();
				} else if (QuestTargetType.CharacterReachLevel == targetType) {
					currentCount = (uint)avatar.currentLevel;
				} else if (QuestTargetType.CatalogEquipCount == targetType) {
					currentCount = (uint)account.equipCatalogs.Count;
				} else if (QuestTargetType.CatalogSupporterCount == targetType) {
					currentCount = (uint)account.supporterCatalogs.Count;
				}
				addResult = addOrUpdateQuest(new QuestInfo(entry, (byte)questType, currentCount, false, false, DateTime.MaxValue));
			} else {
				Schemas.quest_t entry = template.entry;
				addResult = addOrUpdateQuest(new QuestInfo(entry, (byte)questType, 0, false, false, DateTime.MaxValue));
			}

			if (!addResult) {
			}
		}

		/// <summary>
		/// Acts only on the first entry with a matching code and marks it cleared. For a job quest
		/// it also pushes target_value gold to ContentManager and moves the lock state to that
		/// tier's Clear value. Non-job entries stay in the list flagged as cleared.
		/// </summary>
		void rewardedQuest(DataCode.Value questCode)
		{
			int removeIndex = -1;
			for (int i = 0; i < _questList.Count; i++) {
				QuestInfo info = _questList[i];
				if (null == info) {
					continue;
				}

				if (info.questCode == questCode) {
					_questList[i].isCleared = true;
					if (info.isThisType(QuestType.JobQuest1) || info.isThisType(QuestType.JobQuest2) || info.isThisType(QuestType.JobQuest3)) {
						removeIndex = i;
					}


					QuestType type = (QuestType)info.questType;
					if (type == QuestType.JobQuest1) {
						MonoSingleton<ContentManager>.instance.pushGameConfigToUse(ConsumableItemType.Value.Gold, info.target_value);
						Singleton<Account>.instance.activeAvatar.setJobLockState(JobUnlockState.ClearFirst);

					} else if (type == QuestType.JobQuest2) {
						MonoSingleton<ContentManager>.instance.pushGameConfigToUse(ConsumableItemType.Value.Gold, info.target_value);
						Singleton<Account>.instance.activeAvatar.setJobLockState(JobUnlockState.ClearSecond);

					} else if (type == QuestType.JobQuest3) {
						MonoSingleton<ContentManager>.instance.pushGameConfigToUse(ConsumableItemType.Value.Gold, info.target_value);
						Singleton<Account>.instance.activeAvatar.setJobLockState(JobUnlockState.ClearThird);
					}
					break;
				}
			}

			// Removal waits until after the loop, once the index is known; only job quests set
			// removeIndex.
			if (-1 != removeIndex) {
				_questList.RemoveAt(removeIndex);
			}
		}

		bool contains(QuestType questType) 
		{
			for (int i = 0; i < _questList.Count; ++i) {				
				if (_questList[i].questType == (int)questType) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Replaces the entry with the same code or appends, so each new list also holds one entry
		/// per code.
		/// </summary>
		void updateNewQuest(List<QuestInfo> targetList, QuestInfo qInfo)
		{
			for (int i = 0; i < targetList.Count; i++) {
				if (targetList[i].questCode == qInfo.questCode) {
					targetList[i] = qInfo;
					return;
				}
			}
			targetList.Add(qInfo);
		}

		/// <summary>
		/// A single expired entry is enough to make reqQuestList request a town reset.
		/// </summary>
		bool enableRefreshTime()
		{
			foreach (QuestInfo info in _questList) {
				if (info.isExpired) {
					return true;
				}
			}
			return false;
		}

		void refreshUpdateTime()
		{
			this.nextUpdateTime = nextTheHour();
		}

		bool expiredTime(DateTime time)
		{
			// ToUniversalTime treats a DateTime of Unspecified kind as local time before comparing
			// it with server UTC.
			return (TimeManager.serverTimeUTC >= time.ToUniversalTime());
		}

		/// <summary>
		/// Truncates server time to the hour and adds one, so 14:37:12 becomes 15:00:00.
		/// </summary>
		DateTime nextTheHour()
		{
			DateTime curr = TimeManager.serverTime;
			return new DateTime(curr.Year, curr.Month, curr.Day, curr.Hour, 0, 0).AddHours(1);
		}

		/// <summary>
		/// Removes only the first entry of the given type.
		/// </summary>
		void removeQuest(QuestType targetQuestType) 
		{
			int removeIndex = -1;
			for (int i = 0; i < questList.Count; ++i) {
				if ( (byte)targetQuestType == questList[i].questType ) {
					removeIndex = i;
					break;
				}
			}

			if (-1 != removeIndex) {
				questList.RemoveAt(removeIndex);
			}
		}

		// * 서버로 요청하는 함수 -----
		public void reqUpdateQuestInfo(DataCode.Value questCode)
		{
			// On success the response replaces the entry with the same code. If no entry matches,
			// the result is dropped rather than added, so the code must already be in the list.
			// Failures go to SessionManager error handling together with the retry callback.
			var account = Singleton<Account>.instance;
			MonoSingleton<SessionManager>.instance.getQuest(account.id,
															account.activeAvatar.id,
															questCode,
															(requestResultCode, value, retryCallback) =>
															{
																if (SessionManager.isOK(requestResultCode))
																{
																	QuestInfo information = value.getInfo();
																	for (int i = 0; i < _questList.Count; i++)
																	{
																		if (_questList[i].questCode == questCode)
																		{
																			_questList[i] = information;
																			return;
																		}
																	}
																}
																else
																{
																	MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback);
																}
															},
															true);
		}

		/// <summary>
		/// Three paths: an empty list triggers a full fetch; any expired entry or forceRefresh
		/// triggers a town reset; otherwise only local job quests are checked. The callback runs
		/// only while a SquareManager instance exists.
		/// </summary>
		public void reqQuestList(Action callback = null, bool forceRefresh = false)
		{
			var account = Singleton<Account>.instance;
			if (this.isBlank)
			{
				MonoSingleton<SessionManager>.instance.getQuests(account.id, account.activeAvatar.id,
																 (requestResultCode, value, retryCallback) =>
																 {
																	 if (SessionManager.isOK(requestResultCode))
																	 {
																		 // setList clears the list first, so
																		 // checkLocalAddableQuest has to run afterwards to
																		 // put the local job quest back.
																		 this.setList(value.quest_list);
																		 this.checkLocalAddableQuest(true);
																	 }
																	 else
																	 {
																		 MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback);
																	 }

																	 refreshUpdateTime();

																	 // On this full-fetch path the callback runs even
																	 // after a failed request, unlike the reset path
																	 // below.
																	 if (MonoSingleton<SquareManager>.hasInstance() && null != callback)
																	 {
																		 callback();
																	 }
																 });
			}
			else if (this.enableRefreshTime() || forceRefresh)
			{
				MonoSingleton<SessionManager>.instance.resetTownQuest(account.id, account.activeAvatar.id,
																		(requestResultCode, value, retryCallback) =>
																		{
																			if (SessionManager.isOK(requestResultCode))
																			{
																				// Town quests already accepted or holding a reward
																				// survive the reset; the others are swapped for the
																				// server's new set.
																				this.refreshTownQuests(value);
																				this.checkLocalAddableQuest(true);

																				if (MonoSingleton<SquareManager>.hasInstance() && null != callback)
																				{
																					callback();
																				}
																			}
																			else
																			{
																				MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback);
																			}

																			// The update time is refreshed on success and on
																			// failure alike.
																			refreshUpdateTime();
																		});
			}
			else
			{
				// No server call here; job quest eligibility may still have changed since the last
				// check, for example after a level up.
				this.checkLocalAddableQuest(true);

				if (MonoSingleton<SquareManager>.hasInstance() && null != callback)
				{
					callback();
				}
			}
		}

		// 이벤트퀘 리스트 요청
		public void reqEventQuest(bool force = false, Action callback = null)
		{
			// Inside the 30-minute window the callback runs at once and nothing is requested.
			// After a failed request the callback is not called.
			if (TimeManager.serverTime < eventQuestNextUpdateTime && !force)
			{
				if (null != callback)
				{
					callback();
				}
				return;
			}

			Account a = Singleton<Account>.instance;
			MonoSingleton<SessionManager>.instance.getEventQuest(a.id, (requestResultCode, value, retryCallback) =>
			{
				if (SessionManager.isOK(requestResultCode))
				{
					this._eventQuestList = value;

					this.eventQuestCount = 0;
					// Blocks non-forced refreshes for 30 minutes of server time after a successful
					// fetch.
					eventQuestNextUpdateTime = TimeManager.serverTime.AddMinutes(30);

					for (int i = 0; i < this._eventQuestList.common_list.Count; ++i)
					{
						if (this._eventQuestList.common_list[i].isActive)
						{
							this.eventQuestCount++;
						}
					}

					this.isRewardEvent = false;
					// Any single personal entry with isReward set turns the flag on; the loop
					// never turns it back off.
					for (int i = 0; i < this._eventQuestList.personal_list.Count; ++i)
					{
						if (this._eventQuestList.personal_list[i].isReward)
						{
							this.isRewardEvent = true;
						}
					}

					if (null != callback)
					{
						callback();
					}
				}
				else
				{
					MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback);
				}
			});
		}

		/// <summary>
		/// Clears the list even when quest_list is null, so a null response leaves it empty. Null
		/// items, items without info and Invalid codes are skipped. The new lists are not cleared,
		/// so Init quests re-enter them by code.
		/// </summary>
		public void setList(List<QuestData> quest_list)
		{
			_questList.Clear();

			if (null == quest_list) {
				return;
			}

			for (int i = 0; i < quest_list.Count; i++) {
				QuestData info = quest_list[i];
				if (null == info) {
					continue;
				}

				QuestInfo qInfo = info.getInfo();
				if (null == qInfo) {
					continue;
				}

				if (DataCode.Value.Invalid == qInfo.questCode) {
					continue;
				}

				if (false == addOrUpdateQuest(qInfo)) {
				}
			}
		}

		/// <summary>
		/// Unlike updatedQuestInfo, this sets every CharacterReachLevel entry to the avatar's level
		/// whether or not it is accepted or cleared, clamped to the target.
		/// </summary>
		public void refreshCharacterReachLevel()
		{
			if (null == _questList) {
				return;
			}

			for (int i = 0; i < _questList.Count; i++) {
				var quest = _questList[i];

				if (quest.targetType != (byte)QuestTargetType.CharacterReachLevel) {
					continue;
				}
				quest.currentCount = (uint)Singleton<Account>.instance.activeAvatar.currentLevel;
				if (quest.currentCount > quest.target_value) {
					quest.currentCount = quest.target_value;
				}
			}
		}

		public void refreshTownQuests(QuestDataList qDataList)
		{
			if (null == qDataList || null == qDataList.quest_list) {
				return;
			}
			// The removal loop below walks backwards, so RemoveAt never shifts an entry it has not
			// yet checked. Surviving town quests are then updated in place by addOrUpdateQuest.
			var list = qDataList.quest_list;

			// 기본 마을 퀘스트 중 , 받지 않은 마을 퀘스트 리스트를 삭제한다.
			for (int i = _questList.Count - 1; i >= 0; --i) {
				var qInfo = _questList[i];
				if (QuestType.Town == (QuestType)qInfo.questType) {
					if (QuestState.Accepted != qInfo.questState && QuestState.HasReward != qInfo.questState) {
						_questList.RemoveAt(i);
					}
				}
			}

			for (int i = 0; i < list.Count; i++) {
				QuestData info = list[i];
				if (null == info) {
					continue;
				}

				QuestInfo qInfo = info.getInfo();
				if (null == qInfo) {
					continue;
				}

				if (DataCode.Value.Invalid == qInfo.questCode) {
					continue;
				}

				if (false == addOrUpdateQuest(qInfo)) {
				}
			}
		}

		/// <summary>
		/// Filters on questState Accepted, which is a different property from the isAccepted flag
		/// used by the count methods.
		/// </summary>
		public List<QuestInfo> getProcessingList()
		{
			var processingList = new List<QuestInfo>();
			for (int i = 0; i < _questList.Count; i++) {
				var quest = _questList[i];
				if (quest.questState != QuestState.Accepted) {
					continue;
				}
				processingList.Add(quest);
			}
			return processingList;
		}

		/// <summary>
		/// Leaves out entries of another type, event quests whose endTime has passed in UTC,
		/// cleared challenge quests, and target types GameManager reports as limited.
		/// </summary>
		public List<QuestInfo> getListByType(QuestType type)
		{
			var avatarLevel = (Singleton<Account>.instance.activeAvatar.currentLevel);
			var list = new List<QuestInfo>();
			for (int i = 0; i < _questList.Count; i++) {
				QuestInfo info = _questList[i];

				if (info.questType != (byte)type) {
					continue;
				}

				if (info.questType == (int)QuestType.EventQuest &&
					info.endTime.ToUniversalTime() <= TimeManager.serverTimeUTC) {
					continue;
				}

				if (type == QuestType.ChallengeQuest && info.isCleared) {
					continue;
				}

				if (MonoSingleton<GameManager>.instance.isLimitedContents((QuestTargetType)info.targetType)) {
					continue;
				}

				list.Add(info);
			}

			#region DEBUG CODE

			// This log marks an entry ADD or SKIP from its type and quest_level alone, not from
			// the filters applied above.
			string debugLog = string.Format("<color=white>QuestManager : getListByType( {0} ) - - - - - - - - - - - - - - - [ avatarLevel : {1} ]</color>\n",
											 type,
											 avatarLevel);
			for (int i = 0; i < _questList.Count; i++) {
				var info = _questList[i];
				debugLog = string.Format("{0}[ index : {1:D2} / questCode : {2} / currCount : {3} / questType : {4} / questLevel : {5} / {6} / {7} ]\n",
										  debugLog,
										  i,
										  info.questCode,
										  info.currentCount,
										  (QuestType)info.questType,
										  info.entry.quest_level,
										  info.endTime.ToString("yyyy-MM-dd HH:mm:ss,fff"),
										  (info.questType == (byte)type && avatarLevel >= info.entry.quest_level) ? "(( ADD ))" : "(( SKIP ))");
			}
			debugLog = string.Format("{0}", debugLog);
			#endregion

			return list;
		}

		/// <summary>
		/// Returns the first entry with the code, or null.
		/// </summary>
		public QuestInfo getQuestInfo(DataCode.Value questCode)
		{
			for (int i = 0; i < _questList.Count; i++) {
				if (_questList[i].questCode == questCode) {
					return _questList[i];
				}
			}
			return null;
		}

		/// <summary>
		/// Advances every accepted entry with this target type and caps it at the target. For
		/// example, target 10, current 9 and count 3 gives 12, clamped to 10.
		/// </summary>
		public void addCount(QuestTargetType targetType, uint count = 1)
		{
			foreach (var qInfo in _questList) {
				if (qInfo.isAccepted && qInfo.isThisTargetType(targetType)) {
					qInfo.currentCount += count;
					if (qInfo.target_value <= qInfo.currentCount) {
						qInfo.currentCount = qInfo.target_value;
					}
				}
			}
		}

		/// <summary>
		/// Sets an absolute value, clamped to the target, so it can also lower progress.
		/// </summary>
		public void updateCount(QuestTargetType targetType, uint count)
		{
			foreach (var qInfo in _questList) {
				if (qInfo.isAccepted && qInfo.isThisTargetType(targetType)) {
					qInfo.currentCount = count;
					if (qInfo.target_value <= qInfo.currentCount) {
						qInfo.currentCount = qInfo.target_value;
					}
				}
			}
		}

		/// <summary>
		/// Level and tower-floor targets are read from the account, ignoring uInfo.count. Other
		/// targets either add the count or keep the larger of the current and given values. Entries
		/// that were already rewardable are skipped, so the completion alert fires only when an
		/// entry becomes rewardable during this call.
		/// </summary>
		public void updatedQuestInfo(QuestUpdateInfo uInfo)
		{
			var account = Singleton<Account>.instance;
			var avatar = account.activeAvatar;

			foreach (var qInfo in _questList) {
				if (!qInfo.isThisTargetType(uInfo.type)) { 
					continue;
				}

				// 받지 않았거나 완료된 퀘스트이거나 퀘스트를 완료한 경우는 갱신하지 않는다.
				if (!qInfo.isAccepted || qInfo.isCleared || qInfo.isRewardable) {
					continue;
				}

				if (qInfo.targetType == (byte)QuestTargetType.CharacterReachLevel || qInfo.targetType == (byte)QuestTargetType.GoTowerFloor) {
					if (qInfo.targetType == (byte)QuestTargetType.CharacterReachLevel) {
						qInfo.currentCount = (uint)avatar.currentLevel;
					} else if (qInfo.targetType == (byte)QuestTargetType.GoTowerFloor) {
						qInfo.currentCount = (uint)account.clearedTowersManager.getMaxClearedFloor();
					}
				}
				else {
					if (uInfo.isAddType) {
						qInfo.currentCount += uInfo.count;
					}
					else {
						// The int casts mean both values are compared as signed integers.
						qInfo.currentCount = (uint)Mathf.Max((int)qInfo.currentCount, (int)uInfo.count);
					}
				}

				if (qInfo.target_value <= qInfo.currentCount) {
					qInfo.currentCount = qInfo.target_value;
				}

				if (qInfo.isRewardable) {
					AlertMessage.showQuestComplete(L10n.getDataCodeName(qInfo.questCode));
				}
			}
		}

		/// <summary>
		/// Acts on every entry with the code. Event quests start at 1, level, tower and gold
		/// targets are seeded from the account and clamped, and everything else restarts at 0. Job
		/// quests move the lock state to that tier's Accept value.
		/// </summary>
		public void acceptedQuest(DataCode.Value questCode)
		{
			var account = Singleton<Account>.instance;
			var avatar = account.activeAvatar;

			foreach (var qInfo in _questList) {
				if (qInfo.questCode == questCode) {
					if (qInfo.questType == (byte)QuestType.EventQuest) {
						qInfo.currentCount = 1;
					} else if (qInfo.targetType == (byte)QuestTargetType.CharacterReachLevel ||
						qInfo.targetType == (byte)QuestTargetType.GoTowerFloor ||
						qInfo.targetType == (byte)QuestTargetType.OwnGoldAmount) {
							if (qInfo.targetType == (byte)QuestTargetType.CharacterReachLevel) {
							qInfo.currentCount = (uint)avatar.currentLevel;
						} else if (qInfo.targetType == (byte)QuestTargetType.GoTowerFloor) {
							qInfo.currentCount = (uint)account.clearedTowersManager.getMaxClearedFloor();
						} else if (qInfo.targetType == (byte)QuestTargetType.OwnGoldAmount) {
							// The own-gold target is seeded with account gold.
							qInfo.currentCount = account.gold;
						}
						if (qInfo.target_value <= qInfo.currentCount) {
							qInfo.currentCount = qInfo.target_value;
						}
					} else {
						qInfo.currentCount = 0;
					}
					qInfo.isAccepted = true;

					if (qInfo.questType == (int)QuestType.JobQuest1) {
						Singleton<Account>.instance.activeAvatar.setJobLockState(JobUnlockState.AcceptFirst);
					}
					if (qInfo.questType == (int)QuestType.JobQuest2) {
						Singleton<Account>.instance.activeAvatar.setJobLockState(JobUnlockState.AcceptSecond);
					}
					if (qInfo.questType == (int)QuestType.JobQuest3) {
						Singleton<Account>.instance.activeAvatar.setJobLockState(JobUnlockState.AcceptThird);
					}
				}
			}
		}

		/// <summary>
		/// Only the first match is reset. A town quest keeps its endTime unless it has already
		/// passed, in which case it is pushed to the next hour; other types get DateTime.MinValue.
		/// Job quests roll the lock state back one step: tier 1 to NotAccepted, tier 2 to
		/// ClearFirst, tier 3 to ClearSecond.
		/// </summary>
		public void retiredQuest(DataCode.Value questCode)
		{
			foreach (var qInfo in _questList) {
				if (qInfo.questCode == questCode) {
					if (qInfo.questType == (int)QuestType.Town) {
						if (expiredTime(qInfo.endTime)) {
							qInfo.endTime = nextTheHour();
						}
					}
					else {
						qInfo.endTime = DateTime.MinValue;
					}
					qInfo.currentCount = 0;
					qInfo.isAccepted = false;

					if (qInfo.questType == (int)QuestType.JobQuest1) {
						Singleton<Account>.instance.activeAvatar.setJobLockState(JobUnlockState.NotAccepted);
					}
					if (qInfo.questType == (int)QuestType.JobQuest2) {
						Singleton<Account>.instance.activeAvatar.setJobLockState(JobUnlockState.ClearFirst);
					}
					if (qInfo.questType == (int)QuestType.JobQuest3) {
						Singleton<Account>.instance.activeAvatar.setJobLockState(JobUnlockState.ClearSecond);
					}
					break;
				}
			}
		}

		public void rewardedQuest(QuestClearResult result)
		{
			QuestInfo qInfo = getQuestInfo(result.questDataCode);
			// A challenge quest whose next code equals its own is reset in place as a repeat. A
			// different next code clears the current entry and adds the next one.
			if (qInfo.questType == (byte)QuestType.ChallengeQuest && DataCode.Value.Invalid != result.nextQuestDataCode) {
				if (qInfo.questCode == result.nextQuestDataCode) {
					qInfo.currentCount = 0;
					qInfo.isAccepted = true;
					qInfo.isCleared = false;
				} else {
					rewardedQuest(result.questDataCode);
					var nextQuestCode = result.nextQuestDataCode;
					addQuest(nextQuestCode);
					if (qInfo.targetType == (int)QuestTargetType.GoTowerFloor) {
						// reqUpdateQuestInfo only replaces existing entries, so addQuest has to
						// add the next quest before this call.
						reqUpdateQuestInfo(nextQuestCode);
					}
				}
			} else {
				// addQuest ignores an Invalid next code, so a quest without a follow-up is only
				// marked rewarded.
				rewardedQuest(result.questDataCode);
				addQuest(result.nextQuestDataCode);
			}
		}

		public void towerComplete(DataCode.Value towerCode)
		{
			// The tower clear count is added to. The GoTowerFloor update reads the account's
			// highest cleared floor in updatedQuestInfo, so the floor passed here does not set the
			// value.
			updatedQuestInfo(new QuestUpdateInfo(QuestTargetType.TowerClearCount, true, 1));

			var towerTemplate = BaseDataTable<TowerTable, TowerTemplate, DataCode.Value>.instance.getTemplate(towerCode);
			if (null != towerTemplate) {
				updatedQuestInfo(new QuestUpdateInfo(QuestTargetType.GoTowerFloor, false, (uint)towerTemplate.floor));
			}
		}

		/// <summary>
		/// Clearing a new list turns its hasNew flag false until addOrUpdateQuest records another
		/// first-seen Init quest.
		/// </summary>
		public void setIdentifiedNewTowns()
		{
			newTownQuests.Clear();
		}


		public void setIdentitiedNewChallenges()
		{
			newChallengeQuests.Clear();
		}

		public void setIdentitiedNewEvents()
		{
			newEventQuests.Clear();
		}

		/// <summary>
		/// Single-entry form of setList that does not clear the list first.
		/// </summary>
		public void updateQuest(QuestData data)
		{
			if (null == data) {
				return;
			}

			QuestInfo qInfo = data.getInfo();
			if (null == qInfo) {
				return;
			}

			if (DataCode.Value.Invalid == qInfo.questCode) {
				return;
			}

			if (false == addOrUpdateQuest(qInfo)) {
			}
		}

		/// <summary>
		/// True when any entry of the type is rewardable.
		/// </summary>
		public bool hasClearQuest(QuestType type)
		{
			for (int i = 0; i < _questList.Count; i++) {
				if (_questList[i].questType == (byte)type && _questList[i].isRewardable) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// With add set, adds at most one job quest, for the first tier enableJobQuest accepts.
		/// Otherwise removes the first entry of each job type.
		/// </summary>
		public void checkLocalAddableQuest(bool add) 
		{
			if (add) {
				if (enableJobQuest(QuestType.JobQuest1)) {
					if (!addOrUpdateQuest(getJobQuestInfo(QuestType.JobQuest1))) {
					}
				} else if (enableJobQuest(QuestType.JobQuest2)) {
					if (!addOrUpdateQuest(getJobQuestInfo(QuestType.JobQuest2))) {
					}
				} else if (enableJobQuest(QuestType.JobQuest3)) {
					if (!addOrUpdateQuest(getJobQuestInfo(QuestType.JobQuest3))) {
					}
				}
			} else {
				removeQuest(QuestType.JobQuest1);
				removeQuest(QuestType.JobQuest2);
				removeQuest(QuestType.JobQuest3);
			}
		}
	}
}
