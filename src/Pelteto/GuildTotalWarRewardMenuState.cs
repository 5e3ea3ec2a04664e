namespace Pelteto
{
    /// <summary>
    /// Reward tab; the toggle index is the value.
    /// </summary>
    public enum GuildTotalWarRewardMenuState
    {
        CooperationReward = 0,
        CompetitionReward,
        Boundary,
    }
}
