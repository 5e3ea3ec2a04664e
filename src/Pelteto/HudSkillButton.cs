using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// A HUD skill button: touched, the local player casts the equipped skill of its number; its label shows the skill's
    /// cool time left.
    /// </summary>
    public class HudSkillButton : MonoBehaviour
    {
        [SerializeField] UILabel cooldownLabel;

        public int skillNumber { get; set; }

        PlayerSkill playerSkill
        {
            get
            {
                Player player = PlayManager.hasInstance() ? PlayManager.instance.localPlayer : null;
                return player != null ? player.cachedPlayerSkill : null;
            }
        }

        public void gevSkill()
        {
            PlayerSkill skill = playerSkill;
            if (skill != null && !skill.castActiveSkill(skillNumber))
            {
                Debug.Log("skill " + skillNumber + " not cast");
            }
        }

        void Update()
        {
            PlayerSkill skill = playerSkill;
            Skill equipped = skill != null ? skill.getActiveSkill(skillNumber) : null;
            float remain = equipped != null ? skill.getCooldownRemainTime(equipped.skillCode) : 0f;
            if (cooldownLabel != null)
            {
                cooldownLabel.text = remain > 0f ? Mathf.CeilToInt(remain).ToString() : string.Empty;
            }
        }
    }
}
