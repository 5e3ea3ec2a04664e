/*
 * Splits a buff data code into a group (bits 8–23) and an index (low byte); both getters return 0
 * for any code whose type is not Buff, so 0 doubles as a failure value.
 */
using UnityEngine;

namespace Pelteto {
    public static class BuffCode {
    
        public static bool isValid(DataCode.Value value) {
            if ( DataCode.getCodeType(value) != CodeType.Value.Buff ) {
                return false;
            }

            return true;
        }


        public static int getBuffGroup(DataCode.Value value) {
            if ( DataCode.getCodeType(value) != CodeType.Value.Buff ) {
                return 0;
            }

            return ( ((int)value & 0x00ffff00) >> 8 );
        }

        public static int getBuffIndex(DataCode.Value value) {
            if ( DataCode.getCodeType(value) != CodeType.Value.Buff ) {
                return 0;
            }

            return ( (int)value & 0xff );
        }
    }
    
}
