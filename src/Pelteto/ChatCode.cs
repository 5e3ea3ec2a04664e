namespace Pelteto
{
    /// <summary>
    /// Result code of a chat server reply. 0 (no code) is not ok.
    /// </summary>
    public enum ChatCode
    {
        ok = 200,
        fatalError = 500,
        sessionNotFound = 501,
        accountNotFound = 502,
        chatServerDown = 503,
        invalidChannel = 504,
        sameChannel = 505,
        fullChannel = 506,
    }
}
