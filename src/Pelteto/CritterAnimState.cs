/*
 * Animation states of a critter: two idle and two move variants.
 */
namespace Pelteto
{
    public enum CritterAnimState
    {
        Idle = 0,
        Idle2,
        Move,
        Move2,
    }
}
