// Stand-in for BestHTTP.WebSocket.WebSocket: a client over System.Net.WebSockets whose events run on the frame loop.
using System;
using System.IO;
using System.Net;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using BestHTTP.WebSocket.Extensions;

namespace BestHTTP.WebSocket
{
    public delegate void OnWebSocketOpenDelegate(WebSocket webSocket);
    public delegate void OnWebSocketMessageDelegate(WebSocket webSocket, string message);
    public delegate void OnWebSocketBinaryDelegate(WebSocket webSocket, byte[] data);
    public delegate void OnWebSocketClosedDelegate(WebSocket webSocket, UInt16 code, string message);
    public delegate void OnWebSocketErrorDelegate(WebSocket webSocket, Exception ex);
    public delegate void OnWebSocketErrorDescriptionDelegate(WebSocket webSocket, string reason);

    public sealed class WebSocket
    {
        public OnWebSocketOpenDelegate OnOpen;
        public OnWebSocketMessageDelegate OnMessage;
        public OnWebSocketBinaryDelegate OnBinary;
        public OnWebSocketClosedDelegate OnClosed;
        public OnWebSocketErrorDelegate OnError;
        public OnWebSocketErrorDescriptionDelegate OnErrorDesc;

        public HTTPRequest InternalRequest { get; }
        public bool StartPingThread { get; set; }
        public int PingFrequency { get; set; } = 1000;
        public bool IsOpen => socket != null && socket.State == WebSocketState.Open;

        const int AnswerTime = 250; // ms
        readonly string origin;
        readonly string protocol;
        ClientWebSocket socket;
        Task sending = Task.CompletedTask;
        volatile bool closing;

        /// <summary>
        /// The extensions are accepted but never used, so none is negotiated in the handshake,
        /// unlike BestHTTP, which offers the given extensions (such as per-message compression) to
        /// the server.
        /// </summary>
        public WebSocket(Uri uri, string origin, string protocol, params IExtension[] extensions)
        {
            InternalRequest = new HTTPRequest(uri, null);
            this.origin = origin;
            this.protocol = protocol;
        }

        public void Open()
        {
            HTTPUpdateDelegator.CheckInstance();
            var ws = socket = new ClientWebSocket();
            if (!string.IsNullOrEmpty(origin))
                ws.Options.SetRequestHeader("Origin", origin);
            if (!string.IsNullOrEmpty(protocol))
                ws.Options.AddSubProtocol(protocol);
            if (StartPingThread)
                ws.Options.KeepAliveInterval = TimeSpan.FromMilliseconds(PingFrequency);
            var proxy = InternalRequest.Proxy;
            if (proxy != null)
                ws.Options.Proxy = new WebProxy(proxy.Address) { Credentials = proxy.Credentials };
            // As with the plug-in, an http(s) address is taken as ws(s).
            var address = new UriBuilder(InternalRequest.Uri);
            address.Scheme = address.Scheme == "https" || address.Scheme == "wss" ? "wss" : "ws";
            // The connect counts as a request on its way for the frame loop (EngineLoop.Pending) until it is open or failed.
            Interlocked.Increment(ref UnityEngine.EngineLoop.pending);
            Task.Run(() => Run(ws, address.Uri, InternalRequest.ConnectTimeout));
        }

        async Task Run(ClientWebSocket ws, Uri address, TimeSpan connectTimeout)
        {
            try
            {
                try
                {
                    using (var cts = CancellationTokenSource.CreateLinkedTokenSource(InternalRequest.AbortToken))
                    {
                        cts.CancelAfter(connectTimeout);
                        await ws.ConnectAsync(address, cts.Token);
                    }
                }
                finally { HTTPUpdateDelegator.Post(() => Interlocked.Decrement(ref UnityEngine.EngineLoop.pending)); }
                HTTPUpdateDelegator.Post(() => OnOpen?.Invoke(this));
                var buffer = new byte[16 * 1024];
                var message = new MemoryStream();
                while (true)
                {
                    var received = await ws.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
                    if (received.MessageType == WebSocketMessageType.Close)
                    {
                        if (ws.State == WebSocketState.CloseReceived)
                            await ws.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, string.Empty, CancellationToken.None);
                        ushort code = (ushort)(ws.CloseStatus ?? WebSocketCloseStatus.Empty);
                        string reason = ws.CloseStatusDescription;
                        HTTPUpdateDelegator.Post(() => OnClosed?.Invoke(this, code, reason));
                        return;
                    }
                    message.Write(buffer, 0, received.Count);
                    if (!received.EndOfMessage)
                        continue;
                    var data = message.ToArray();
                    message.SetLength(0);
                    if (received.MessageType == WebSocketMessageType.Text)
                    {
                        string text = Encoding.UTF8.GetString(data);
                        HTTPUpdateDelegator.Post(() => OnMessage?.Invoke(this, text));
                    }
                    else
                        HTTPUpdateDelegator.Post(() => OnBinary?.Invoke(this, data));
                }
            }
            catch (Exception e)
            {
                // A link dropped after Close() counts as closed, not as an error.
                if (closing)
                    HTTPUpdateDelegator.Post(() => OnClosed?.Invoke(this, (ushort)WebSocketCloseStatus.NormalClosure, string.Empty));
                else
                    HTTPUpdateDelegator.Post(() =>
                    {
                        OnError?.Invoke(this, e);
                        OnErrorDesc?.Invoke(this, e.Message);
                    });
            }
        }

        public void Send(string message)
        {
            if (!IsOpen)
                return;
            var ws = socket;
            var bytes = Encoding.UTF8.GetBytes(message);
            // A message sent counts as on its way until a moment after it left, the time for the server's answer to come back.
            Interlocked.Increment(ref UnityEngine.EngineLoop.pending);
            Enqueue(async () =>
            {
                try { await ws.SendAsync(new ArraySegment<byte>(bytes), WebSocketMessageType.Text, true, CancellationToken.None); }
                finally { _ = Task.Delay(AnswerTime).ContinueWith(_ => HTTPUpdateDelegator.Post(() => Interlocked.Decrement(ref UnityEngine.EngineLoop.pending))); }
            });
        }

        public void Close()
        {
            if (!IsOpen)
                return;
            closing = true;
            var ws = socket;
            // The close, as a message sent, counts as on its way until a moment after it left (the server ends the link's waits).
            Interlocked.Increment(ref UnityEngine.EngineLoop.pending);
            Enqueue(async () =>
            {
                try { await ws.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "Bye!", CancellationToken.None); }
                finally { _ = Task.Delay(AnswerTime).ContinueWith(_ => HTTPUpdateDelegator.Post(() => Interlocked.Decrement(ref UnityEngine.EngineLoop.pending))); }
            });
        }

        // ClientWebSocket takes one send at a time, so sends run one after another.
        void Enqueue(Func<Task> send)
        {
            lock (this)
                sending = sending.ContinueWith(_ => send()).Unwrap();
        }
    }
}
