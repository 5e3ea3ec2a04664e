/*
 * Tutorial order kinds; None is 0, so an unset value means None.
 */
namespace Pelteto
{
    public enum TutorialOrderType
    {
        None = 0,
        Tutorial = 1,
    }
}
