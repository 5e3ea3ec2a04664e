/*
 * Packs stage dialog codes as the StageEvent type, a 16-bit group and an 8-bit order, and reads
 * those parts back.
 */
namespace Pelteto
{
    public class DialogEventCode 
    {
        static public DataCode.Value getGroupId(DataCode.Value value)
        {
            // Reads the group from bits 8 to 23, where makeDialogGroupCode writes it.
            return (DataCode.Value)((int)(value & (DataCode.Value)0x00ffff00) >> 8);
        }

        static public int getOrder(DataCode.Value value)
        {
            return (int)(value & (DataCode.Value)0xff);
        }

        static public DataCode.Value makeDialogGroupCode(ushort groupId, byte order)
        {
            DataCode.Value minCode = DataCode.getMinDataCode(CodeType.Value.StageEvent);
            // For example, group 5 with order 2 gives 0x0C000502, since StageEvent is 12.
            return minCode + (groupId << 8) + order;
        }
    }
}
