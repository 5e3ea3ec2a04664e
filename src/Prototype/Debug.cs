namespace Prototype
{
    /// <summary>
    /// Target of "using Debug = Prototype.Debug;" in Projectile and PoolableObject, which keeps
    /// the engine's Debug out of those files; neither calls a member of it.
    /// </summary>
    public static class Debug
    {
    }
}
