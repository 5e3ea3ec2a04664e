/*
 * Kinds of touch input event: none, touching, dragging or pinching.
 */
namespace Pelteto
{
    public enum EasyEventType
    {
        None = 0,
        Touching,
        Dragging,
        Pinching,
    }
}
