namespace Pelteto
{
    /// <summary>
    /// Attack kind of a player or NPC template; common matches every kind.
    /// </summary>
    public enum AttackPointType
    {
        common = 0,
    }
}
