/*
 * Reads a breakable entity's kind from bits 16–23 of a data code, giving Invalid for codes whose
 * type is not Breakable, and checks those kinds against the Boundary sentinel.
 */
namespace Pelteto {
public static class BreakableEntityType
{
	public enum Value : byte
	{
		Invalid = 0,
		Breakable = 1,
		Openable = 2,
		Boundary = 3,
	}
	/// <summary>
	/// Only Breakable and Openable lie strictly between Invalid and Boundary.
	/// </summary>
	public static bool isValid(Value value)						{ return (Value.Invalid < value && value < Value.Boundary); }
	
	public static bool isBreakable(Value value)					{ return (value == Value.Breakable); }
	public static bool isOpenable(Value value)					{ return (value == Value.Openable); }
}

public static class BreakableEntityCode
{
	public static BreakableEntityType.Value getBreakableEntityType(DataCode.Value value)
	{
		if(DataCode.getCodeType(value) != CodeType.Value.Breakable)		return BreakableEntityType.Value.Invalid;
		return (BreakableEntityType.Value)(((int)value & 0x00ff0000) >> 16);
	}
}
}
