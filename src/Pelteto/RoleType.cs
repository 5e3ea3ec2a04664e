/*
 * Defines role types, with Tank, Damage and Heal as aliases of tanker, dealer and supporter. Each
 * role maps to localized text, and Invalid, Boundary and unnamed values map to an empty string.
 */
namespace Pelteto
{
    public static class RoleType
    {
        public enum Value : byte
        {
            Invalid = 0,
            tanker,
            dealer,
            supporter,
            Boundary,

            /// <summary>
            /// The aliases share values, so isValid and getString treat Tank exactly like tanker.
            /// </summary>
            Tank = tanker, Damage = dealer, Heal = supporter,
        }

        public static bool isValid(Value value)
        {
            return Value.Invalid < value && value < Value.Boundary;
        }
        
        public static string getString(Value roleType)
        {
            switch (roleType)
            {
                case Value.tanker    : return L10n.getText("txt_ui_npc_role_tanker");
                case Value.dealer    : return L10n.getText("txt_ui_npc_role_dealer");
                case Value.supporter : return L10n.getText("txt_ui_npc_role_supporter");
                case Value.Boundary  : 
                case Value.Invalid   :
                default              : return string.Empty;
            }
        }
    }
}
