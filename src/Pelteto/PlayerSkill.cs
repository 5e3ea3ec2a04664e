using System;
using System.Collections.Generic;

namespace Pelteto
{
    /// <summary>
    /// A player's skills; items the player uses work through their buffs.
    /// </summary>
    public class PlayerSkill : CharacterSkill
    {
        public void applyConsumableItemEffect(ConsumableItemTemplate itemTemplate)
        {
            buffController.applyConsumableItemBuffFrom(owner, itemTemplate);
        }

        /// <summary>
        /// The avatar's equipped active skill of a skill number (1 for the first slot; 0 is the combo), in its
        /// transform form while transformed.
        /// </summary>
        public Skill getActiveSkill(int skillNumber)
        {
            Player player = owner as Player;
            Skill[] skills = player.isTransformed ? player.avatar.transformActiveSkills : player.avatar.activeSkills;
            if (skillNumber < 1 || skillNumber > skills.Length || skills[skillNumber - 1] == null || !skills[skillNumber - 1].isValid())
            {
                return null;
            }
            return skills[skillNumber - 1];
        }

        /// <summary>
        /// A HUD skill button touched: the equipped skill cast at the current target (refused during its cool time).
        /// </summary>
        public bool castActiveSkill(int skillNumber)
        {
            Skill skill = getActiveSkill(skillNumber);
            return skill != null && castSkill(skill.skillTemplate, skillNumber);
        }

        /// <summary>
        /// Full auto mode: the first skill in the order the auto skill setting saved that can be cast now (locked ones
        /// skipped).
        /// </summary>
        public bool castAutoSkill()
        {
            Player player = owner as Player;
            var setting = MonoSingleton<AutoSkillSettingController>.instance;
            var infos = new List<AutoSkillinfo>();
            AutoSkillinfo info;
            for (int i = 0; (info = setting.getAutoSkillInfo(player.isTransformed, i)) != null; ++i)
            {
                if (info.isValid())
                {
                    infos.Add(info);
                }
            }
            infos.Sort((a, b) => a.skillIndex.CompareTo(b.skillIndex));
            Skill[] skills = player.isTransformed ? player.avatar.transformActiveSkills : player.avatar.activeSkills;
            for (int i = 0; i < infos.Count; ++i)
            {
                int skillNumber = Array.IndexOf(skills, infos[i].skillInfo) + 1;
                if (skillNumber > 0 && castSkill(infos[i].skillInfo.skillTemplate, skillNumber))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
