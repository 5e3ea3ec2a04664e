namespace Pelteto.Protocol
{
    /// <summary>
    /// Relation of a friend entry as sent by the server.
    /// </summary>
    public enum FriendState
    {
    }
}
