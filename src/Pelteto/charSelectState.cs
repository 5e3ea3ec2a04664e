/*
 * Four states, numbered from none at 0 to PerchaseSlot at 3.
 */
namespace Pelteto
{
    public enum charSelectState
    {
        none = 0,
        CretedCharacter,
        beforePerchaseSlot,
        PerchaseSlot,
    }
}
