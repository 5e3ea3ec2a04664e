/*
 * Two automatic modes numbered from 0: Skill is 0 and Move is 1.
 */
namespace Pelteto
{
    public enum AutoType
    {
        Skill = 0,
        Move,
    }
}
