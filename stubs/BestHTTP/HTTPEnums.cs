// Stand-in for BestHTTP's HTTPMethods and HTTPRequestStates enums.
namespace BestHTTP
{
    public enum HTTPMethods
    {
        Get,
        Post,
        Put,
        Delete
    }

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
