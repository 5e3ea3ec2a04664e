/*
 * Holds one guild's client-side cache: the guild info record plus member, history and attendance
 * lists that stay null until their setter first runs, and that resetGuild returns to null. Server
 * results flow in through the set and add methods, which merge or replace the lists, and lookups
 * such as findGuildMember and hasAttendanceReward scan them linearly. The guild-hall upgrade and
 * campfire methods map an event type to a hall object and update the guild info. They then redraw
 * that object only when the square manager is showing the guild hall and no dialog is open.
 */
using Pelteto.Protocol;
using System;
using System.Collections.Generic;
namespace Pelteto {
    public class Guild {
        /// <summary>
        /// Set by the constructor and dropped by resetGuild; of the members here, only isValid and
        /// setGuildMark check it for null before use.
        /// </summary>
        private GuildInfo _guildInfo;
        /// <summary>
        /// Null until setGuildMembers first runs; the merge, lookup, add and remove methods all
        /// match entries by accountId.
        /// </summary>
        public List<GuildMemberInfo> guildMembers;
        /// <summary>
        /// Null until setGuildHistory or addGuildHistory runs; entries are unique by idx because
        /// every insertion goes through addGuildHistory's duplicate check.
        /// </summary>
        public List<GuildHistory> guildHistories;
        /// <summary>
        /// Replaced as a whole by setAttandance; hasAttendanceReward and updateAttendanceTime
        /// search it by accountId.
        /// </summary>
        public List<GuildAttendanceInfo> guildAttendanceList;
        #region 초기화 & 해제
        public Guild(GuildInfo guildInfo) {
            _guildInfo = guildInfo;
        }
        public int guildId {
            get { return _guildInfo.guildId; }
        }
        public GuildInfo guildInfo {
            get { return _guildInfo; }
        }
        /// <summary>
        /// False after resetGuild, or when the info record itself reports invalid.
        /// </summary>
        public bool isValid {
            get { return _guildInfo != null && _guildInfo.isValid(); }
        }
        /// <summary>
        /// The info record is reset before the reference is dropped, and each list is cleared and
        /// then nulled, so the next setter call creates a fresh list.
        /// </summary>
        public void resetGuild() {
            if (null != _guildInfo) {
                _guildInfo.resetGuildInfo();
                _guildInfo = null;
            }

            if (null != guildMembers) {
                guildMembers.Clear();
                guildMembers = null;
            }

            if (null != guildHistories) {
                guildHistories.Clear();
                guildHistories = null;
            }

            if (null != guildAttendanceList) {
                guildAttendanceList.Clear();
                guildAttendanceList = null;
            }
        }

        #endregion

        #region 길드 정보 캐쉬
        /// <summary>
        /// The first call copies the input. Later calls merge by accountId: a match is replaced at
        /// its existing position, an unknown member is appended, and cached members missing from
        /// the input are kept. Example: cached [A, B] with input [B', C] gives [A, B', C].
        /// </summary>
        public void setGuildMembers(List<GuildMemberInfo> members) {
            if (null == guildMembers) {
                guildMembers = new List<GuildMemberInfo>();
                guildMembers.AddRange(members);
            } else {
                for (int nSrcIndex = 0; nSrcIndex < members.Count; nSrcIndex++) {
                    GuildMemberInfo srcInfo = members[nSrcIndex];
                    bool isSame = false;
                    for (int nDestIndex = 0; nDestIndex < guildMembers.Count; nDestIndex++) {
                        GuildMemberInfo destInfo = guildMembers[nDestIndex];
                        if (destInfo.accountId == srcInfo.accountId) {
                            guildMembers[nDestIndex] = srcInfo;
                            isSame = true;
                            break;
                        }
                    }
                    if (!isSame) {
                        guildMembers.Add(srcInfo);
                    }
                }
            }
        }

        /// <summary>
        /// Clears the cache and then reuses addGuildHistory, so a full reload gets the same type
        /// filter and idx duplicate check as an incremental add.
        /// </summary>
        public void setGuildHistory(List<GuildHistory> histories) {
            if (null == guildHistories)
                guildHistories = new List<GuildHistory>();

            guildHistories.Clear();

            addGuildHistory(histories);
        }

        public void addGuildHistory(List<GuildHistory> histories) {
            if (null == guildHistories)
                guildHistories = new List<GuildHistory>();
            for (int i = 0; i < histories.Count; i++) {
                GuildHistory info = histories[i];
                // Apply-type and point changes are never cached, and an entry whose idx is already
                // present is skipped. Accepted entries are added as the loop runs, so a repeated
                // idx within the same batch is dropped too.
                if (info.historyType == GuildHistory.HistoryType.changeApplyType ||
                    info.historyType == GuildHistory.HistoryType.changePoint ||
                    isInGuildHistory(info))
                    continue;
                guildHistories.Add(info);
            }
        }

        /// <summary>
        /// The cache becomes a new list filled from the input, so later adds or removes on the
        /// caller's list do not change it.
        /// </summary>
        public void setAttandance(List<GuildAttendanceInfo> attendanceList) {
            if (null == guildAttendanceList)
                guildAttendanceList = new List<GuildAttendanceInfo>();
            guildAttendanceList.Clear();
            guildAttendanceList.AddRange(attendanceList);
        }

        /// <summary>
        /// Does nothing once the guild has been reset.
        /// </summary>
        public void setGuildMark(string newMarkName) {
            if (null == _guildInfo)
                return;
            _guildInfo.guildEmblem = newMarkName;
        }

        #endregion
        /// <summary>
        /// Returns the first member with this accountId, or null when the list is unset, empty or
        /// has no match.
        /// </summary>
        public GuildMemberInfo findGuildMember(AccountId id) {
            if (null == guildMembers || 0 >= guildMembers.Count)
                return null;
            for (int i = 0; i < guildMembers.Count; i++) {
                if (guildMembers[i].accountId == id)
                    return guildMembers[i];
            }

            return null;
        }

        /// <summary>
        /// Removes only the first entry with this accountId and returns at once when the list is
        /// unset or empty.
        /// </summary>
        public void removeFromGuildMember(AccountId id) {
            List<GuildMemberInfo> members = guildMembers;
            if (null == members || 0 >= members.Count)
                return;
            for (int i = 0; i < members.Count; i++) {
                if (members[i].accountId == id) {
                    members.RemoveAt(i);
                    return;
                }
            }
        }

        /// <summary>
        /// Appends the member unless one with the same accountId is already cached; relies on
        /// setGuildMembers having created the list.
        /// </summary>
        public void addToGuildMember(GuildMemberInfo info) {
            for (int i = 0; i < guildMembers.Count; i++) {
                if (guildMembers[i].accountId == info.accountId)
                    return;
            }

            guildMembers.Add(info);
        }

        /// <summary>
        /// Master delegation sets the master id, and sets the master name only when a non-empty
        /// nickname is given, so an empty name keeps the old one. SubManager sets the sub-master
        /// id. Any other type changes nothing.
        /// </summary>
        public void delegateGuildManager(DialogGuildManagingPopup.DelegationType targetType, AccountId id, string masterNickName = "") {
            if (DialogGuildManagingPopup.DelegationType.Master == targetType) {
                _guildInfo.master = id;
                if (!string.IsNullOrEmpty(masterNickName)) {
                    _guildInfo.masterName = masterNickName;
                }
            } else if (DialogGuildManagingPopup.DelegationType.SubManager == targetType) {
                _guildInfo.subMaster = id;
            }
        }

        /// <summary>
        /// Clears the chosen manager slot by writing AccountId.invalid; other types are ignored.
        /// </summary>
        public void dismissalGuildManager(DialogGuildManagingPopup.DelegationType targetType) {
            if (DialogGuildManagingPopup.DelegationType.Master == targetType) {
                _guildInfo.master = AccountId.invalid;
            } else if (DialogGuildManagingPopup.DelegationType.SubManager == targetType) {
                _guildInfo.subMaster = AccountId.invalid;
            }
        }

        /// <summary>
        /// 현재 시간 기준으로 출석 보상을 받을 수 있는지 여부
        /// true 라면 보상을 반드시 받아야 한다!
        /// true && 이미 출석 보상을 받았다 -> 계정 레이어까지 오지 않음
        /// true && 아직 보상을 받지 않은 경우 -> 길드 보상을 받겠단 패킷 전송
        /// false && 보상을 이미 받은 경우 -> 스킬 차감
        /// feale && 아직 보상을 받지 않은 경우 -> 알림창 혹은 씬 이동을 했을 때 호출 될 수 있다.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool hasAttendanceReward(AccountId id) {
            // Starts from the current server time, so an account with no attendance entry counts
            // as rewarded today and the method returns false for it.
            DateTime lastRewardDate = TimeManager.serverTime;
            // 현재 캐쉬된 출석 정보와 비교
            for (int i = 0; i < guildAttendanceList.Count; i++) {
                GuildAttendanceInfo info = guildAttendanceList[i];
                if (info.accountId == id) {
                    // Only the first entry for the account is used.
                    lastRewardDate = info.rewardRecvDate;
                    break;
                }
            }

            // 해당 아이디의 출석 보상 날짜가
            // 오늘 날짜 기준으로 00시 00분으로 넘어갔는데
            // 보상이 없다면 출석 보상을 해줘야 한다.
            return !DateTimeUtil.isToDay(lastRewardDate);
        }

        /// <summary>
        /// 출석 보상시 아이디의 출석 시간을 갱신 한다.
        /// </summary>
        /// <param name="id"></param>
        public void updateAttendanceTime(AccountId id) {
            // This is a no-op when the list is unset or empty, or when it lacks the account.
            // Otherwise only the first matching entry is stamped with the server's UTC time.
            if (null == guildAttendanceList || 0 >= guildAttendanceList.Count)
                return;
            for (int i = 0; i < guildAttendanceList.Count; i++) {
                if (guildAttendanceList[i].accountId == id) {
                    guildAttendanceList[i].rewardRecvDateUTC = TimeManager.serverTimeUTC;
                    break;
                }
            }
        }

        public void changeNotice(string newNotice) {
            guildInfo.notice = newNotice;
        }

        public void changeIntroduction(string newIntroduction) {
            guildInfo.introduction = newIntroduction;
        }

        /// <summary>
        /// The byte is stored as the guild's apply type without any range check here.
        /// </summary>
        public void setAcceptType(byte currType) {
            guildInfo.applyType = currType;
        }

        /// <summary>
        /// Each of the seven upgrade-complete history types picks one hall object; any other type
        /// leaves Invalid.
        /// </summary>
        public void upgradeGuildItemComplete(GuildHistory.HistoryType historyType, int level) {
            GuildHallItemType objectType = GuildHallItemType.Invalid;
            if (historyType == GuildHistory.HistoryType.upgradeGuildHallComplete) {
                objectType = GuildHallItemType.GuildHall;
            } else if (historyType == GuildHistory.HistoryType.upgradeCampfireComplete) {
                objectType = GuildHallItemType.BonFire;
            } else if (historyType == GuildHistory.HistoryType.upgradeFirewoodComplete) {
                objectType = GuildHallItemType.FireWood;
            } else if (historyType == GuildHistory.HistoryType.upgradeOrbComplete) {
                objectType = GuildHallItemType.Orb;
            } else if (historyType == GuildHistory.HistoryType.upgradeFlagComplete) {
                objectType = GuildHallItemType.Flag;
            } else if (historyType == GuildHistory.HistoryType.upgradeWeaponHolderComplete) {
                objectType = GuildHallItemType.WeaponHolder;
            } else if (historyType == GuildHistory.HistoryType.upgradeShopComplete) {
                objectType = GuildHallItemType.GuildShop;
            }
            // The new level is stored before the scene check, so the cached data changes even when
            // no hall is shown or a dialog is open.
            guildInfo.upgradeCompleteGuildObject(objectType, level);

            // Scene work needs an existing square manager that is showing the guild hall. An open
            // dialog skips only the redraw, not the data update above.
            if (MonoSingleton<SquareManager>.hasInstance() && MonoSingleton<SquareManager>.instance.isGuildHall) {
                if (Singleton<DialogBaseOrderController>.instance.hasOpenedDialog()) {
                    return;
                }

                MonoSingleton<SquareManager>.instance.guildHallItemController.levelUpGuildItem(guildInfo.guildObjectInfo[objectType]);
            }
        }

        /// <summary>
        /// Uses the same type-to-object mapping as upgradeGuildItemComplete, keyed on the
        /// upgrade-start events.
        /// </summary>
        public void upgradeGuildItemStart(GuildHistory.NonHistoryType historyType, DateTime endtimeUTC, long point) {
            GuildHallItemType objectType = GuildHallItemType.Invalid;
            if (historyType == GuildHistory.NonHistoryType.upgradeGuildHallStart) {
                objectType = GuildHallItemType.GuildHall;
            } else if (historyType == GuildHistory.NonHistoryType.upgradeCampfireStart) {
                objectType = GuildHallItemType.BonFire;
            } else if (historyType == GuildHistory.NonHistoryType.upgradeFirewoodStart) {
                objectType = GuildHallItemType.FireWood;
            } else if (historyType == GuildHistory.NonHistoryType.upgradeOrbStart) {
                objectType = GuildHallItemType.Orb;
            } else if (historyType == GuildHistory.NonHistoryType.upgradeFlagStart) {
                objectType = GuildHallItemType.Flag;
            } else if (historyType == GuildHistory.NonHistoryType.upgradeWeaponHolderStart) {
                objectType = GuildHallItemType.WeaponHolder;
            } else if (historyType == GuildHistory.NonHistoryType.upgradeShopStart) {
                objectType = GuildHallItemType.GuildShop;
            }
            // Records the end time and point for the object, using its numeric type.
            guildInfo.setUpgradeObjectInfo((byte)objectType, endtimeUTC, point);

            // 업데이트 된 정보로 그려줘야한다.
            if (MonoSingleton<SquareManager>.hasInstance() && MonoSingleton<SquareManager>.instance.isGuildHall) {
                if (Singleton<DialogBaseOrderController>.instance.hasOpenedDialog()) {
                    return;
                }

                // Both the object's head message and its level-up popup are refreshed from the
                // updated object info.
                MonoSingleton<SquareManager>.instance.guildHallItemController.refershGuildHallItemHeadMessage(guildInfo.guildObjectInfo[objectType]);
                MonoSingleton<SquareManager>.instance.guildHallItemController.refreshGuildHallLevelUpPopup(guildInfo.guildObjectInfo[objectType]);
            }
        }

        /// <summary>
        /// The object type is used only to pick which hall object to redraw; the cancel call on the
        /// guild info receives just the point.
        /// </summary>
        public void upgradeGuildItemCancel(GuildHistory.NonHistoryType historyType, long point) {
            GuildHallItemType objectType = GuildHallItemType.Invalid;
            if (historyType == GuildHistory.NonHistoryType.upgradeGuildHallCancel) {
                objectType = GuildHallItemType.GuildHall;
            } else if (historyType == GuildHistory.NonHistoryType.upgradeCampfireCancel) {
                objectType = GuildHallItemType.BonFire;
            } else if (historyType == GuildHistory.NonHistoryType.upgradeFirewoodCancel) {
                objectType = GuildHallItemType.FireWood;
            } else if (historyType == GuildHistory.NonHistoryType.upgradeOrbCancel) {
                objectType = GuildHallItemType.Orb;
            } else if (historyType == GuildHistory.NonHistoryType.upgradeFlagCancel) {
                objectType = GuildHallItemType.Flag;
            } else if (historyType == GuildHistory.NonHistoryType.upgradeWeaponHolderCancel) {
                objectType = GuildHallItemType.WeaponHolder;
            } else if (historyType == GuildHistory.NonHistoryType.upgradeShopCancel) {
                objectType = GuildHallItemType.GuildShop;
            }
            guildInfo.cancelUpgradeObjecInfo(point);

            // 업데이트 된 정보로 그려줘야한다.
            if (MonoSingleton<SquareManager>.hasInstance() && MonoSingleton<SquareManager>.instance.isGuildHall) {
                if (Singleton<DialogBaseOrderController>.instance.hasOpenedDialog()) {
                    return;
                }

                MonoSingleton<SquareManager>.instance.guildHallItemController.refershGuildHallItemHeadMessage(guildInfo.guildObjectInfo[objectType]);
                MonoSingleton<SquareManager>.instance.guildHallItemController.refreshGuildHallLevelUpPopup(guildInfo.guildObjectInfo[objectType]);
            }
        }

        /// <summary>
        /// 화톳불 제작
        /// </summary>
        /// <param name="fireInfo"></param>
        public void makeGuildCampfire(GuildCampfireInfo fireInfo) {
            // 길드 홀 씬에서 장작 게이지 바꾸기
            if (MonoSingleton<SquareManager>.hasInstance() && MonoSingleton<SquareManager>.instance.isGuildHall) {
                // Campfire info is stored only inside this guild-hall branch, so a call made while
                // another scene is active leaves the guild info unchanged.
                guildInfo.setCampfireInfo(fireInfo);
                if (Singleton<DialogBaseOrderController>.instance.hasOpenedDialog()) {
                    return;
                }

                // 가이드 UI 쪽에 즉시반영 될 수 있게
                GuildHallItemController controller = MonoSingleton<SquareManager>.instance.guildHallItemController;
                controller.makeCampfire();
            }
        }

        /// <summary>
        /// Matches by idx alone and returns false when no history is cached yet.
        /// </summary>
        private bool isInGuildHistory(GuildHistory history) {
            if (null == guildHistories || 0 >= guildHistories.Count)
                return false;
            for (int i = 0; i < guildHistories.Count; i++) {
                if (guildHistories[i].idx == history.idx)
                    return true;
            }

            return false;
        }
    }
}
