namespace Pelteto
{
    /// <summary>
    /// Saved auto setting slot; the names are the stored keys. Boundary is "no slot".
    /// </summary>
    public enum AutoValueType
    {
        Scenario = 0,
        Raid,
        DailyDungeon,
        PvP,
        Tower,
        GuildTotalWar,
        Expedition,
        HiddenStage,
        Boundary,
    }
}
