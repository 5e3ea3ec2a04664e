/*
 * Three states numbered from zero: Ready, LevelUp and Complete.
 */
namespace Pelteto
{
    public enum GuildHallIconState
    {
        Ready = 0,
        LevelUp,
        Complete,
    }
}
