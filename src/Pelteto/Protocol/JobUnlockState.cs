namespace Pelteto.Protocol
{
    /// <summary>
    /// Job change quest progress; each step is accepted, then cleared.
    /// </summary>
    public enum JobUnlockState
    {
        NotAccepted = 0,
        AcceptFirst = 1,
        ClearFirst = 2,
        AcceptSecond = 3,
        ClearSecond = 4,
        AcceptThird = 5,
        ClearThird = 6,
    }
}
