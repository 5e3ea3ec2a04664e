namespace Pelteto
{
    /// <summary>
    /// Grade byte of a costume code; each enhancement adds one.
    /// </summary>
    public enum CostumeGrade
    {
        Normal = 1,
    }
}
