/*
 * Lists sub-role types, with All as 0 and Boundary as the end marker, and maps each named sub-role
 * to localized skill-role text. There is no isValid, so any byte value can reach getString.
 */
namespace Pelteto
{
    public static class SubRoleType
    {
        public enum Value : byte
        {
            All = 0,
            Defender,
            Infighter,
            Shooter,
            Nuker,
            Healer,
            Buffer,
            Debuffer,
            Summoner,
            Boundary
        }

        public static string getString(Value subRoleType)
        {
            switch(subRoleType)
            {
                case Value.Defender   : return L10n.getText("txt_ui_skill_role_defender");
                case Value.Infighter  : return L10n.getText("txt_ui_skill_role_infighter");
                case Value.Shooter    : return L10n.getText("txt_ui_skill_role_shooter");
                case Value.Nuker      : return L10n.getText("txt_ui_skill_role_nuker");
                case Value.Healer     : return L10n.getText("txt_ui_skill_role_healer");
                case Value.Buffer     : return L10n.getText("txt_ui_skill_role_buffer");
                case Value.Debuffer   : return L10n.getText("txt_ui_skill_role_debuffer");
                case Value.Summoner   : return L10n.getText("txt_ui_skill_role_summoner");
                // All, Boundary and any unnamed value have no text and return an empty string.
                case Value.Boundary   :
                case Value.All        :
                default               : return string.Empty;
            }
        }
    }
}
