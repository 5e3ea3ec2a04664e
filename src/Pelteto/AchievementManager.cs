/*
 * Tracks the account's achievement progress: a record of clear and kill counters plus stat
 * bonuses, and a dictionary of achievement entries keyed by data code. initAchievements fills the
 * dictionary from the achievement data table, and the applyClear methods raise counters as content
 * is finished. checkAchievementClearable and checkAllAchievementClearable compare those counters,
 * or avatar levels, against each entry's targets and mark entries completed. applyAchievementClear
 * then marks an entry rewarded and adds its template bonus to the record. achievementRecord must
 * be assigned before any counter or check method runs, because only checkAllAchievementClearable
 * tests it for null.
 */
using System.Collections.Generic;
using static Pelteto.DataCode;
using Pelteto.Protocol;

namespace Pelteto
{
    public class AchievementManager
    {
        private AccountAchievementRecord _achievementRecord;
        /// <summary>
        /// Entries are keyed by achievement code and compared with DataCodeComparer instead of
        /// default equality. initAchievements rebuilds the dictionary, and the check and clear
        /// methods change its entries in place.
        /// </summary>
        public Dictionary<Value, AchievementInfo> achievementList = new Dictionary<Value, AchievementInfo>(new DataCodeComparer());

        public AccountAchievementRecord achievementRecord
        {
            get
            {
                return _achievementRecord;
            }
            set
            {
                _achievementRecord = value;
            }
        }

        public void initAchievements(HashSet<Value> clearedAchievements)
        {
            // Clearing first stops entries from an earlier load from lingering when the table
            // fills the dictionary again.
            achievementList.Clear();
            BaseDataTable<AchievementTable, AchievementTemplate, Value>.instance.getList(clearedAchievements, achievementList);
        }

        /// <summary>
        /// Returns the current progress figure for a target type. Most types read a record counter,
        /// CurrentLevel reads the active avatar's level, and the two avatar scans use funcValue as
        /// a level threshold. Any type without a case here gives 0.
        /// </summary>
        public int GetAchievementTypeValue(AchievementTargetType type, int funcValue = 0)
        {
            switch (type)
            {
                case AchievementTargetType.StageClearCount:
                    return achievementRecord.stage;
                case AchievementTargetType.MinionKillCount:
                    return achievementRecord.minion;
                case AchievementTargetType.BossKillCount:
                    return achievementRecord.boss;
                case AchievementTargetType.RaidClearCount:
                    return achievementRecord.raid;
                case AchievementTargetType.ExpeditionClearCount:
                    return achievementRecord.expedition;
                case AchievementTargetType.GuildJoin:
                    return achievementRecord.guildJoin;
                case AchievementTargetType.GuildRaidClearCount:
                    return achievementRecord.guildRaid;
                case AchievementTargetType.CurrentLevel:
                    return Singleton<Account>.instance.activeAvatar.currentLevel;
                case AchievementTargetType.AvatarsLevelCount:
                    var avatars = Singleton<Account>.instance.avatars;
                    var count = 0;
                    // Counts the avatars at or above funcValue. With levels 10, 25 and 30 and
                    // funcValue 20, the result is 2.
                    for (int i = 0, length = avatars.Count; i < length; i++)
                    {
                        var avatar = avatars[i];
                        if (avatar.currentLevel >= funcValue)
                        {
                            count++;
                        }
                    }
                    return count;

                case AchievementTargetType.AvatarLevel_TowerFreeKey:
                    var avatars2 = Singleton<Account>.instance.avatars;
                    int maxLv = 0;
                    // Returns the highest avatar level that meets funcValue, or 0 when none does.
                    // With levels 10, 25 and 30 and funcValue 20, the result is 30.
                    for (int i = 0, length = avatars2.Count; i < length; i++)
                    {
                        var lv = avatars2[i].currentLevel;
                        if (lv >= funcValue && lv > maxLv)
                        {
                            maxLv = lv;
                        }
                    }
                    return maxLv;

                default:
                    return 0;
            }
        }

        /// <summary>
        /// Marks an entry rewarded and applies its template bonus. A code that is not in the list
        /// returns false and changes nothing. Neither isCompleted nor isRewarded is checked here,
        /// so a second call for the same code adds the bonus again.
        /// </summary>
        public bool applyAchievementClear(Value achievementCode)
        {
            AchievementInfo info = null;

            if (achievementList.TryGetValue(achievementCode, out info))
            {
                info.isRewarded = true;
                achievementList[achievementCode] = info;

                updateAchievementRecord(achievementCode);
                return true;
            }

            return false;
        }

        /// <summary>
        /// A code that is not in the list gives null instead of an exception.
        /// </summary>
        public AchievementInfo getAchievementInfo(Value achievementCode)
        {
            if (achievementList.ContainsKey(achievementCode) == false)
            {
                // 없는 업적
                return null;
            }

            return achievementList[achievementCode];
        }

        /// <summary>
        /// Each call counts as exactly one stage clear, while the kill counters grow by the passed
        /// counts. The platform game service is then told that a stage was cleared.
        /// </summary>
        public void applyClearStage(int minionCount, int bossCount)
        {
            achievementRecord.stage++;
            achievementRecord.boss += bossCount;
            achievementRecord.minion += minionCount;

            Singleton<Account>.instance.platformGameService.updateAchievement(PlatformAchievementType.StageClear);
        }

        /// <summary>
        /// Unlike stage and expedition clears, a raid clear only raises the local counter and sends
        /// no platform notification.
        /// </summary>
        public void applyClearRaid()
        {
            achievementRecord.raid++;
        }

        public void applyClearExpedition()
        {
            achievementRecord.expedition++;
            Singleton<Account>.instance.platformGameService.updateAchievement(PlatformAchievementType.ExpeditionClear);
        }

        /// <summary>
        /// Sets info.isCompleted when the matching counter reaches target_value, then returns the
        /// flag. The method only ever sets the flag to true, so an entry completed earlier stays
        /// completed. Target types without a case here, such as CurrentLevel, leave the flag as it
        /// was.
        /// </summary>
        public bool checkAchievementClearable(AchievementInfo info)
        {
            switch ((AchievementTargetType)info.targetType)
            {
                case AchievementTargetType.StageClearCount:
                    if (achievementRecord.stage >= info.target_value)
                    {
                        info.isCompleted = true;
                    }
                    break;

                case AchievementTargetType.MinionKillCount:
                    if (achievementRecord.minion >= info.target_value)
                    {
                        info.isCompleted = true;
                    }
                    break;

                case AchievementTargetType.BossKillCount:
                    if (achievementRecord.boss >= info.target_value)
                    {
                        info.isCompleted = true;
                    }
                    break;

                case AchievementTargetType.AvatarsLevelCount:
                case AchievementTargetType.AvatarLevel_TowerFreeKey:
                    // Both avatar-level types count the avatars whose level is at least
                    // target_value, and the entry completes once that count reaches target_count.
                    // With levels 10, 25 and 30, target_value 20 and target_count 2, cnt is 2 and
                    // the entry completes.
                    uint cnt = 0;
                    var avatars = Singleton<Account>.instance.avatars;
                    for (int i = 0, length = avatars.Count; i < length; i++)
                    {
                        var avatar = avatars[i];
                        if (avatar.currentLevel >= info.target_value)
                        {
                            cnt++;
                        }
                    }
                    if (cnt >= info.target_count)
                    {
                        info.isCompleted = true;
                    }
                    break;

                case AchievementTargetType.RaidClearCount:
                    if (achievementRecord.raid >= info.target_value)
                    {
                        info.isCompleted = true;
                    }
                    break;

                case AchievementTargetType.ExpeditionClearCount:
                    if (achievementRecord.expedition >= info.target_value)
                    {
                        info.isCompleted = true;
                    }
                    break;

                case AchievementTargetType.GuildJoin:
                    if (achievementRecord.guildJoin >= info.target_value)
                    {
                        info.isCompleted = true;
                    }
                    break;

                case AchievementTargetType.GuildRaidClearCount:
                    if (achievementRecord.guildRaid >= info.target_value)
                    {
                        info.isCompleted = true;
                    }
                    break;
            }

            return info.isCompleted;
        }

        /// <summary>
        /// Checks every entry without stopping at the first hit, so all completion flags are
        /// refreshed. Returns true if any entry is completed, including entries completed before
        /// this call.
        /// </summary>
        public bool checkAllAchievementClearable()
        {
            // Without a record no counter can be read, so nothing is checked and no flag changes.
            if (achievementRecord == null)
            {
                return false;
            }

            bool bReturn = false;

            foreach (var each in achievementList)
            {
                var eachAchievementInfo = each.Value;
                if (checkAchievementClearable(eachAchievementInfo))
                {
                    bReturn = true;
                }
            }

            return bReturn;
        }

        /// <summary>
        /// True when some entry is completed but not yet marked rewarded. An empty list gives
        /// false.
        /// </summary>
        public bool isClearedAchievements()
        {
            if (achievementList.Count <= 0)
            {
                return false;
            }

            foreach (var each in achievementList)
            {
                AchievementInfo info = each.Value;
                if (info.isCompleted && !info.isRewarded)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Looks up the achievement's template and adds its bonusValue to the record field that
        /// bonusType selects.
        /// </summary>
        private void updateAchievementRecord(Value achievementCode)
        {
            AchievementTemplate template = BaseDataTable<AchievementTable, AchievementTemplate, Value>.instance.getTemplate(achievementCode);

            switch (template.bonusType)
            {
                // The all type adds the same value to each of the nine fields: with bonusValue 2,
                // every field from strength through maxCp rises by 2.
                case AchievementBonusType.all:
                    achievementRecord.strength += template.bonusValue;
                    achievementRecord.dexterity += template.bonusValue;
                    achievementRecord.constitution += template.bonusValue;
                    achievementRecord.intelligence += template.bonusValue;
                    achievementRecord.wisdom += template.bonusValue;
                    achievementRecord.charisma += template.bonusValue;
                    achievementRecord.lucky += template.bonusValue;
                    achievementRecord.maxHp += template.bonusValue;
                    achievementRecord.maxCp += template.bonusValue;
                    break;

                case AchievementBonusType.strength:
                    achievementRecord.strength += template.bonusValue;
                    break;

                case AchievementBonusType.dexterity:
                    achievementRecord.dexterity += template.bonusValue;
                    break;

                // The condition bonus type feeds the constitution field.
                case AchievementBonusType.condition:
                    achievementRecord.constitution += template.bonusValue;
                    break;

                case AchievementBonusType.intelligence:
                    achievementRecord.intelligence += template.bonusValue;
                    break;

                case AchievementBonusType.wisdom:
                    achievementRecord.wisdom += template.bonusValue;
                    break;

                case AchievementBonusType.charisma:
                    achievementRecord.charisma += template.bonusValue;
                    break;

                case AchievementBonusType.lucky:
                    achievementRecord.lucky += template.bonusValue;
                    break;

                case AchievementBonusType.maxHp:
                    achievementRecord.maxHp += template.bonusValue;
                    break;

                case AchievementBonusType.maxCp:
                    achievementRecord.maxCp += template.bonusValue;
                    break;

                // The addTowerKey type leaves the record unchanged.
                case AchievementBonusType.addTowerKey:
                    break;
            }
        }
    }
}
