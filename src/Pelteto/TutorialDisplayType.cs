namespace Pelteto
{
    /// <summary>
    /// How a tutorial step is shown; EventDialog runs a dialog event talk.
    /// </summary>
    public enum TutorialDisplayType
    {
        EventDialog = 1,
    }
}
