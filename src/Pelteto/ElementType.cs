namespace Pelteto
{
    /// <summary>
    /// Elements neutral to darkness index the essence arrays (0 to 6); none lies past boundary.
    /// </summary>
    public enum ElementType
    {
        neutral = 0,
        fire = 1,
        water = 2,
        wind = 3,
        earth = 4,
        light = 5,
        darkness = 6,
        boundary,

        none,
    }
}
