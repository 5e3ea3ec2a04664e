/*
 * Reads group numbers from package codes: bits 8–23 of a type-71 code, or the low 16 bits of a
 * type-72 group code. Any other type gives 0.
 */
namespace Pelteto
{
    public static class PackageCode
    {
        public static int getPackageGroup(DataCode.Value value)
        {
            if ((sbyte)DataCode.getCodeType(value) != 71)
                return 0;
            return ((int)value & 16776960) >> 8;
        }
    }
    
    public static class PackageGroupCode
    {
        public static int getPackageGroup(DataCode.Value value)
        {
            if ((sbyte)DataCode.getCodeType(value) != 72)
                return 0;
            return (int)value & 65535;
        }
    }
}
