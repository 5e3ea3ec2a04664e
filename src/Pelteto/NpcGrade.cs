namespace Pelteto
{
    /// <summary>
    /// Values of the npc table's monster_grade byte, as MonsterGrade.
    /// </summary>
    static public class NpcGrade
    {
        public const byte Boss = (byte)MonsterGrade.Value.Boss;
    }
}
