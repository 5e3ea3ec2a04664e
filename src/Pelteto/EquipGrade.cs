namespace Pelteto
{
    /// <summary>
    /// Equipment grade, numbered as ItemGrade (Myth is ItemGrade Mythic).
    /// </summary>
    static public class EquipGrade
    {
        public enum Value
        {
            Invalid = 0,
            Normal = 1,
            Masterpiece = 2,
            Artifact = 3,
            Legend = 4,
            Myth = 5,
        }
    }
}
