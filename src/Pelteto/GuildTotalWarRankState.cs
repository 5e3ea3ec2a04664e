/*
 * Ranking views numbered from 0; Boundary, value 3, counts the views before it.
 */
namespace Pelteto
{
    public enum GuildTotalWarRankState
    {
        CoopRanking = 0,
        WeeklyRanking,
        PrevWeeklyRanking,
        Boundary,
    }
}
