/*
 * Builds localization keys by appending the name of a job, role or sub-role enum value to a fixed
 * key prefix, then looks the key up with L10n.getText. Renaming an enum member changes its key.
 */
using Pelteto;

namespace ContentHelper
{
    /// <summary>
    /// Texts of a job's transformed form and of its roles, by the value's name.
    /// </summary>
    public static class Player
    {
        public static string getTransJobName(JobType.Value job)
        {
            // For example, a job value named Knight gives the key txt_ui_trans_job_name_Knight.
            return L10n.getText("txt_ui_trans_job_name_" + job);
        }

        public static string getTransJobDesc(JobType.Value job)
        {
            return L10n.getText("txt_ui_trans_job_desc_" + job);
        }

        public static string getTransRoleName(RoleType.Value role)
        {
            return L10n.getText("txt_ui_trans_role_" + role);
        }

        public static string getTransSubRoleName(SubRoleType.Value subRole)
        {
            return L10n.getText("txt_ui_trans_sub_role_" + subRole);
        }

        public static string getRoleDesc(RoleType.Value role)
        {
            return L10n.getText("txt_ui_role_desc_" + role);
        }

        public static string getSubRoleDesc(SubRoleType.Value subRole)
        {
            return L10n.getText("txt_ui_sub_role_desc_" + subRole);
        }
    }
}
