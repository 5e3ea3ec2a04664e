namespace Pelteto
{
    /// <summary>
    /// One raid of the multiplayer raid list: the same button as the raid list's.
    /// </summary>
    public class MultiPlayRaidStageButtonItem : RaidStageButtonItem
    {
    }
}
