/*
 * Reward box states, numbered 0 to 3 from Idle through Received.
 */
namespace Pelteto
{
    public enum GuildTotalWarRewardBoxState
    {
        Idle = 0,
        Ready,
        Activated,
        Received,
    }
}
