// Stand-in for BestHTTP's HTTPManager: the global settings, applied to the one HttpClient that every request shares.
using System;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;

namespace BestHTTP
{
    public static class HTTPManager
    {
        public static int MaxConnectionPerServer = 4;
        public static TimeSpan ConnectTimeout = TimeSpan.FromSeconds(20);
        public static TimeSpan RequestTimeout = TimeSpan.FromSeconds(60);
        public static bool IsCookiesEnabled = true;
        /// <summary>
        /// Nothing in this stub reads this flag and no response is ever cached, unlike BestHTTP,
        /// which keeps a response cache unless caching is globally disabled.
        /// </summary>
        public static bool IsCachingDisabled;
        public static bool KeepAliveDefaultValue = true;
        public static TimeSpan MaxConnectionIdleTime = TimeSpan.FromSeconds(20);
        public static HTTPProxy Proxy;

        internal static readonly HttpRequestOptionsKey<TimeSpan> ConnectTimeoutKey = new("BestHTTP.ConnectTimeout");
        static HttpClient client;
        static readonly object clientLock = new();

        // Built on the first send, from the settings as they stand then; built again when cookies are turned on or off.
        internal static HttpClient Client
        {
            get
            {
                lock (clientLock)
                {
                    if (client == null || clientCookies != IsCookiesEnabled)
                    {
                        clientCookies = IsCookiesEnabled;
                        client = CreateClient();
                    }
                    return client;
                }
            }
        }
        static bool clientCookies;

        static HttpClient CreateClient()
        {
            var handler = new SocketsHttpHandler
            {
                MaxConnectionsPerServer = MaxConnectionPerServer,
                UseCookies = IsCookiesEnabled,
                PooledConnectionIdleTimeout = MaxConnectionIdleTime,
                UseProxy = Proxy != null,
                Proxy = Proxy == null ? null : new WebProxy(Proxy.Address) { Credentials = Proxy.Credentials },
                // Each request carries its own connect time-out; running out of it is a TimeoutException.
                ConnectCallback = async (context, token) =>
                {
                    if (!context.InitialRequestMessage.Options.TryGetValue(ConnectTimeoutKey, out TimeSpan limit))
                        limit = ConnectTimeout;
                    var socket = new Socket(SocketType.Stream, ProtocolType.Tcp) { NoDelay = true };
                    using var cts = CancellationTokenSource.CreateLinkedTokenSource(token);
                    cts.CancelAfter(limit);
                    try
                    {
                        await socket.ConnectAsync(context.DnsEndPoint, cts.Token);
                    }
                    catch (OperationCanceledException) when (!token.IsCancellationRequested)
                    {
                        socket.Dispose();
                        throw new TimeoutException("Connection timed out after " + limit);
                    }
                    catch
                    {
                        socket.Dispose();
                        throw;
                    }
                    return new NetworkStream(socket, true);
                }
            };
            return new HttpClient(handler) { Timeout = Timeout.InfiniteTimeSpan };
        }
    }

    public sealed class HTTPProxy
    {
        public Uri Address { get; }
        public NetworkCredential Credentials { get; }
        public bool IsTransparent { get; }

        public HTTPProxy(Uri address, NetworkCredential credentials, bool isTransparent)
        {
            Address = address;
            Credentials = credentials;
            IsTransparent = isTransparent;
        }
    }
}
