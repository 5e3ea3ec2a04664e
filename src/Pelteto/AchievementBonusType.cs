/*
 * Kinds of achievement bonus, numbered from 1 in order, so strength is 2 and addTowerKey is 11.
 */
namespace Pelteto
{
    public enum AchievementBonusType
    {
        all = 1,
        strength,
        dexterity,
        condition,
        intelligence,
        wisdom,
        charisma,
        lucky,
        maxHp,
        maxCp,
        addTowerKey,
    }
}
