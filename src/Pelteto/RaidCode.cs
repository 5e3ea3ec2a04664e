/*
 * Converts between raid data codes and raid indices, which are kept in the low 24 bits.
 */
namespace Pelteto
{
	public static class RaidCode
	{
		public static int getIndex(DataCode.Value value)
		{
			if (CodeType.Value.Raid != DataCode.getCodeType(value)) {
				return 0;
			}
			return ((int)value & 0x00ffffff);
		}

		public static DataCode.Value makeRaidCode(int index)
		{
			// Zero, negative values and values above 0xFFFFFF give Invalid. For example, index 5
			// becomes the minimum raid code plus 5.
			if (index <= 0 || 0x00ffffff < index) {
				return DataCode.Value.Invalid;
			}
			DataCode.Value retVal = DataCode.getMinDataCode(CodeType.Value.Raid);
			retVal += index;
			return retVal;
		}
	}
}
