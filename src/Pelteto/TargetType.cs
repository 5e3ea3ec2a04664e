namespace Pelteto
{
    /// <summary>
    /// Target kind an arrow sprite is drawn for; the values are set on prefabs.
    /// </summary>
    public enum TargetType
    {
    }
}
