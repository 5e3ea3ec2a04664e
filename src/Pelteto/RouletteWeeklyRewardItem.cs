namespace Pelteto
{
    /// <summary>
    /// One entry of the roulette's weekly accrued reward list kept on the account.
    /// </summary>
    public class RouletteWeeklyRewardItem
    {
    }
}
