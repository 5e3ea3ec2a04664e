/*
 * Builds and reads attendance reward codes: top byte 0x21, a group number in bits 8–23 and a day
 * in the low byte; both readers return 0 for other code types.
 */
namespace Pelteto {
public static class AttendanceRewardCode
{
	// ATTENDANCE_REWARD
	public static bool isValid(DataCode.Value value)
	{
		if(DataCode.getCodeType(value) != CodeType.Value.AttendanceReward)	return false;
		return true;
	}

	public static int getGroup(DataCode.Value value)
	{
		if(isValid(value) == false)			return 0;
		return ((((int)value) & 0x00ffff00) >> 8);
	}

	public static int getIndex(DataCode.Value value)
	{
		if(isValid(value) == false)			return 0;
		return ((int)value & 0x000000ff);
	}

	// 입력에 대한 값 오류 처리 등이 없다.
	public static DataCode.Value getMakeCode(int groupNum, byte day)
	{
		// Example: group 3, day 5 gives 0x21000000 + 0x300 + 5 = 0x21000305; a group above 0xFFFF
		// spills into the top byte.
		return (DataCode.Value)(0x21000000 + (groupNum << 8) + day);
	}
}
}
