/*
 * Kinds of achievement goal, numbered 1 to 10 in order, so inserting or reordering members shifts
 * every later value.
 */
namespace Pelteto
{
    public enum AchievementTargetType
    {
        StageClearCount = 1,
        MinionKillCount,
        BossKillCount,
        RaidClearCount,
        ExpeditionClearCount,
        GuildJoin,
        GuildRaidClearCount,
        CurrentLevel,
        AvatarsLevelCount,
        AvatarLevel_TowerFreeKey,
    }
}
