namespace Pelteto {
    /// <summary>
    /// Wraps the enum of unit kinds a buff may be limited to.
    /// </summary>
    public class BuffActTargetType {
        // 값을 바꾸면 리소스의 값도 바꿔줘야한다.
        // sbyte
        public enum Value {
            All,
            None = All,
            Tanker, // AIData.Type.Tank 과 일치
            Dealder, // AIData.Type.Dealer 과 일치
            Healder, // AIData.Type.Supporter 과 일치
            /// <summary>
            /// Values 4 to 9 are unused, so a cast like (Value)5 passes isValid without naming a
            /// member.
            /// </summary>
            Boss = 10, // 보스랑 스왑몬스터
            Swordsman, // 검사 몬스터
            Mercenary, // 용병 몬스터
            Magician, // 법사 몬스터
            Priest, // 성직자 몬스터
            Archer, // 궁수 몬스터
            Fighter, // 덩직 몬스터 (무투가 -> 당수 2017-03-15)
            Bard, // 음유시인


            /// <summary>
            /// Boundary follows Bard, so it is 18 and isValid accepts 0 through 17.
            /// </summary>
            Boundary,
        }

        public static bool isValid( Value type ) {
            if ( Value.All <= type && type < Value.Boundary ) {
                return true;
            }

            return false;
        }
    }
}
