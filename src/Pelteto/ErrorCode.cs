/*
 * Converts between error indices and data codes. makeErrorCode offsets the error type's minimum
 * code by the index, and getIndex keeps the low 24 bits of a type-20 code or returns 0 for any
 * other type.
 */
namespace Pelteto
{
    public static class ErrorCode
    {
        public static int getIndex(DataCode.Value value)
        {
            if ((sbyte)DataCode.getCodeType(value) != 20)
                return 0;
            return (int)value & 16777215;
        }

        public static DataCode.Value makeErrorCode(int index)
        {
            return DataCode.getMinDataCode(CodeType.Value.Error) + index;
        }
    }
}
