namespace Pelteto
{
    /// <summary>
    /// Damage meter tab; the toggles are indexed in this order.
    /// </summary>
    public enum DamageMeterState
    {
        Deal = 0,
        Heal,
        AllyStatus,
    }
}
