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
                Skill equipped = skill.getActiveSkill(skillNumber);
                float remain = equipped != null ? skill.getCooldownRemainTime(equipped.skillCode) : 0f;
                Debug.Log("Skill " + skillNumber + " refused: " + (equipped == null ? "none equipped" : remain > 0f ? Mathf.CeilToInt(remain) + " s of its cool time left" : "no foe in its reach"));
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
