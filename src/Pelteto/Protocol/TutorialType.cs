namespace Pelteto.Protocol
{
    /// <summary>
    /// The order byte of a tutorial code; tutorial steps use TutorialOrderType.Tutorial (1).
    /// </summary>
    public enum TutorialType
    {
        help = 2,
    }
}
