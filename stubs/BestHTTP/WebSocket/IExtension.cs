// Stand-in for BestHTTP.WebSocket.Extensions.IExtension: no extension is negotiated by the stand-in.
namespace BestHTTP.WebSocket.Extensions
{
    public interface IExtension
    {
    }
}
