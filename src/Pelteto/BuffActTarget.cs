/*
 * Lists buff action targets, with unique aliasing Owner, and isValid accepts a value only from
 * Owner up to, not including, Boundary.
 */
namespace Pelteto {
    public class BuffActTarget {
        // 값을 바꾸면 리소스의 값도 바꿔줘야한다.
        // sbyte
        public enum Value {
            Owner,
            ActTarget,
            Boundary,

            unique = Owner,
        }

        public static bool isValid( Value type ) {
            if ( Value.Owner <= type && type < Value.Boundary ) {
                return true;
            }

            return false;
        }
    }
}
