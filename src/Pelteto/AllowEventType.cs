namespace Pelteto
{
    /// <summary>
    /// Camera control allowed on a shown avatar; each value allows at least what the ones below it do.
    /// </summary>
    public enum AllowEventType
    {
        NoOne = 0,
        None,
        JustVerticalRotation,
        CloseUp,
        AllRotation,
        TotallyEnable,
    }
}
