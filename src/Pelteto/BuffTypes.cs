/*
 * Enums for buff category, buff type and overlap type, each with a range check bounded by a
 * trailing Boundary value.
 */
namespace Pelteto {
public class BuffCategory
{
		public enum Value : int
		{
				Buff = 0,
				Debuff = 1,
				BuffUnreleasable = 2,
				Boundary = 3,
		}

		public static bool isValid (Value type)
		{
				// Here 0 (Buff) is valid, whereas BuffType treats 0 as Invalid.
				return (Value.Buff <= type && type < Value.Boundary);
		}
}

public class BuffType
{
		public enum Value : int
		{
				Invalid = 0,
				Active = 1,
				Passive = 2,
				Boundary = 3,
		}

		public static bool isValid (Value type)
		{
				return (Value.Invalid < type && type < Value.Boundary);
		}
}

public class BuffOverlapType
{
		public enum Value : int
		{
				Fixed = 0,
				Push = 1,
				Individual = 2,
				Overlap = 3,
				Boundary = 4,
		}
		
		public static bool isValid (Value type)
		{
				return (Value.Fixed <= type && type < Value.Boundary);
		}

		/// <summary>
		/// Active buffs allow Fixed or Push and passive buffs allow Individual or Overlap, so no
		/// overlap type suits both.
		/// </summary>
		public static bool isActiveAllowed(Value type)
		{
			return (type == Value.Fixed || type == Value.Push);
		}

		public static bool isPassiveAllowed(Value type)
		{
			return (type == Value.Individual || type == Value.Overlap);
		}
}
}
