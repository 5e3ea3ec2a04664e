/*
 * Seven kinds, numbered from Job at 0 to Boundary at 6.
 */
namespace Pelteto
{
    public enum UnitforumType
    {
        Job = 0,
        Equip,
        ActiveSkill,
        PassiveSkill,
        Supporter,
        Prefix,
        Boundary,
    }
}
