namespace Pelteto
{
    /// <summary>
    /// Read from the drone table; the client names no value.
    /// </summary>
    public enum DroneLoopType
    {
    }
}
