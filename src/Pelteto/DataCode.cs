/*
 * Defines the 32-bit data code used across the game: the top byte is a CodeType and the lower 24
 * bits are an index within that type. Helpers build a type's code range and read the type back.
 * Zero is the only code isValid rejects, and the two comparers let codes and types key hash
 * collections by value.
 */
namespace Pelteto
{
    static public class DataCode
    {
        /// <summary>
        /// Named values are the zero sentinels and the codes the files name; real codes combine a type byte
        /// with a 24-bit index.
        /// </summary>
        public enum Value : int
        {
            Invalid = 0x00000000,
            /// <summary>
            /// Any, None, Null and UNDEFINED all equal Invalid, so isValid rejects each of them.
            /// </summary>
            Any = 0x00000000,
            None = 0x00000000, Null = 0x00000000, UNDEFINED = 0x00000000,
            SlotStall_St_B_01_B = 0x1A000001,   // the first stall: CodeType.Stall (26) << 24 | 1
            Armor_Normal_1 = 0x02050001,        // CodeType.Equipment << 24 | EquipPart.Armor << 16 | 1
        }

        public const Value NONE = Value.Invalid;
        public const Value EQU_AXE_01 = (Value)0x02020001;    // the first right-hand weapon
        public const Value STA_2_6 = (Value)0x32010216;       // nation 1, region 2, Normal, stage 6
        public const CodeType.Value CODE_TYPE_PLAYER = CodeType.Value.Player;

        static public class Type
        {
            public const CodeType.Value PLAYER = CodeType.Value.Player, User = CodeType.Value.Player, Character = CodeType.Value.Player,
                GUILD_MEMBER = CodeType.Value.Npc, Mob = CodeType.Value.Npc, Equipment = CodeType.Value.Equipment;
        }

        static public class SubType
        {
            public const CodeType.Value Package = CodeType.Value.Package;
        }

        static public bool isValid(Value value)
        {
            return (value != Value.Invalid);
        }

        static public bool compareType(Value value, CodeType.Value type)
        {
            // Without the type check, compareType(0, Invalid) would be true, because getCodeType
            // maps 0 to Invalid.
            if (!isValid(value) || type == CodeType.Value.Invalid)
                return false;

            return (getCodeType(value) == type);
        }


        static public DataCode.Value getMinDataCode(CodeType.Value codeType)
        {
            // Shifts the type into the top byte: Fish (27) gives 0x1B000000 and Buff (16) gives
            // 0x10000000.
            return (DataCode.Value)(((sbyte)codeType) << 24);
        }


        static public DataCode.Value getMaxDataCode(CodeType.Value codeType)
        {
            // Each range spans 2^24 codes; for example, Fish runs from 0x1B000000 to 0x1BFFFFFF.
            return getMinDataCode(codeType) + 0xffffff;
        }
        

        static public CodeType.Value getCodeType(DataCode.Value dc)
        {
            if (!isValid(dc))
                return CodeType.Value.Invalid;

            // The shift keeps the top byte and the sbyte cast keeps its sign, so 0x1B000005
            // returns Fish.
            return (CodeType.Value)(sbyte)((int)dc >> 24);
        }
    }

    public class DataCodeComparer : System.Collections.Generic.IEqualityComparer<DataCode.Value>
    {
        public bool Equals(DataCode.Value x, DataCode.Value y)
        {
            return x == y;
        }

        public int GetHashCode(DataCode.Value obj)
        {
            return obj.GetHashCode();
        }
    }

    public class CodeTypeComparer : System.Collections.Generic.IEqualityComparer<CodeType.Value>
    {
        public bool Equals(CodeType.Value x, CodeType.Value y)
        {
            return (sbyte)x == (sbyte)y;
        }

        public int GetHashCode(CodeType.Value obj)
        {
            return obj.GetHashCode();
        }
    }
}
