/*
 * Chat filter choices; All is 0, the enum's default value.
 */
namespace Pelteto
{
    public enum ChatFilterType
    {
        All = 0,
        Guild,
        Party,
        Whisper,
    }
}
