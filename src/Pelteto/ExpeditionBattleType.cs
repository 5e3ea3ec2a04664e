/*
 * Kind of expedition battle: none, a normal expedition battle, or a hidden stage battle.
 */
namespace Pelteto
{
    public enum ExpeditionBattleType
    {
        None = 0,
        ExpeditionBattle,
        HiddenStageBattle,
    }
}
