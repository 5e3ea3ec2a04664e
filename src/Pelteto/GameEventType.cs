/*
 * A single event kind, Buff, numbered from one.
 */
namespace Pelteto
{
    public enum GameEventType
    {
        Buff = 1,
    }
}
