/*
 * Keeps four families of supporter parties (normal, raid, total war and guild total war), each as
 * a working dictionary keyed by PartyType beside a saved snapshot with the same keys. A party
 * counts as changed when its working copy differs from its snapshot. Server data comes in through
 * setParties (fed by reqGetPartyAll) or reqGetTotalWarParty; these overwrite working parties and
 * then copy them into the snapshots. UI edits go through the update*Party methods, which touch
 * only the working copy until a save succeeds. For total war and guild total war, the manager also
 * builds and releases the fight info objects from the working parties.
 */
using Pelteto.Protocol;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pelteto
{
	/// <summary>
	/// 파티 데이터 매니저
	/// </summary>
	public class SupporterManager : Singleton<SupporterManager>
	{
		/// <summary>
		/// Working copy of the normal parties, edited by the UI. It is filled with one entry per
		/// normal PartyType in initNormalParties.
		/// </summary>
		private Dictionary<PartyType, NormalParty> _normalParties = new Dictionary<PartyType, NormalParty>(new PartyTypeComparer());
		/// <summary>
		/// Snapshot of the normal parties as last synced with the server. It must hold every key of
		/// _normalParties, because the change checks index it directly and a missing key would
		/// throw.
		/// </summary>
		private Dictionary<PartyType, NormalParty> _savedNormalParties = new Dictionary<PartyType, NormalParty>(new PartyTypeComparer());
		private Dictionary<PartyType, RaidParty> _raidParties = new Dictionary<PartyType, RaidParty>(new PartyTypeComparer());
		private Dictionary<PartyType, RaidParty> _savedRaidParties = new Dictionary<PartyType, RaidParty>(new PartyTypeComparer());
		private Dictionary<PartyType, RaidParty> _totalWarParties = new Dictionary<PartyType, RaidParty>(new PartyTypeComparer());
		private Dictionary<PartyType, RaidParty> _savedTotalWarParties = new Dictionary<PartyType, RaidParty>(new PartyTypeComparer());
		/// <summary>
		/// Stays null until setTargetList is called; reqGetEnemyTeamTotalwar falls back to a bot
		/// opponent while it is null.
		/// </summary>
		private List<TotalwarAccountInfo> _totalWarTargetList;
		private Dictionary<PartyType, RaidParty> _guildTotalWarParties = new Dictionary<PartyType, RaidParty>(new PartyTypeComparer());
		private Dictionary<PartyType, RaidParty> _savedGuildTotalWarParties = new Dictionary<PartyType, RaidParty>(new PartyTypeComparer());
		/// <summary>
		/// Becomes true after the first successful getTeamTotalwar, so later reqGetTotalWarParty
		/// calls skip the request. A failed save that did not time out resets it to force a reload.
		/// </summary>
		private bool isTotalWarPartyRequested;

		/// <summary>
		/// 현재 선택된 파티타입
		/// </summary>
		public PartyType selectedNormalPartyType { get; private set; }
		public Dictionary<PartyType, NormalParty> normalParties => _normalParties;
		/// <summary>
		/// 현재 파티의 첫번째 슬롯을 반환
		/// </summary>
		public Supporter mainSupporter => getNormalParty(selectedNormalPartyType).getMember(0);
		/// <summary>
		/// Slot index 1 of the selected normal party; it may be null if that slot is empty.
		/// </summary>
		public Supporter subSupporter => getNormalParty(selectedNormalPartyType).getMember(1);

		public PartyType selectedRaidPartyType { get; private set; }
		public Dictionary<PartyType, RaidParty> raidParties => _raidParties;

		public PartyType selectedTotalWarPartyType { get; private set; }
		public TotalWarUserInfo localTotalWarInfo { get; private set; }
		public TotalWarUserInfo targetTotalWarInfo { get; private set; }
		public List<TotalwarAccountInfo> totalWarTargetList => _totalWarTargetList;

		public GuildTotalWarUserInfo guildTotalWarUserInfo { get; private set; }
		public PartyType selectedGuildTotalWarPartyType { get; private set; }
			/// <summary>
			/// The dictionaries are filled before each init method calls its select method, so the
			/// change check inside selectNormalParty and selectRaidParty finds every key it
			/// indexes.
			/// </summary>
			public SupporterManager()
		{
			initNormalParties();
			initRaidParties();
			initTotalWarParties();
			initGuildTotalWarParties();
		}

		public void reqGetPartyAll()
		{
			// The false argument is passed through to getPartyAll unchanged.
			MonoSingleton<SessionManager>.instance.getPartyAll(Singleton<Account>.instance.id, false,
				(requestResultCode, value, retryCallback) =>
				{
					if (SessionManager.isOK(requestResultCode))
					{
						setParties(value.list);
					}
					else
					{
						MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback);
					}
				});
		}

		/// <summary>
		/// Each entry is routed by its type. The three checks are independent, so an entry matching
		/// several predicates is applied to each family, and one matching none is skipped.
		/// </summary>
		public void setParties(List<PartyInfo> partyInfoList)
		{
			for (int i = 0, count = partyInfoList.Count; i < count; i++)
			{
				if (PartyDef.isNormalParty(partyInfoList[i].partyType))
				{
					setNormalParty(partyInfoList[i]);
				}

				if (PartyDef.isRaidParty(partyInfoList[i].partyType))
				{
					setRaidParty(partyInfoList[i]);
				}

				if (PartyDef.isGuildTotalWarParty(partyInfoList[i].partyType))
				{
					setGuildTotalWarParty(partyInfoList[i]);
				}
			}
		}

		/// <summary>
		/// The changed check runs on the old selection before it is replaced, so reqSetParty saves
		/// the party being left, not the new one. The request is only started, and the selection
		/// switches without waiting for it.
		/// </summary>
		public void selectNormalParty(PartyType partyType, Action resetParty, string from)
		{
			if (isNormalPartyChanged(selectedNormalPartyType))
			{
				MonoSingleton<ContentManager>.instance.reqSetParty(selectedNormalPartyType, resetParty, from);
			}

			selectedNormalPartyType = partyType;
		}

		/// <summary>
		/// Changes only the working copy. isNormalPartyChanged stays true for this party until a
		/// save path copies it into the snapshot.
		/// </summary>
		public void updateNormalParty(int slot, DataCode.Value supporterId)
		{
			_normalParties[selectedNormalPartyType].setMember(slot, supporterId);
		}

		public void setNormalParty(PartyInfo partyInfo)
		{
			// Clearing first makes any slot missing from the server list end up empty instead of
			// keeping an old member.
			_normalParties[partyInfo.partyType].clearParty();
			List<PartyMemberInfo> supporters = partyInfo.supporters;
			for (int i = 0, count = supporters.Count; i < count; i++)
			{
				// Server slots are 1-based: slot 1 goes to member index 0.
				_normalParties[partyInfo.partyType].setMember(supporters[i].slot - 1, supporters[i].npcDataCode);
			}
			// Syncs the snapshot without logging, because logData defaults to false.
			updateNormalParties(partyInfo.partyType);
		}

		public NormalParty getCurrentNormalParty()
		{
			return _normalParties[selectedNormalPartyType];
		}

		public NormalParty getNormalParty(PartyType partyType)
		{
			return _normalParties[partyType];
		}

		public bool isNormalPartyMember(DataCode.Value value)
		{
			var enumerator = _normalParties.Keys.GetEnumerator();
			while (enumerator.MoveNext())
			{
				if (isNormalPartyGroupMember(enumerator.Current, value))
				{
					return true;
				}
			}

			return false;
		}

		public bool isNormalPartyChanged(PartyType partyType)
		{
			// Returns false for non-normal types instead of throwing on a missing key.
			if (!PartyDef.isNormalParty(partyType))
				return false;
			if (!_normalParties[partyType].equars(_savedNormalParties[partyType]))
				return true;
			return false;
		}

		public bool isNormalPartyChanged()
		{
			var enumerator = _normalParties.GetEnumerator();
			while (enumerator.MoveNext())
			{
				if (!enumerator.Current.Value.equars(_savedNormalParties[enumerator.Current.Key]))
					return true;
			}

			return false;
		}

		/// <summary>
		/// Copies one working normal party into its snapshot. It also builds a per-slot log
		/// comparing group codes rather than exact codes, so replacing a member with another code
		/// of the same group is not a difference. For example, if index 0 holds saved group 100 and
		/// current group 200, it appends " 1 : 100-&gt;200, " and sets isDiff. If partyType is not
		/// a key, nothing is copied.
		/// </summary>
		public void updateNormalParties(PartyType partyType, bool logData = false, string from = "")
		{

			var enumerator = _normalParties.GetEnumerator();

			var logStr = "";
			bool isDiff = false;
			while (enumerator.MoveNext())
			{
				var key = enumerator.Current.Key;
				var value = enumerator.Current.Value;
				if (partyType == key)
				{
					// The prefix is the raw enum value of the party type.
					logStr += $"[{(int)key}]";
					int i = 0, count = value.getMemberCodes().Length;
					while (i < count)
					{
						var currentCode = value.getMemberCode(i);
						var savedCode = NpcCode.getNpcGroupCode(_savedNormalParties[key].getMemberCode(i));
						var currentGroupCode = NpcCode.getNpcGroupCode(currentCode);
						if (savedCode != currentGroupCode)
						{
							isDiff = true;
							logStr += $" {(i + 1)} : {savedCode}->{currentGroupCode}, ";
						}						
						else
						{
							logStr += $" {(i + 1)} : {currentGroupCode}, ";
						}					
						i++;
					}
					// The copy must come after the comparison; copying first would make every slot
					// equal and isDiff would never be set.
					_savedNormalParties[key].copyFrom(value);
					break;
				}
			}
			// Reports to the server only when the caller asked for logging and at least one slot
			// changed group.
			if (logData && isDiff)
			{
				var content = logStr + " " + from;
				var category = "일반 파티";
				Debug.Log($"<color=#00ffff>{Singleton<Account>.instance.id} {content} {category}</color>");
				// The callback is empty, so the result of the report is ignored.
				MonoSingleton<SessionManager>.instance.sendError(Singleton<Account>.instance.id, content, category, (requestResultCode, value, retryCallback) => { });
			}
		}

		private void initNormalParties()
		{
			// Builds one working and one saved party for each enum value from NormalParty1 up to,
			// but not including, NormalPartyBoundary.
			for (PartyType type = PartyType.NormalParty1; type < PartyType.NormalPartyBoundary; type++)
			{
				_normalParties.Add(type, new NormalParty());
				_savedNormalParties.Add(type, new NormalParty());
			}
			selectNormalParty(PartyType.NormalParty1, null, "init");
		}

		private bool isNormalPartyGroupMember(PartyType group, DataCode.Value value)
		{
			return _normalParties[group].isMember(value);
		}

		//RAID

		public void selectRaidParty(PartyType partyType, Action resetParty, string from)
		{
			// Same ordering as selectNormalParty: the party being left is saved before the
			// selection moves.
			if (isRaidPartyChanged(selectedRaidPartyType))
			{
				MonoSingleton<ContentManager>.instance.reqSetParty(selectedRaidPartyType, resetParty, from);
			}

			selectedRaidPartyType = partyType;
		}

		public void updateRaidParty(int slot, DataCode.Value supporterId)
		{
			_raidParties[selectedRaidPartyType].setMember(slot, supporterId);
		}

		/// <summary>
		/// Same steps as setNormalParty for raid parties: clear, map 1-based slots, then sync this
		/// party's snapshot.
		/// </summary>
		public void setRaidParty(PartyInfo partyInfo)
		{
			_raidParties[partyInfo.partyType].clearParty();
			List<PartyMemberInfo> supporters = partyInfo.supporters;
			for (int i = 0, count = supporters.Count; i < count; i++)
			{
				_raidParties[partyInfo.partyType].setMember(supporters[i].slot - 1, supporters[i].npcDataCode);
			}
			updateRaidParties(partyInfo.partyType);
		}

		public bool isRaidPartyMember(DataCode.Value value)
		{
			var enumerator = _raidParties.Keys.GetEnumerator();
			while (enumerator.MoveNext())
			{
				if (isRaidPartyGroupMember(enumerator.Current, value))
				{
					return true;
				}
			}

			return false;
		}

		public RaidParty getCurrentRaidParty()
		{
			return _raidParties[selectedRaidPartyType];
		}

		public RaidParty getRaidParty(PartyType partyType)
		{
			return _raidParties[partyType];
		}

		public bool isRaidPartyChanged(PartyType partyType)
		{
			// Unlike the normal check, this guards with ContainsKey, so any type without a raid
			// entry returns false.
			if (!_raidParties.ContainsKey(partyType))
				return false;
			if (!_raidParties[partyType].equars(_savedRaidParties[partyType]))
				return true;
			return false;
		}

		public bool isRaidPartyChanged()
		{
			var enumerator = _raidParties.GetEnumerator();
			while (enumerator.MoveNext())
			{
				if (!enumerator.Current.Value.equars(_savedRaidParties[enumerator.Current.Key]))
				{
					return true;
				}
			}
			return false;
		}

		public void updateRaidParties(PartyType partyType, bool logData = false, string from = "")
		{
			var enumerator = _raidParties.GetEnumerator();
						
			var logStr = "";
			bool isDiff = false;
			while (enumerator.MoveNext())
			{
				var key = enumerator.Current.Key;
				var value = enumerator.Current.Value;
				if (partyType == key)
				{
					// Shifts the number so that RaidParty1 is logged as [1].
					logStr += $"[{(int)key - (int)PartyType.RaidParty1 + 1}]";
					int i = 0, count = value.getMemberCodes().Length;
					while (i < count)
					{
						var currentCode = value.getMemberCode(i);
						var savedCode = NpcCode.getNpcGroupCode(_savedRaidParties[key].getMemberCode(i));
						var currentGroupCode = NpcCode.getNpcGroupCode(currentCode);
						if (savedCode != currentGroupCode)
						{
							isDiff = true;
							logStr += $" {(i + 1)} : {savedCode}->{currentGroupCode}, ";
						}						
						else
						{
							logStr += $" {(i + 1)} : {currentGroupCode}, ";
						}					
						i++;
					}
					_savedRaidParties[key].copyFrom(value);
					break;
				}
			}
			if (logData && isDiff)
			{
				var content = logStr + " " + from;
				var category = "레이드 파티";
				Debug.Log($"<color=#00ffff>{Singleton<Account>.instance.id} {content} {category}</color>");
				MonoSingleton<SessionManager>.instance.sendError(Singleton<Account>.instance.id, content, category, (requestResultCode, value, retryCallback) => { });
			}
		}

		private void initRaidParties()
		{
			// One working and one saved raid party for each type from RaidParty1 up to, but not
			// including, RaidPartyBoundary.
			for (PartyType type = PartyType.RaidParty1; type < PartyType.RaidPartyBoundary; type++)
			{
				_raidParties.Add(type, new RaidParty());
				_savedRaidParties.Add(type, new RaidParty());
			}
			selectRaidParty(PartyType.RaidParty1, null, "init");
		}

		private bool isRaidPartyGroupMember(PartyType group, DataCode.Value value)
		{
			return _raidParties[group].isMember(value);
		}

		//TOTALWAR

		public void selectTotalWarParty(PartyType partyType)
		{
			// Unlike normal and raid selection, this sends no save request.
			selectedTotalWarPartyType = partyType;
		}

		public bool isTotalWarPartyMember(DataCode.Value value)
		{
			var enumerator = _totalWarParties.GetEnumerator();
			while (enumerator.MoveNext())
			{
				if (isTotalWarPartyGroupMember(enumerator.Current.Key, value))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Skips the given party, so this reports whether the supporter is already placed in one of
		/// the other total war parties.
		/// </summary>
		public bool isAnotherTotalWarPartyMember(PartyType partyType, DataCode.Value value)
		{
			var enumerator = _totalWarParties.GetEnumerator();
			while (enumerator.MoveNext())
			{
				if (enumerator.Current.Key == partyType)
				{
					continue;
				}
				else if (isTotalWarPartyGroupMember(enumerator.Current.Key, value))
				{
					return true;
				}
			}

			return false;
		}

		public bool isTotalWarPartyChanged()
		{
			var enumerator = _totalWarParties.GetEnumerator();
			while (enumerator.MoveNext())
			{
				if (!enumerator.Current.Value.equars(_savedTotalWarParties[enumerator.Current.Key]))
				{
					return true;
				}
			}
			return false;
		}

		public RaidParty getCurrentTotalWarParty()
		{
			return _totalWarParties[selectedTotalWarPartyType];
		}

		/// <summary>
		/// The argument is a PartyType key despite its name.
		/// </summary>
		public RaidParty getTotalWarParty(PartyType groupIndex)
		{
			return _totalWarParties[groupIndex];
		}

		/// <summary>
		/// Removes the supporter from every total war party, wherever it sits.
		/// </summary>
		public void removeTotalWarPartyMember(DataCode.Value supporterCode)
		{
			var enumerator = _totalWarParties.GetEnumerator();
			while (enumerator.MoveNext())
			{
				enumerator.Current.Value.removeMember(supporterCode);
			}
		}

		public PartyType getTotalWarPartyType(DataCode.Value supporterCode)
		{
			var enumerator = _totalWarParties.GetEnumerator();
			while (enumerator.MoveNext())
			{
				if (enumerator.Current.Value.isMember(supporterCode))
				{
					return enumerator.Current.Key;
				}
			}

			// Returns the boundary value as a "not in any party" result.
			return PartyType.TotalWarBoundary;
		}

		/// <summary>
		/// Swaps the party objects between the two keys in the working dictionary only. The
		/// snapshots stay in place, so a swap of differing parties makes isTotalWarPartyChanged
		/// report true.
		/// </summary>
		public void swapTotalWarParty(PartyType party1, PartyType party2)
		{
			RaidParty temp = _totalWarParties[party1];
			_totalWarParties[party1] = _totalWarParties[party2];
			_totalWarParties[party2] = temp;
		}

		/// <summary>
		/// The result is true only when no slot in any total war party is null.
		/// </summary>
		public bool isTotalWarPartyFull()
		{
			var enumerator = _totalWarParties.GetEnumerator();
			while (enumerator.MoveNext())
			{

				var members = enumerator.Current.Value.getMembers();
				for (int i = 0, count = members.Length; i < count; i++)
				{
					if (members[i] == null)
					{
						return false;
					}
				}
			}		

			return true;
		}

		public PartyType getTotalWarPartyIsNotFull()
		{
			var enumerator = _totalWarParties.GetEnumerator();
			while (enumerator.MoveNext())
			{
				var members = enumerator.Current.Value.getMembers();
				for (int i = 0, count = members.Length; i < count; i++)
				{
					if (members[i] == null)
					{
						return enumerator.Current.Key;
					}
				}
			}

			// Falls back to TotalWarParty1 when every party is full, so the result alone does not
			// show that a gap exists; isTotalWarPartyFull tells the two cases apart.
			return PartyType.TotalWarParty1;
		}

		public void reqSaveTotalWarParty(Action callback = null)
		{
			// A save requires every slot filled, because getTotalWarTeamInfo reads fields of every
			// member. When it returns here, the callback is not invoked.
			if (!isTotalWarPartyFull())
			{
				return;
			}
			MonoSingleton<SessionManager>.instance.saveTeamTotalwar(Singleton<Account>.instance.id,
				getTotalWarTeamInfo(PartyType.TotalWarParty1), getTotalWarTeamInfo(PartyType.TotalWarParty2), getTotalWarTeamInfo(PartyType.TotalWarParty3),
				(requestResultCode, value, retryCallback) =>
				{
					if (SessionManager.isOK(requestResultCode))
					{
						// On success the snapshots take the working parties, then the callback
						// runs.
						updateTotalWarParties();
						callback?.Invoke();
					}
					else
					{
						MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback);

						// Unless the request timed out, the flag is cleared and the parties are
						// reloaded from the server, which overwrites the unsaved edits. The
						// callback is forwarded so it runs after the reload.
						if (!MonoSingleton<SessionManager>.instance.isTimedOut(requestResultCode.state))
						{
							isTotalWarPartyRequested = false;
							reqGetTotalWarParty(callback);
						}					
					}
				});
		}

		/// <summary>
		/// Builds one server entry per slot from the working party. The skill level is 1 when a
		/// member has no active skill.
		/// </summary>
		public TotalwarTeamInfo getTotalWarTeamInfo(PartyType partyType)
		{
			TotalwarTeamInfo totalwarTeamInfo = new TotalwarTeamInfo();
			totalwarTeamInfo.teamInfo = new List<TotalwarSupporterInfo>();
			var members = _totalWarParties[partyType].getMembers();
			for (int i = 0, count = members.Length; i < count; i++)
			{
				TotalwarSupporterInfo totalWarSupporterInfo = new TotalwarSupporterInfo();
				totalWarSupporterInfo.supporterId = members[i].supporterId;
				totalWarSupporterInfo.grade = members[i].groupIndex;
				totalWarSupporterInfo.lv = members[i].currentLevel;
				totalWarSupporterInfo.skillLevel = (short)(members[i].activeSkill != null ? members[i].activeSkill.level : 1);
				totalwarTeamInfo.teamInfo.Add(totalWarSupporterInfo);
			}

			return totalwarTeamInfo;
		}

		/// <summary>
		/// 통합대전 내 파티 요청
		/// </summary>
		public void reqGetTotalWarParty(Action callback)
		{
			// Once a load has succeeded, no request is sent and the callback runs immediately.
			if (isTotalWarPartyRequested)
			{
				callback?.Invoke();
				return;
			}

			MonoSingleton<SessionManager>.instance.getTeamTotalwar(Singleton<Account>.instance.id,
				(requestResultCode, value, retryCallback) =>
				{
					if (SessionManager.isOK(requestResultCode))
					{
						isTotalWarPartyRequested = true;
						// The parties are applied only when the response is present and its result
						// is 1. Otherwise they keep their current members, but the flag is still
						// set.
						if (value != null && value.result == 1)
						{
							setTotalWarParty(value.info);
						}
					}
					else
					{
						MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback);
					}

					// Runs after both success and failure.
					callback?.Invoke();
				});
		}

		/// <summary>
		/// index selects the opponent in the target list and is also passed on as the difficulty
		/// byte.
		/// </summary>
		public void reqGetEnemyTeamTotalwar(int index, Action callback)
		{
			// With no target list or no entry at index, a bot opponent is used instead.
			if (_totalWarTargetList == null || _totalWarTargetList[index] == null)
			{
				setTotalWarBotGroup((byte)index);
				callback?.Invoke();
				return;
			}

			TotalwarAccountInfo accountInfo = _totalWarTargetList[index];
			AccountId targetId = (AccountId)accountInfo.accountId;
			// The request is skipped when this target account is already loaded.
			if (targetTotalWarInfo != null && targetTotalWarInfo.asAccountId == targetId)
			{
				callback?.Invoke();
				return;
			}

			MonoSingleton<SessionManager>.instance.getEnemyTeamTotalwar(Singleton<Account>.instance.id, targetId,
				(requestResultCode, value, retryCallback) =>
				{
					if (SessionManager.isOK(requestResultCode))
					{
						// A response for a different account is dropped, and the callback does not
						// run.
						if (value == null || targetId != value.accountId)
						{
							return;
						}

						setTotalWarOtherUserGroup((byte)index, accountInfo, value);
						callback?.Invoke();
					}
					else
					{
						MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback);
					}
				});
		}

		public void setTargetList(List<TotalwarAccountInfo> targetList)
		{
			_totalWarTargetList = targetList;
		}

		/// <summary>
		/// Reuses the existing info object if there is one, and fills it from the working parties
		/// rather than the snapshots.
		/// </summary>
		public void setLocalTotalWarGroupToFight()
		{
			if (localTotalWarInfo == null)
			{
				localTotalWarInfo = new TotalWarUserInfo();
			}
			localTotalWarInfo.setTotalWarLocalUserInfo(_totalWarParties);
		}

		/// <summary>
		/// Clears the teams of both the local and the target info before dropping the references,
		/// so the next fight rebuilds them.
		/// </summary>
		public void releaseTotalWarGroup()
		{
			if (localTotalWarInfo != null)
			{
				localTotalWarInfo.clearTeams();
				localTotalWarInfo = null;
			}

			if (targetTotalWarInfo != null)
			{
				targetTotalWarInfo.clearTeams();
				targetTotalWarInfo = null;
			}
		}

		/// <summary>
		/// Changes only the working copy; reqSaveTotalWarParty later syncs the snapshots.
		/// </summary>
		public void updateTotalWarParty(PartyType partyType, int slot, DataCode.Value supporterId)
		{
			_totalWarParties[partyType].setMember(slot, supporterId);
		}

		private void updateTotalWarParties()
		{
			var enumerator = _totalWarParties.GetEnumerator();
			while (enumerator.MoveNext())
			{
				_savedTotalWarParties[enumerator.Current.Key].copyFrom(enumerator.Current.Value);
			}
		}

		private void setTotalWarOtherUserGroup(byte difficulty, TotalwarAccountInfo accountInfo, TotalwarInfo totalWarInfo)
		{
			if (targetTotalWarInfo == null)
			{
				targetTotalWarInfo = new TotalWarUserInfo();
			}
			targetTotalWarInfo.setTotalWarOtherUserInfo(difficulty, accountInfo, totalWarInfo);
		}

		private void setTotalWarBotGroup(byte difficulty)
		{
			if (targetTotalWarInfo == null)
			{
				targetTotalWarInfo = new TotalWarUserInfo();
			}

			targetTotalWarInfo.setBotInfo(difficulty);
		}

		private void setTotalWarParty(TotalwarInfo totalWarInfo)
		{
			// A missing supporter list leaves the parties unchanged.
			if (totalWarInfo.supporters == null)
				return;

			setTotalWarSupporters(totalWarInfo.supporters);
		}

		/// <summary>
		/// List position i maps to TotalWarParty1 + i, so the third team fills TotalWarParty1 + 2.
		/// Parties are not cleared first, so slots beyond a team's count keep their earlier
		/// members.
		/// </summary>
		private void setTotalWarSupporters(List<TotalwarTeamInfo> supporters)
		{
			for (int i = 0, count = supporters.Count; i < count; i++)
			{
				int index = i + (int)PartyType.TotalWarParty1;
				setTotalWarSupporter((PartyType)index, supporters[i].teamInfo);			
			}
			updateTotalWarParties();
		}

		private void setTotalWarSupporter(PartyType index, List<TotalwarSupporterInfo> teamInfo)
		{
			for (int i = 0, count = teamInfo.Count; i < count; i++)
			{
				_totalWarParties[index].setMember(i, searchSupporterCode(teamInfo[i]));
			}
		}

		private DataCode.Value searchSupporterCode(TotalwarSupporterInfo totalWarSupporterInfo)
		{
			// The server entry stores the group code, and findNpcCodeByGroupCode turns it back
			// into this account's code for that group.
			DataCode.Value npcValue = Singleton<Account>.instance.findNpcCodeByGroupCode(totalWarSupporterInfo.supporterId);
			return npcValue;
		}

		private bool isTotalWarPartyGroupMember(PartyType partyType, DataCode.Value value)
		{
			return _totalWarParties[partyType].isMember(value);
		}


		private void initTotalWarParties()
		{
			// One working and one saved party for each type from TotalWarParty1 up to, but not
			// including, TotalWarBoundary.
			for (PartyType type = PartyType.TotalWarParty1; type < PartyType.TotalWarBoundary; type++)
			{
				_totalWarParties.Add(type, new RaidParty());
				_savedTotalWarParties.Add(type, new RaidParty());
			}
			selectTotalWarParty(PartyType.TotalWarParty1);
		}

		//GUILD TOTALWAR
		public void selectGuildTotalWarParty(PartyType partyType)
		{
			selectedGuildTotalWarPartyType = partyType;
		}

		public bool isGuildTotarWarPartyMember(DataCode.Value value)
		{
			var enumerator = _guildTotalWarParties.GetEnumerator();
			while (enumerator.MoveNext())
			{
				if (isGuildTotalWarPartyGroupMember(enumerator.Current.Key, value))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Skips the given party, so this reports whether the supporter is already in another guild
		/// party.
		/// </summary>
		public bool isAnotherGuildTotalWarPartyMember(PartyType partyType, DataCode.Value value)
		{
			var enumerator = _guildTotalWarParties.GetEnumerator();
			while (enumerator.MoveNext())
			{
				if (enumerator.Current.Key == partyType)
				{
					continue;
				}
				else if (isGuildTotalWarPartyGroupMember(enumerator.Current.Key, value))
				{
					return true;
				}
			}

			return false;
		}

		public bool isGuildTotalWarPartyChanged()
		{
			var enumerator = _guildTotalWarParties.GetEnumerator();
			while (enumerator.MoveNext())
			{
				if (!enumerator.Current.Value.equars(_savedGuildTotalWarParties[enumerator.Current.Key]))
				{
					return true;
				}
			}
			return false;
		}

		public RaidParty getCurrentGuildTotalWarParty()
		{
			return _guildTotalWarParties[selectedGuildTotalWarPartyType];
		}

		public RaidParty getGuildTotalWarParty(PartyType partyType)
		{
			return _guildTotalWarParties[partyType];
		}

		public void removeGuildTotalWarPartyMember(DataCode.Value supporterCode)
		{
			var enumerator = _guildTotalWarParties.GetEnumerator();
			while (enumerator.MoveNext())
			{
				enumerator.Current.Value.removeMember(supporterCode);
			}
		}

		public PartyType getGuildTotalWarPartyType(DataCode.Value supporterCode)
		{
			var enumerator = _guildTotalWarParties.GetEnumerator();
			while (enumerator.MoveNext())
			{
				if (enumerator.Current.Value.isMember(supporterCode))
				{
					return enumerator.Current.Key;
				}
			}

			// Returns the boundary value when the supporter is in no guild party.
			return PartyType.GuildTotalWarBoundary;
		}

		/// <summary>
		/// Swaps the party objects between the two keys in the working dictionary only; the
		/// snapshots are not swapped.
		/// </summary>
		public void swapGuildTotalWarParty(PartyType party1, PartyType party2)
		{
			RaidParty temp = _guildTotalWarParties[party1];
			_guildTotalWarParties[party1] = _guildTotalWarParties[party2];
			_guildTotalWarParties[party2] = temp;
		}

		public void setGuildTotalWarGroupToFight()
		{
			if (guildTotalWarUserInfo == null)
			{
				guildTotalWarUserInfo = new GuildTotalWarUserInfo();
			}
			// Fills the fight info from the working guild parties, reusing the existing object if
			// there is one.
			guildTotalWarUserInfo.setGuildTotalWarUserInfo(_guildTotalWarParties);
		}

		public void releaseGuildTotalWarGroup()
		{
			if (guildTotalWarUserInfo != null)
			{
				guildTotalWarUserInfo.clearTeams();
				guildTotalWarUserInfo = null;
			}
		}

		/// <summary>
		/// The result is true only when every slot in every guild party is null.
		/// </summary>
		public bool isGuildTotalWarPartyEmpty()
		{
			var enumerator = _guildTotalWarParties.GetEnumerator();
			while (enumerator.MoveNext())
			{
				var members = enumerator.Current.Value.getMembers();
				for (int i = 0, count = members.Length; i < count; i++)
				{
					if (members[i] != null)
					{
						return false;
					}
				}
			}
			return true;
		}

		public void reqSaveGuildTotalWarParty(Action callback = null)
		{
			// Sends all three working guild parties, without the fullness check used by
			// reqSaveTotalWarParty.
			MonoSingleton<SessionManager>.instance.setGuildTotalWarTeam(Singleton<Account>.instance.id,
				PartyType.GuildTotalWarParty1, _guildTotalWarParties[PartyType.GuildTotalWarParty1],
				_guildTotalWarParties[PartyType.GuildTotalWarParty2], _guildTotalWarParties[PartyType.GuildTotalWarParty3],
				(requestResultCode, value, retryCallback) =>
				{
					if (SessionManager.isOK(requestResultCode))
					{
						updateGuildTotalWarParties();
						callback?.Invoke();
					}
					else
					{
						MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback);
						// After a failure the full party list is reloaded; setParties then
						// overwrites the guild parties and their snapshots with server data, and
						// the callback is not run.
						Singleton<SupporterManager>.instance.reqGetPartyAll();
					}
				});
		}

		public void updateGuildTotalWarParty(PartyType partyType, int slot, DataCode.Value supporterId)
		{
			_guildTotalWarParties[partyType].setMember(slot, supporterId);
		}

		private void updateGuildTotalWarParties()
		{
			var enumerator = _guildTotalWarParties.GetEnumerator();
			while (enumerator.MoveNext())
			{
				_savedGuildTotalWarParties[enumerator.Current.Key].copyFrom(enumerator.Current.Value);
			}
		}

		private bool isGuildTotalWarPartyGroupMember(PartyType partyType, DataCode.Value value)
		{
			return _guildTotalWarParties[partyType].isMember(value);
		}

		private void initGuildTotalWarParties()
		{
			for (PartyType type = PartyType.GuildTotalWarParty1; type < PartyType.GuildTotalWarBoundary; type++)
			{
				_guildTotalWarParties.Add(type, new RaidParty());
				_savedGuildTotalWarParties.Add(type, new RaidParty());
			}
			selectGuildTotalWarParty(PartyType.GuildTotalWarParty1);
		}

		/// <summary>
		/// Same steps as setNormalParty, except that afterwards every guild party's snapshot is
		/// synced, not only this one.
		/// </summary>
		private void setGuildTotalWarParty(PartyInfo partyInfo)
		{
			_guildTotalWarParties[partyInfo.partyType].clearParty();
			List<PartyMemberInfo> supporters = partyInfo.supporters;
			for (int i = 0, count = supporters.Count; i < count; i++)
			{
				_guildTotalWarParties[partyInfo.partyType].setMember(supporters[i].slot - 1, supporters[i].npcDataCode);
			}
			updateGuildTotalWarParties();
		}
	}
}
