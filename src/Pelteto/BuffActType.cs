/*
 * Lists the events that can trigger a buff action and checks them: isValid accepts None through
 * Buff, stopping before Boundary, while isHit picks out the hit events.
 */
namespace Pelteto {
    public class BuffActType {

        // 값을 바꾸면 리소스의 값도 바꿔줘야한다.
        // sbyte
        public enum Value {
            None,
            Always,
            ComboHit,
            SkillHit,
            Critical,
            Blow,
            Attacked,
            Block,
            Dodge,
            Die,
            Buff, // 버프 생성시 발동
            Boundary,
        }

        public static bool isValid( BuffActType.Value type ) {
            if ( Value.None <= type && type < Value.Boundary ) {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only ComboHit and SkillHit count as hits; Critical, Blow and every other value return
        /// false.
        /// </summary>
        public static bool isHit( BuffActType.Value type ) {
            if ( type == Value.ComboHit || type == Value.SkillHit ) {
                return true;
            }

            return false;
        }
    }
}
