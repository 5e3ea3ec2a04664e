/*
 * Validates inventory camera sizes and turns small, middle and big into indexes 0, 1 and 2; normal
 * fails isValid, so normal and any out-of-range value also map to 0.
 */
using UnityEngine;

namespace Pelteto {
    public static class InventoryCamType {
        public enum Value {
            normal = 0,
            small = 1,
            middle = 2,
            big = 3,
            boundary = 4,
        };

        public static bool isValid(Value value) {
            if ( Value.normal < value && value < Value.boundary ) {
                return true;
            }

            return false;
        }

        public static int getIndex(Value value) {
            if ( isValid(value) ) {
                return ((int)value) - 1;
            }
            return 0;
        }
    }
}
