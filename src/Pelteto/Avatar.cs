/*
 * Builds and maintains the client-side model of one player character on top of AvatarBase, filled
 * from several server info shapes or copied from another Avatar. Every constructor first sets
 * dataCode, because playerTemplate, jobType, jobStep and skill group codes are all looked up from
 * it, and only then calls updateInfo. The class tracks skill points and skill slots grouped by job
 * step, fatigue with its refresh time, job-unlock progress, costume state, auto-skill settings and
 * world-clear rewards. Stage clear and hidden stage work is passed to two managers that are
 * created on first use. Some methods read global singletons such as Account, GameManager and
 * SessionManager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;
using Pelteto.Protocol;

namespace Pelteto
{
    [Serializable]
    public class Avatar : AvatarBase
    {
        /// <summary>
        /// Scene code taken from AvatarInfo.lastPlaySceneCode in updateInfo and carried over by the
        /// copy constructor.
        /// </summary>
        public DataCode.Value lastPlayScene;

        public Avatar() : base()
        {
        }

        /// <summary>
        /// Sets only the identity fields. The richer constructors chain here so that dataCode is in
        /// place before updateInfo reads playerTemplate.
        /// </summary>
        public Avatar(DataCode.Value playerCode)
        {
            dataCode = playerCode;
            eventNumber = 0;
            expeditionKey = 0;
        }

        /// <summary>
        /// The record is assigned before updateInfo. Because the argument's static type is
        /// AvatarInfo, the AvatarInfo overload runs, which also loads skill points, fatigue, job
        /// unlock and costume group.
        /// </summary>
        public Avatar(AvatarInfo avatarInfo, AccountAchievementRecord achievementRecord = null) : this(avatarInfo.playerDataCode)
        {
            this.achievementRecord = achievementRecord;
            updateInfo(avatarInfo);
        }

        /// <summary>
        /// The argument is typed BaseAvatarInfo, so the base updateInfo overload is chosen. Skill
        /// points, fatigue, job unlock and costume group are therefore not loaded here. A costume
        /// is applied only when costumeInfo is non-null and its item code is valid.
        /// </summary>
        public Avatar(BaseAvatarInfo avatarInfo, DataCode.Value representativeSupporterCode, short representativeSupporterLevel, AccountAchievementRecord achievementRecord, CostumeItemInfo costumeInfo) : this(avatarInfo.playerDataCode)
        {
            _representativeSupporterCode = representativeSupporterCode;
            _representativeSupporterLevel = representativeSupporterLevel;
            this.achievementRecord = achievementRecord;
            updateInfo(avatarInfo);

            if ( costumeInfo != null && DataCode.isValid(costumeInfo.itemDataCode) )
            {
                setCurrentCostumeByItemInfo(costumeInfo);
            }
        }

        /// <summary>
        /// Builds another player's avatar from its nested avatarInfo. The costume is applied only
        /// when present and its item code is valid.
        /// </summary>
        public Avatar(OtherUserInfo userInfo) : this(userInfo.avatarInfo.playerDataCode)
        {
            achievementRecord = userInfo.achievementRecord;
            updateInfo(userInfo.avatarInfo);

            if ( userInfo.costumeInfo != null && DataCode.isValid(userInfo.costumeInfo.itemDataCode) )
            {
                setCurrentCostumeByItemInfo(userInfo.costumeInfo);
            }
        }

        /// <summary>
        /// Same as the OtherUserInfo constructor, but also records the representative supporter
        /// used by getRepresentativeSupporterBonus.
        /// </summary>
        public Avatar(OtherUserInfo userInfo, DataCode.Value representativeSupporterCode, short representativeSupporterLevel) : this(userInfo.avatarInfo.playerDataCode)
        {
            _representativeSupporterCode = representativeSupporterCode;
            _representativeSupporterLevel = representativeSupporterLevel;
            achievementRecord = userInfo.achievementRecord;
            updateInfo(userInfo.avatarInfo);

            if ( userInfo.costumeInfo != null && DataCode.isValid(userInfo.costumeInfo.itemDataCode) )
            {
                setCurrentCostumeByItemInfo(userInfo.costumeInfo);
            }
        }

        /// <summary>
        /// The supporter code arrives as a raw value and is cast to DataCode.Value. The supporter
        /// level comes from userInfo.level. The protocol costume data is converted into a
        /// CostumeItemInfo before the validity check.
        /// </summary>
        public Avatar(MultiPlayUserInfo userInfo) : this(userInfo.avatarInfo.playerDataCode)
        {
            _representativeSupporterCode = (DataCode.Value)userInfo.representSupporter;
            _representativeSupporterLevel = userInfo.level;
            achievementRecord = userInfo.achievementRecord;
            updateInfo(userInfo.avatarInfo);

            CostumeItemInfo costumeInfo = new CostumeItemInfo(userInfo.costumeInfo);
            if (userInfo.costumeInfo != null && DataCode.isValid(costumeInfo.itemDataCode) )
            {
                setCurrentCostumeByItemInfo(costumeInfo);
            }
        }

        /// <summary>
        /// Copies another avatar field by field without chaining to the playerCode constructor, so
        /// every identity and progress field is assigned explicitly.
        /// </summary>
        public Avatar(Avatar avatar)
        {
            dataCode = avatar.dataCode;
            eventNumber = avatar.eventNumber;
            expeditionKey = avatar.expeditionKey;
            _representativeSupporterCode = avatar._representativeSupporterCode;
            _representativeSupporterLevel = avatar._representativeSupporterLevel;
            achievementRecord = avatar.achievementRecord;

            id = avatar.id;
            name = avatar.name;
            jobType = avatar.jobType;
            jobStep = avatar.jobStep;

            // Experience is set first, the previous-experience mark is synced to it, and only then
            // is the level applied, matching the order used in updateInfo.
            initExp(avatar.currentExperience);
            syncPrevExp();
            setLevel(avatar.currentLevel);

            skillPoint = avatar.skillPoint;
            transSkillPoint = avatar.transSkillPoint;
            lastPlayScene = avatar.lastPlayScene;
            setState(avatar.state);

            // One slot per entry of _equippedItems, with each index cast to EquipSlot.Value to
            // read the source avatar's item.
            for ( int i = 0, count = _equippedItems.Length ; i < count ; ++i )
            {
                _equippedItems[i] = avatar.getEquippedItem((EquipSlot.Value)i);
            }

            // Clears the job-step index collections before the skill slots are copied. The index
            // collections themselves are then assigned from the source below.
            clearActiveSkillIndices();
            clearPassiveSkillIndices();

            // Fixed counts of 6 active, 16 passive and 6 transform-active slots are copied element
            // by element.
            for ( int i = 0 ; i < 6 ; ++i )
            {
                activeSkills[i] = avatar.activeSkills[i];
            }
            for ( int i = 0 ; i < 16 ; ++i )
            {
                passiveSkills[i] = avatar.passiveSkills[i];
            }

            for ( int i = 0 ; i < 6 ; ++i )
            {
                transformActiveSkills[i] = avatar.transformActiveSkills[i];
            }

            transformSkill = avatar.transformSkill;

            baseJobActiveSkillsIndices = avatar.baseJobActiveSkillsIndices;
            firstJobActiveSkillsIndices = avatar.firstJobActiveSkillsIndices;
            secondJobActiveSkillsIndices = avatar.secondJobActiveSkillsIndices;
            thirdJobActiveSkillsIndices = avatar.thirdJobActiveSkillsIndices;

            baseJobPassiveSkillsIndices = avatar.baseJobPassiveSkillsIndices;
            firstJobPassiveSkillsIndices = avatar.firstJobPassiveSkillsIndices;
            secondJobPassiveSkillsIndices = avatar.secondJobPassiveSkillsIndices;
            thirdJobPassiveSkillsIndices = avatar.thirdJobPassiveSkillsIndices;

            setJobLockState(avatar.jobUnlockState);
            setCurrentCostume(avatar.currentCostumeItem);
        }

        public List<DataCode.Value> missions = new List<DataCode.Value>();

        public int skillPoint { get; private set; }
        public int transSkillPoint { get; private set; }

        /// <summary>
        /// True when either pool can still be spent.
        /// </summary>
        public bool remainSkillPoint { get { return (remainNormalSkillPoint || remainTransSkillPoint); } }
        /// <summary>
        /// A passive skill needs at least 1 normal point and an active skill at least 2. For
        /// example, with skillPoint 1 and only active skills learnable, the result is false.
        /// </summary>
        public bool remainNormalSkillPoint { get { return ((isPassiveSkillLearnable() && 1 <= skillPoint) || (isActiveSkillLearnable() && 2 <= skillPoint)); } }
        /// <summary>
        /// Transform-active skills draw on the separate transSkillPoint pool and need at least 2
        /// points.
        /// </summary>
        public bool remainTransSkillPoint { get { return (isTransformActiveSkillLearnable() && 2 <= transSkillPoint); } }

        public JobType.Value jobType { get; private set; }
        public JobStepType.Value jobStep { get; private set; }

        /// <summary>
        /// Looked up from the table on every access. After jobChanged replaces dataCode, later
        /// reads return the new job's template.
        /// </summary>
        public PlayerTemplate playerTemplate { get { return PlayerTable.instance.getTemplate(dataCode); } }

        public override EquipType.Value mainWeaponEquipType { get { return (EquipType.Value)playerTemplate.entry.weapon_type; } }
        public override EquipType.Value subWeaponEquipType { get { return (EquipType.Value)playerTemplate.entry.subweapon_type; } }
        public override string portaitName { get { return playerTemplate.portraitName; } }

        /// <summary>
        /// After the base class stores the experience, fatigue may be refilled if the level
        /// changed.
        /// </summary>
        public override void setExp(ulong exp)
        {
            base.setExp(exp);
            updateFatigueWhenLevelUp();
        }

        /// <summary>
        /// Same as setExp: the experience gain may cause a level-up, which triggers a fatigue
        /// refill.
        /// </summary>
        public override void gainExp(ulong expAmount)
        {
            base.gainExp(expAmount);
            updateFatigueWhenLevelUp();
        }

        public string dialogPortraitName { get { return (playerTemplate.entry.dialog_portrait_name); } }
        public sbyte eventNumber { get; set; }
        public int expeditionKey { get; set; }

        public Pelteto.Protocol.JobUnlockState jobUnlockState { get { return _jobUnlockState; } }

        public void setJobLockState(Pelteto.Protocol.JobUnlockState state)
        {
            _jobUnlockState = state;
        }

        public Pelteto.Protocol.JobUnlockState getJobLockState()
        {
            return _jobUnlockState;
        }

        /// <summary>
        /// Uses the ordering of JobUnlockState values. At level 25 with a state below ClearFirst
        /// this is true. Once the state reaches ClearFirst it is false at any level.
        /// </summary>
        public bool hasFirstJobChangeQuest
        {
            get
            {
                if ((20 <= currentLevel) && (_jobUnlockState < Pelteto.Protocol.JobUnlockState.ClearFirst))
                    return true;

                return false;
            }
        }

        /// <summary>
        /// Requires level 50 or above and an unlock state below ClearSecond.
        /// </summary>
        public bool hasSecondJobChangeQuest
        {
            get
            {
                if ((50 <= currentLevel) && _jobUnlockState < Pelteto.Protocol.JobUnlockState.ClearSecond)
                    return true;

                return false;
            }
        }

        /// <summary>
        /// Requires level 200 or above and an unlock state below ClearThird.
        /// </summary>
        public bool hasThirdJobChangeQuest
        {
            get
            {
                if ((200 <= currentLevel) && _jobUnlockState < Pelteto.Protocol.JobUnlockState.ClearThird)
                    return true;

                return false;
            }
        }

        /// <summary>
        /// Derives the current step from dataCode rather than the cached jobStep property. Only two
        /// pairs qualify: ClearFirst with no job step, or ClearSecond with the first job step.
        /// </summary>
        public bool isJobChangable
        {
            get
            { 
                JobStepType.Value curJobStepType = PlayerCode.getJobStepType(dataCode);
                if (((_jobUnlockState == Pelteto.Protocol.JobUnlockState.ClearFirst) && JobStepType.isNone(curJobStepType)) ||
                    ((_jobUnlockState == Pelteto.Protocol.JobUnlockState.ClearSecond) && JobStepType.isFirst(curJobStepType)))
                {
                    return true;
                }

                return false;
            }
        }

        private ClearedStagesManager _clearedStagesManager = null;
        /// <summary>
        /// Created on first access, so every wrapper below that uses it works even if no stage list
        /// has been loaded.
        /// </summary>
        public ClearedStagesManager clearedStagesManager
        {
            get
            {
                if (_clearedStagesManager == null)
                {
                    _clearedStagesManager = new ClearedStagesManager();
                }

                return _clearedStagesManager;
            }
        }

        private HiddenStageManager _hiddenStageManager = null;
        /// <summary>
        /// Also created lazily on first access.
        /// </summary>
        public HiddenStageManager hiddenStageManager
        {
            get
            {
                if ( _hiddenStageManager == null )
                {
                    _hiddenStageManager = new HiddenStageManager();
                }

                return _hiddenStageManager;
            }
        }

        public List<ClearedStageInfo> stageClearList
        {
            get
            {
                return clearedStagesManager.stageClearList;
            }
        }

        public Dictionary<DataCode.Value, HiddenStageInfo> hiddenStages
        {
            get
            {
                return hiddenStageManager.hiddenStages;
            }
        }

        public List<DataCode.Value> newHiddenList
        {
            get
            {
                return hiddenStageManager.newHiddenList;
            }
        }

        public bool hasActiveHiddenStage
        {
            get
            {
                return hiddenStageManager.hasActiveHiddenStage();
            }
        }

        /// <summary>
        /// Set from AvatarInfo.costumeGroup in updateInfo and passed to setCurrentCostumeByGroupID.
        /// </summary>
        public int costumeGroup { get; private set; }

        /// <summary>
        /// In-memory copy of the auto-skill string. It is null until setAutoSkillData is called,
        /// which makes getAutoSkillData fall back to PlayerPrefs.
        /// </summary>
        public string autoSkillData { get; private set; }

        /// <summary>
        /// Counter raised by addContinuousBattleCount and zeroed by resetContinuousBattleCount.
        /// Nothing else in this class changes it.
        /// </summary>
        public int continuousBattleCount { get; private set; }

        public void addContinuousBattleCount(int add = 1) { continuousBattleCount += add; }
        public void resetContinuousBattleCount() { continuousBattleCount = 0; }

        public ushort fatigue { get; private set; }

        /// <summary>
        /// Stored in local time. updateInfo assigns the server value directly, and
        /// updateFatigueWhenLevelUp converts server UTC to local before storing.
        /// </summary>
        public System.DateTime fatigueUpdateTime { get; private set; }

        public System.DateTime fatigueUpdateTimeUTC
        {
            get { return fatigueUpdateTime.ToUniversalTime(); }
            private set { fatigueUpdateTime = value.ToLocalTime(); }
        }

        /// <summary>
        /// The limit is checked after the addition. Reaching or exceeding the limit resets the game
        /// manager's fatigue refresh countdown.
        /// </summary>
        public void increaseFatigue(uint amount)
        {
            fatigue = (ushort)(fatigue + amount);

            uint maxFatigueLimit = getMaxFatigueLimit();
            if (maxFatigueLimit <= fatigue)
            {
                GameManager.instance.resetFatigueRefreshRemainTime();
            }
        }

        public void decreaseFatigue(uint amount)
        {
            fatigue = (ushort)(fatigue - amount);
        }

        public void setFatigue(uint value)
        {
            fatigue = (ushort)value;
        }

        public uint getExpandFatigue()
        {
            return Account.instance.expandFatigueAmount;
        }

        /// <summary>
        /// The limit is the experience tier's max_fatigue plus the account-wide expansion. For
        /// example, 50 plus an expansion of 10 gives 60. It is 0 when no template matches the
        /// current experience.
        /// </summary>
        public uint getMaxFatigueLimit()
        {
            ExpTemplate t = ExpTable.instance.getTemplateByExp(currentExperience);
            if (t != null)
                return t.entry.max_fatigue + getExpandFatigue();
            else
            {
                return 0;
            }
        }

        public void setFatigueUpdateTime(System.DateTime at)
        {
            fatigueUpdateTime = at;
        }

        /// <summary>
        /// Acts only on the account's active avatar with the same avatarId, and only when prevLevel
        /// differs from currentLevel. Fatigue is raised to the limit but never lowered: 40 with a
        /// limit of 60 becomes 60, while 70 with a limit of 60 stays 70.
        /// </summary>
        public void updateFatigueWhenLevelUp()
        {
            Avatar avatar = Account.instance.activeAvatar;
            if ( avatar == null ) return;
            if ( avatarId != avatar.avatarId ) return;
            if ( prevLevel == currentLevel ) return;
            setFatigueUpdateTime(TimeManager.serverTimeUTC.ToLocalTime());

            uint maxFatigueLimit = getMaxFatigueLimit();
            if ( fatigue < maxFatigueLimit )
            {
                setFatigue(maxFatigueLimit);
            }
        }

        /// <summary>
        /// Supplies the stat bonus in getAchievementBonusStats. While it is null, no bonus is
        /// produced.
        /// </summary>
        public AccountAchievementRecord achievementRecord { get; private set; }

        public void setName(string name)
        {
            this.name = name;
        }

        public void setRepresentativeSupporter(DataCode.Value supporterCode, short supporterLevel)
        {
            _representativeSupporterCode = supporterCode;
            _representativeSupporterLevel = supporterLevel;
        }

        /// <summary>
        /// jobType and jobStep come from dataCode, so dataCode must already be set. setSkillList
        /// also needs playerTemplate, which depends on dataCode.
        /// </summary>
        public void updateInfo(BaseAvatarInfo avatarInfo)
        {
            id = avatarInfo.asAvatarId;
            name = avatarInfo.name;
            jobType = PlayerCode.getJobType(dataCode);
            jobStep = PlayerCode.getJobStepType(dataCode);

            initExp(avatarInfo.experience);
            syncPrevExp();
            setLevel(avatarInfo.level);
            setEquipmentList(avatarInfo.equipments);
            setSkillList(avatarInfo.skills);
        }

        /// <summary>
        /// Runs the base overload first, then loads the fields only AvatarInfo carries.
        /// </summary>
        public void updateInfo(AvatarInfo avatarInfo)
        {
            updateInfo((BaseAvatarInfo)avatarInfo);

            skillPoint = avatarInfo.skillPoint;
            transSkillPoint = avatarInfo.transSkillPoint;
            lastPlayScene = avatarInfo.lastPlaySceneCode;
            setFatigue(avatarInfo.fatigue);
            fatigueUpdateTime = avatarInfo.fatigueUpdateTime;
            setState(avatarInfo.state);

            setJobLockState(avatarInfo.jobUnlock);

            costumeGroup = avatarInfo.costumeGroup;
            // A costume_view value of 1 hides the costume. Any other value shows it.
            setCostumeHide(avatarInfo.costume_view == 1);
            // The second argument is true only when this avatar is the account's selected one.
            setCurrentCostumeByGroupID(costumeGroup, id == Account.instance.selectedAvatarId);
        }

        /// <summary>
        /// Read by the job-change quest properties through the ordering of its enum values.
        /// </summary>
        private Pelteto.Protocol.JobUnlockState _jobUnlockState;

        /// <summary>
        /// Both pools grow by the same amount.
        /// </summary>
        public void addSkillPoints(int levelUpAmount)
        {
            skillPoint += levelUpAmount;
            transSkillPoint += levelUpAmount;
        }

        /// <summary>
        /// A null list leaves all skills as they are. Only slots named in the list are overwritten
        /// here.
        /// </summary>
        public void setSkillList(List<SkillInfo> skills)
        {
            if (skills == null)
                return;

            clearActiveSkillIndices();
            clearPassiveSkillIndices();

            for ( int i = 0, count = skills.Count ; i < count ; ++i )
            {
                SkillInfo skillInfo = skills[i];

                // Entries with level 0 or below, or a negative slot, are skipped and never turned
                // into Skill objects.
                if ( skillInfo.level <= 0 ) continue;

                SkillCategory.Value category = skillInfo.category;
                short index = skillInfo.slotIndex;

                if (index < 0) continue;

                // The group code is resolved from the current job's template, so the same slot
                // index can map to different skills for different jobs.
                DataCode.Value skillCode = SkillGroupCode.getSkillGroupCode(category, index, playerTemplate);
                Skill skill = new Skill(category, skillCode, skillInfo.level);

                if ( category == SkillCategory.Value.Active )
                {
                    // The Skill is built before this range check, but an index at or above
                    // Skill.CountACTIVE is skipped without being stored.
                    if ( index >= Skill.CountACTIVE ) continue;
                    activeSkills[index] = skill;

                    // Sorts the slot into one of four index collections by skill_jobstep 0 to 3. A
                    // slot with any other value is stored but not indexed.
                    byte skillJobstep = skill.skillGroupTemplate.entry.skill_jobstep;
                    if (skillJobstep == 0)
                        baseJobActiveSkillsIndices.Add(index);
                    else if (skillJobstep == 1)
                        firstJobActiveSkillsIndices.Add(index);
                    else if (skillJobstep == 2)
                        secondJobActiveSkillsIndices.Add(index);
                    else if (skillJobstep == 3)
                        thirdJobActiveSkillsIndices.Add(index);
                }
                else if ( category == SkillCategory.Value.Passive )
                {
                    if ( index >= Skill.CountPASSIVE ) continue;
                    passiveSkills[index] = skill;

                    byte skillJobstep = skill.skillGroupTemplate.entry.skill_jobstep;
                    if (skillJobstep == 0)
                        baseJobPassiveSkillsIndices.Add(index);
                    else if (skillJobstep == 1)
                        firstJobPassiveSkillsIndices.Add(index);
                    else if (skillJobstep == 2)
                        secondJobPassiveSkillsIndices.Add(index);
                    else if (skillJobstep == 3)
                        thirdJobPassiveSkillsIndices.Add(index);
                }
                else if ( category == SkillCategory.Value.Transform )
                {
                    // Only one transform skill is kept, and the entry's slot index is not used.
                    transformSkill = skill;
                }
                else if ( category == SkillCategory.Value.TransformActive )
                {
                    if ( index >= Skill.CountACTIVE ) continue;
                    transformActiveSkills[index] = skill;
                }
            }
        }

        /// <summary>
        /// Emits active, then passive, then transform-active slots, skipping empty ones, and
        /// finally the transform skill at slot 0. Levels are cast to byte.
        /// </summary>
        public List<SkillInfo> makeSkillInfoList()
        {
            List<SkillInfo> skills = new List<SkillInfo>();

            for ( int i = 0, count = activeSkills.Length ; i < count ; ++i )
            {
                Skill skill = activeSkills[i];
                if ( skill == null ) continue;
                SkillInfo skillInfo = new SkillInfo(skill.category, i, (byte)skill.level);
                skills.Add(skillInfo);
            }

            for ( int i = 0, count = passiveSkills.Length ; i < count ; ++i )
            {
                Skill skill = passiveSkills[i];
                if ( skill == null ) continue;
                SkillInfo skillInfo = new SkillInfo(skill.category, i, (byte)skill.level);
                skills.Add(skillInfo);
            }

            for ( int i = 0, count = transformActiveSkills.Length ; i < count ; ++i )
            {
                Skill skill = transformActiveSkills[i];
                if ( skill == null ) continue;
                SkillInfo skillInfo = new SkillInfo(skill.category, i, (byte)skill.level);
                skills.Add(skillInfo);
            }

            SkillInfo transformSkillInfo = new SkillInfo(transformSkill.category, 0, (byte)transformSkill.level);
            skills.Add(transformSkillInfo);

            return skills;
        }

        /// <summary>
        /// Scans the passive slots and returns true as soon as one has level above 0. If the scan
        /// reaches the end, it returns false.
        /// </summary>
        public bool hasPassiveSkills(Pelteto.AvatarId avatarId)
        {
            int i = 0;
            for ( ; i < passiveSkills.Length ; ++i )
            {
                if ( passiveSkills[i] != null && passiveSkills[i].level > 0 )
                    break;
            }
            if ( i >= passiveSkills.Length ) return false;
            return true;
        }

        /// <summary>
        /// dataCode must change before renewSkills so that the new job's template supplies the
        /// skill group codes. Stats are recomputed last, after skills and points are final.
        /// </summary>
        public void jobChanged(BaseCharacter character, DataCode.Value playerCode, bool isReset)
        {
            dataCode = playerCode;
            renewSkills(isReset);
            if ( isReset ) resetSkillPoints();
            updateStats(character);
        }

        /// <summary>
        /// One point per level after the first goes to each pool, so level 10 gives 9 normal and 9
        /// transform points.
        /// </summary>
        public void resetSkillPoints()
        {
            skillPoint = currentLevel - 1;
            transSkillPoint = currentLevel - 1;
        }

        /// <summary>
        /// Upgrades existing valid slots to the level sent by the server and subtracts each entry's
        /// usePoint from the matching pool. Transform-active entries use transSkillPoint, while
        /// active and passive entries use skillPoint. Entries of the Transform category are
        /// ignored.
        /// </summary>
        public void updateSkill(List<SkillInfo> skillInfoList)
        {
            if ( skillInfoList == null || 0 >= skillInfoList.Count ) return;

            for ( int i = 0 ; i < skillInfoList.Count ; ++i )
            {
                SkillInfo newSkillInfo = skillInfoList[i];

                if ( newSkillInfo.category == SkillCategory.Value.TransformActive )
                {
                    // slotIndex is used directly as the array index.
                    Skill skill = transformActiveSkills[newSkillInfo.slotIndex];
                    if ( skill != null && skill.isValid() )
                    {
                        skill.upgradeTo(newSkillInfo.level);
                        transSkillPoint -= newSkillInfo.usePoint;
                    }
                }
                else if ( newSkillInfo.category == SkillCategory.Value.Active )
                {
                    Skill skill = activeSkills[newSkillInfo.slotIndex];
                    if ( skill != null && skill.isValid() )
                    {
                        skill.upgradeTo(newSkillInfo.level);
                        skillPoint -= newSkillInfo.usePoint;
                    }
                }
                else if ( newSkillInfo.category == SkillCategory.Value.Passive )
                {
                    Skill skill = passiveSkills[newSkillInfo.slotIndex];
                    if ( skill != null && skill.isValid() )
                    {
                        skill.upgradeTo(newSkillInfo.level);
                        skillPoint -= newSkillInfo.usePoint;
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds every category for the current dataCode. On reset, the transform skill is
        /// forced to level 1 even when the new job has no valid transform code and the old skill is
        /// kept.
        /// </summary>
        public void renewSkills(bool isReset)
        {
            addSkills(SkillCategory.Value.Active, activeSkills, isReset);
            addSkills(SkillCategory.Value.Passive, passiveSkills, isReset);
            addTransformSkill(SkillCategory.Value.Transform, isReset);
            addSkills(SkillCategory.Value.TransformActive, transformActiveSkills, isReset);
            if ( isReset ) transformSkill.level = 1;
            // Refreshes the cached job step, which otherwise only changes in updateInfo.
            jobStep = PlayerCode.getJobStepType(dataCode);
        }

        /// <summary>
        /// Only the active and passive categories have job-step index collections, so only those
        /// are cleared and refilled.
        /// </summary>
        private void addSkills(SkillCategory.Value category, Skill[] skills, bool isReset)
        {
            switch ( category )
            {
                case SkillCategory.Value.Active:
                    clearActiveSkillIndices();
                    break;
                case SkillCategory.Value.Passive:
                    clearPassiveSkillIndices();
                    break;
            }

            DataCode.Value skillCode = DataCode.Value.Invalid;
            for ( int i = 0 ; i < skills.Length ; ++i )
            {
                // Each slot gets a fresh Skill for the new job's group code. Without a reset, its
                // level is taken from the previous Skill in the same slot.
                skillCode = SkillGroupCode.getSkillGroupCode(category, i, playerTemplate);
                if ( DataCode.isValid(skillCode) )
                {
                    int level = 1;
                    if ( isReset == false && skills[i] != null ) level = skills[i].level;

                    Skill skill = new Skill(category, skillCode, level);
                    skills[i] = skill;

                    byte skillJobstep = skill.skillGroupTemplate.entry.skill_jobstep;
                    switch (category)
                    {
                        case SkillCategory.Value.Active:
                            if (skillJobstep == 0)
                                baseJobActiveSkillsIndices.Add(i);
                            else if (skillJobstep == 1)
                                firstJobActiveSkillsIndices.Add(i);
                            else if (skillJobstep == 2)
                                secondJobActiveSkillsIndices.Add(i);
                            else if (skillJobstep == 3)
                                thirdJobActiveSkillsIndices.Add(i);
                            break;
                        case SkillCategory.Value.Passive:
                            if (skillJobstep == 0)
                                baseJobPassiveSkillsIndices.Add(i);
                            else if (skillJobstep == 1)
                                firstJobPassiveSkillsIndices.Add(i);
                            else if (skillJobstep == 2)
                                secondJobPassiveSkillsIndices.Add(i);
                            else if (skillJobstep == 3)
                                thirdJobPassiveSkillsIndices.Add(i);
                            break;
                    }
                }
                else if ( isReset )
                {
                    skills[i] = null;
                }
            }
        }

        /// <summary>
        /// Keeps the previous level unless resetting. If the new job has no valid transform code,
        /// the existing transformSkill is left untouched.
        /// </summary>
        private void addTransformSkill(SkillCategory.Value category, bool isReset)
        {
            DataCode.Value skillCode = SkillGroupCode.getSkillGroupCode(category, 0, playerTemplate);
            if ( DataCode.isValid(skillCode) )
            {
                int level = 1;
                if ( isReset == false && transformSkill != null ) level = transformSkill.level;

                Skill skill = new Skill(category, skillCode, level);
                transformSkill = skill;
            }
        }

        /// <summary>
        /// The PlayerPrefs key is the given key with avatarId appended, so each avatar keeps its
        /// own entry. The cached value wins over PlayerPrefs, and the result is an empty string
        /// when neither exists. A value read from PlayerPrefs is not cached.
        /// </summary>
        public string getAutoSkillData(string key)
        {
            string playerPrefsKey = key + avatarId;
            if (autoSkillData != null)
            {
                return autoSkillData;
            }
            else if (PlayerPrefs.HasKey(playerPrefsKey))
            {
                return (PlayerPrefs.GetString(playerPrefsKey));
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Updates the cache and PlayerPrefs under the same per-avatar key that getAutoSkillData
        /// reads.
        /// </summary>
        public void setAutoSkillData(string key, string data)
        {
            string playerPrefsKey = key + avatarId;
            autoSkillData = data;

            PlayerPrefs.SetString(playerPrefsKey, data);
        }

        protected override BaseStats getBaseStats()
        {
            return playerTemplate.baseStats;
        }

        protected override DataCode.Value getDefaultMainWeaponCode()
        {
            return playerTemplate.mainWeaponCode;
        }

        protected override DataCode.Value getDefaultSubWeaponCode()
        {
            return playerTemplate.subWeaponCode;
        }

        protected override AttackPointType getAttackPointType()
        {
            return playerTemplate.attackPointType;
        }

        /// <summary>
        /// Supporter code and level used by getRepresentativeSupporterBonus. They are set by some
        /// constructors and by setRepresentativeSupporter.
        /// </summary>
        private DataCode.Value _representativeSupporterCode;
        private short _representativeSupporterLevel;

        /// <summary>
        /// Cleared-stage queries and updates are passed to the lazily created ClearedStagesManager.
        /// </summary>
        public void setClearedStageList(List<ClearedStageInfo> clearList)
        {
            clearedStagesManager.setClearedStageList(clearList);
        }

        public bool isClearedStageBySceneCode(DataCode.Value value)
        {
            return clearedStagesManager.isClearedStageBySceneCode(value);
        }

        public bool isAnyDifficultyCleared(DataCode.Value sceneCode)
        {
            return clearedStagesManager.isAnyDifficultyCleared(sceneCode);
        }

        public void addClearedStage(DataCode.Value sceneCode, ClearRank clearRank)
        {
            clearedStagesManager.addClearedStage(sceneCode, clearRank);
        }

        public void reqClearStateList()
        {
            clearedStagesManager.reqClearStateList();
        }

        /// <summary>
        /// The optional callback goes straight to the hidden stage manager.
        /// </summary>
        public void reqHiddenStageList(System.Action callback = null)
        {
            hiddenStageManager.reqHiddenStageList(callback);
        }

        public bool checkAndAddHiddenStage(Pelteto.Protocol.StageClearResult result, DataCode.Value sceneCode)
        {
            return hiddenStageManager.checkAndAddHiddenStage(result, sceneCode);
        }

        public void updateHiddenStageList()
        {
            hiddenStageManager.updateHiddenStageList();
        }

        public HiddenStageInfo getHiddenStageInfo(DataCode.Value hStageCode)
        {
            return hiddenStageManager.getHiddenStageInfo(hStageCode);
        }

        public void removeWonHiddenStage(DataCode.Value hStageCode)
        {
            hiddenStageManager.removeWonHiddenStage(hStageCode);
        }

        /// <summary>
        /// Asynchronous request. On success the cached list is replaced with the server's reward
        /// codes. On failure the list is left as it was, and the session manager's error handling
        /// receives the retry callback.
        /// </summary>
        public void reqWorldClearRewardedList()
        {
            MonoSingleton<SessionManager>.instance.getWorldClearReward(
                    Account.instance.id, id,
                    (RequestResultCode result, GetWorldClearReward value, System.Action retryCallback) =>
                    {
                        if ( SessionManager.isOK(result) )
                        {
                            if (_worldClearRewardedList == null)
                                _worldClearRewardedList = new List<DataCode.Value>();

                            _worldClearRewardedList.Clear();

                            for (int i = 0; i < value.list.Count; ++i)
                            {
                                _worldClearRewardedList.Add((DataCode.Value)value.list[i].worldRewardCode);
                            }
                        }
                        else
                        {
                            MonoSingleton<SessionManager>.instance.requestErrorAction(result, retryCallback, null);
                        }
                    });
        }

        /// <summary>
        /// Returns -1 when nothing has been cached or no entry matches. Otherwise it keeps the
        /// largest reward code matching both the reward type and the nation, and asks the table for
        /// that code's index.
        /// </summary>
        public int getWorldClearRewardedIndex(WorldRewardTable.RewardType rewardType, StageNation nation)
        {
            if (_worldClearRewardedList == null || _worldClearRewardedList.Count <= 0) return -1;

            DataCode.Value curRewardCode = DataCode.Value.Invalid;

            // Every cached code is looked up in the table, and only entries matching the requested
            // type and nation are compared.
            for (int i = 0; i < _worldClearRewardedList.Count; ++i)
            {
                WorldRewardTemplate template = WorldRewardTable.instance.getTemplate(_worldClearRewardedList[i]);
                if (template.rewardType != rewardType || template.nation != nation)
                    continue;

                // worldRewardCode 는 항상 큰 수가 높은 단계의 보상임 (엑셀 참조)
                if (template.worldRewardCode >= curRewardCode)
                    curRewardCode = template.worldRewardCode;
            }

            if (curRewardCode != DataCode.Value.Invalid)
                return WorldRewardTable.instance.getRewardedIndex(rewardType, nation, curRewardCode);
            else
                return -1;
        }

        /// <summary>
        /// Appends without checking for duplicates, creating the list first if no request has
        /// filled it yet.
        /// </summary>
        public void addWorldClearRewarded(DataCode.Value dataCode)
        {
            if (_worldClearRewardedList == null)
            {
                _worldClearRewardedList = new List<DataCode.Value>();
            }

            _worldClearRewardedList.Add(dataCode);
        }

        /// <summary>
        /// Null until reqWorldClearRewardedList succeeds or addWorldClearRewarded is called.
        /// </summary>
        List<DataCode.Value> _worldClearRewardedList;

        /// <summary>
        /// Returns null when there is no achievement record. The record's constitution value is
        /// stored under Ability.condition.
        /// </summary>
        protected override BaseStats getAchievementBonusStats()
        {
            if ( achievementRecord == null ) return null;

            BaseStats bonusStats = new BaseStats();
            bonusStats[Ability.strength] = (float)achievementRecord.strength;
            bonusStats[Ability.dexterity] = (float)achievementRecord.dexterity;
            bonusStats[Ability.condition] = (float)achievementRecord.constitution;
            bonusStats[Ability.intelligence] = (float)achievementRecord.intelligence;
            bonusStats[Ability.wisdom] = (float)achievementRecord.wisdom;
            bonusStats[Ability.charisma] = (float)achievementRecord.charisma;
            bonusStats[Ability.lucky] = (float)achievementRecord.lucky;
            bonusStats.maxHp = (int)achievementRecord.maxHp;
            bonusStats.maxCp = (int)achievementRecord.maxCp;

            return bonusStats;
        }

        /// <summary>
        /// The bonus is the supporter level divided by 25, rounded up, times the supporter's grade.
        /// Level 30 with grade 3 gives 30 / 25 = 1.2, which rounds up to 2, and 2 × 3 = 6. Level 25
        /// rounds to 1, and level 0 gives 0. An invalid supporter code gives 0.
        /// </summary>
        protected override int getRepresentativeSupporterBonus()
        {
            if ( _representativeSupporterCode == DataCode.Value.Invalid ) return 0;

            int supporterGrade = (int)NpcCode.getNpcGrade(_representativeSupporterCode);
            int bonusStat = Mathf.CeilToInt(_representativeSupporterLevel / 25.0f) * supporterGrade;

            return bonusStat;
        }
    }
}
