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

        // Seconds left of the equipped skill's cool time (0 with none equipped).
        float cooldownRemainTime(PlayerSkill skill)
        {
            Skill equipped = skill != null ? skill.getActiveSkill(skillNumber) : null;
            return equipped != null ? skill.getCooldownRemainTime(equipped.skillCode) : 0f;
        }

        public void gevSkill()
        {
            PlayerSkill skill = playerSkill;
            if (skill != null && !skill.castActiveSkill(skillNumber))
            {
                float remain = cooldownRemainTime(skill);
                Debug.Log("Skill " + skillNumber + " refused: " + (skill.getActiveSkill(skillNumber) == null ? "none equipped" : remain > 0f ? Mathf.CeilToInt(remain) + " s of its cool time left" : "no foe in its reach"));
            }
        }

        void Update()
        {
            float remain = cooldownRemainTime(playerSkill);
            if (cooldownLabel != null)
            {
                cooldownLabel.text = remain > 0f ? Mathf.CeilToInt(remain).ToString() : string.Empty;
            }
        }
    }
}
