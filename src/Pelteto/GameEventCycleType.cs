/*
 * Three cycle kinds numbered from zero: Once, Daily and Week.
 */
namespace Pelteto
{
    public enum GameEventCycleType
    {
        Once = 0,
        Daily,
        Week,
    }
}
