// Stand-in for BestHTTP's HTTPRequestStates enum.
namespace BestHTTP
{
    public enum HTTPRequestStates
    {
        Initial,
        Queued,
        Processing,
        Finished,
        Error,
        Aborted,
        ConnectionTimedOut,
        TimedOut
    }
}
