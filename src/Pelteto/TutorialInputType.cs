namespace Pelteto
{
    /// <summary>
    /// Input a tutorial step waits for.
    /// </summary>
    public enum TutorialInputType
    {
        GUITouch = 0,
        Touch,
        Dash,
        DoubleDash,
        Hold,
        Step_Grab,
    }
}
