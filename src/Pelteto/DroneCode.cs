/*
 * Checks that a data code has the Drone type and extracts its 24-bit index.
 */
namespace Pelteto
{
    public static class DroneCode
    {
        public static bool isValid(Pelteto.DataCode.Value value)
        {
            if (Pelteto.DataCode.getCodeType(value) != Pelteto.CodeType.Value.Drone)    
                return false;

            return true;
        }

        public static int getIndex(Pelteto.DataCode.Value value)
        {
            // Non-drone codes give -1, which lies outside the 0 to 0xFFFFFF index range.
            if (Pelteto.DataCode.getCodeType(value) != Pelteto.CodeType.Value.Drone)
                return -1;

            return (int)value & 0xffffff;
        }
    }
}
