/*
 * Kinds of chat line, from channel and private messages to system lines and day separators;
 * Channel is 0, the default.
 */
namespace Pelteto
{
    public enum ChatMessageType
    {
        Channel = 0,
        Party,
        Guild,
        Whisper,
        SystemMessage,
        DaySeparator,
    }
}
