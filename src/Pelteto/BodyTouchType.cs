/*
 * Two touch regions of a body, Upper and Lower, with None as zero.
 */
namespace Pelteto
{
    public enum BodyTouchType
    {
        None = 0,
        Upper,
        Lower,
    }
}
