namespace Pelteto
{
    /// <summary>
    /// A guild hall code holds the object type in bits 16-23, the level in bits 8-15 and an index
    /// in the low byte.
    /// </summary>
    static public class GuildHallCode
    {
        static public DataCode.Value makeCode(GuildHallItemType type, int level, int index)
        {
            return DataCode.getMinDataCode(CodeType.Value.GuildHall) + ((int)type << 16) + (level << 8) + index;
        }
    }
}
