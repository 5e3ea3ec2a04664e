namespace Pelteto
{
    static public class TotalWarBotGroupCode
    {
        /// <summary>
        /// The group index in bits 8-23 and the member index in the low byte.
        /// </summary>
        static public DataCode.Value getTotalWarBotGroupCode(uint groupIndex, int index)
        {
            return DataCode.getMinDataCode(CodeType.Value.TotalwarBotGroup) + (int)(groupIndex << 8) + index;
        }
    }
}
