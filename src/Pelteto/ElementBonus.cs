/*
 * Whether an element matchup gives an advantage, a disadvantage or neither.
 */
namespace Pelteto
{
    public enum ElementBonus
    {
        none,
        advantage,
        disadvantage,
    }
}
