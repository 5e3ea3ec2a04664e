/*
 * Holds an avatar's protocol state on top of BaseAvatarInfo and builds a fresh level-1 avatar for
 * a job change. Timestamps are stored in the UTC fields, and the local-time properties convert on
 * every read and write. createForJobChange looks up the player template and fills the name, code
 * and level. It then calls initSkills, which builds the skill list tier by tier from the
 * template's job step, and wraps the result in an Avatar.
 */
#define SAFE_MODE
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pelteto.Protocol
{
    [Serializable]
    public class AvatarInfo : BaseAvatarInfo
    {
        public int state;
        public int stateCode;
        public ushort skillPoint;
        public ushort transSkillPoint;
        public ushort continuousBattleCount;
        public DateTime continuousBattleUseTimeUTC;
        public uint lastPlayScene;
        public ushort fatigue;
        public DateTime fatigueUpdateTimeUTC;
        public AvatarMissionRecord missionRecord;
        public bool completeTutorial;
        public JobUnlockState jobUnlock;
        public short costumeGroup;
        public short costume_view;

        /// <summary>
        /// Local-time view over fatigueUpdateTimeUTC. The setter uses ToUniversalTime, so a
        /// DateTime of Unspecified kind is treated as local time before conversion.
        /// </summary>
        public DateTime fatigueUpdateTime
        {
            get { return this.fatigueUpdateTimeUTC.ToLocalTime(); }
            set { this.fatigueUpdateTimeUTC = value.ToUniversalTime(); }
        }

        /// <summary>
        /// Plain cast of the stored scene number to DataCode.Value with no range check, so any uint
        /// passes through unchanged.
        /// </summary>
        public DataCode.Value lastPlaySceneCode { get { return (DataCode.Value)this.lastPlayScene; } }

        /// <summary>
        /// Same local/UTC pairing as fatigueUpdateTime, backed by continuousBattleUseTimeUTC.
        /// </summary>
        public DateTime continuousBattleUseTime
        {
            get { return this.continuousBattleUseTimeUTC.ToLocalTime(); }
            set { this.continuousBattleUseTimeUTC = value.ToUniversalTime(); }
        }

        /// <summary>
        /// Only portraitName, playerCode and level are set here, with level fixed at 1. Skills come
        /// from the template's job step, and the Avatar is built with null as its second argument.
        /// </summary>
        public static Avatar createForJobChange(DataCode.Value playerCode)
        {
            PlayerTemplate playerTemplate = PlayerTable.instance.getTemplate(playerCode);
            AvatarInfo avatarInfo = new AvatarInfo();
            avatarInfo.name = playerTemplate.portraitName;
            avatarInfo.playerCode = (uint)playerCode;
            avatarInfo.level = 1;
            // Skills
            avatarInfo.initSkills(playerTemplate);

            return new Avatar(avatarInfo, null);
        }

        private void initSkills(PlayerTemplate playerTemplate)
        {
            // Replaces any existing list, so calling this again rebuilds the skills rather than
            // appending to them.
            this.skills = new List<SkillInfo>();

            JobStepType.Value jobStepType = playerTemplate.jobStepType;

            // Starting skills
            this.skills.Add(new SkillInfo(SkillCategory.Value.passive, (ushort)SkillType.passive.Health, 1));
            this.skills.Add(new SkillInfo(SkillCategory.Value.passive, (ushort)SkillType.passive.Power, 1));
            this.skills.Add(new SkillInfo(SkillCategory.Value.bag, (ushort)SkillType.bag.Potion, 1));
            this.skills.Add(new SkillInfo(SkillCategory.Value.bag, (ushort)SkillType.bag.UpperPotion, 1));
            this.skills.Add(new SkillInfo(SkillCategory.Value.formation, (ushort)SkillType.formation.AutoAttack, 1));
            this.skills.Add(new SkillInfo(SkillCategory.Value.formation, (ushort)SkillType.formation.NormalAttack, 1));
            this.skills.Add(new SkillInfo(SkillCategory.Value.formation, (ushort)SkillType.formation.MasterDefence, 1));
            this.skills.Add(new SkillInfo(SkillCategory.Value.formation, (ushort)SkillType.formation.MasterShield, 1));

            // The three checks use strict greater-than on the numeric enum values and are not
            // exclusive, so each tier a step passes adds on top of the earlier ones. A step above
            // all three thresholds gets 8 + 8 + 4 + 3 skills plus the job entry, 24 in total.
            if (jobStepType > JobStepType.Value.Starting)
            {
                this.skills.Add(new SkillInfo(SkillCategory.Value.passive, (ushort)SkillType.passive.HealPower, 1));
                this.skills.Add(new SkillInfo(SkillCategory.Value.passive, (ushort)SkillType.passive.SpPower, 1));
                this.skills.Add(new SkillInfo(SkillCategory.Value.bag, (ushort)SkillType.bag.HighPotion, 1));
                this.skills.Add(new SkillInfo(SkillCategory.Value.bag, (ushort)SkillType.bag.UpperHighPotion, 1));
                this.skills.Add(new SkillInfo(SkillCategory.Value.formation, (ushort)SkillType.formation.FastAttack, 1));
                this.skills.Add(new SkillInfo(SkillCategory.Value.formation, (ushort)SkillType.formation.StampingAttack, 1));
                this.skills.Add(new SkillInfo(SkillCategory.Value.formation, (ushort)SkillType.formation.AntiKnockBackDefence, 1));
                this.skills.Add(new SkillInfo(SkillCategory.Value.formation, (ushort)SkillType.formation.MentalAttackDefence, 1));
            }

            if (jobStepType > JobStepType.Value.Script1)
            {
                this.skills.Add(new SkillInfo(SkillCategory.Value.passive, (ushort)SkillType.passive.Evasion, 1));
                this.skills.Add(new SkillInfo(SkillCategory.Value.bag, (ushort)SkillType.bag.AntiStun, 1));
                this.skills.Add(new SkillInfo(SkillCategory.Value.formation, (ushort)SkillType.formation.ExplosionAttack, 1));
                this.skills.Add(new SkillInfo(SkillCategory.Value.formation, (ushort)SkillType.formation.AutoGuard, 1));
            }

            if (jobStepType > JobStepType.Value.Script2)
            {
                this.skills.Add(new SkillInfo(SkillCategory.Value.passive, (ushort)SkillType.passive.SpPlus, 1));
                this.skills.Add(new SkillInfo(SkillCategory.Value.bag, (ushort)SkillType.bag.AntiCurse, 1));
                this.skills.Add(new SkillInfo(SkillCategory.Value.formation, (ushort)SkillType.formation.SonicAttack, 1));
            }

            // Job-category entry with type 0. It is added after all tiers, so it is always the
            // last element.
            this.skills.Add(new SkillInfo(SkillCategory.Value.job, 0, 1));
        }
    }
}
