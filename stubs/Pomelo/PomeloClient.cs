// Stand-in for the Pomelo client (Pomelo.DotNetClient.PomeloClient): a TCP link carrying frames of a 4-byte
// big-endian length and a JSON body {"id":n,"route":"...","body":{...}}. A request has id > 0 and its answer
// comes back with the same id; a push has id 0 and its route. The handshake is a request on "sys.handshake".
// Answers, pushes and state changes run on the frame loop.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using BestHTTP;
using Newtonsoft.Json;
using SimpleJson;

namespace Pomelo.DotNetClient
{
    public enum NetWorkState
    {
        CLOSED,
        CONNECTING,
        CONNECTED,
        DISCONNECTED,
        TIMEOUT,
        ERROR
    }

    public class PomeloClient
    {
        public event Action<NetWorkState> NetWorkStateChangedEvent;
        public bool isConnected => connected;

        readonly Dictionary<long, Action<JsonObject>> pending = new();
        readonly Dictionary<string, Action<JsonObject>> handlers = new();
        readonly object writeLock = new();
        TcpClient tcp;
        NetworkStream stream;
        long nextId = 1;
        volatile bool connected;
        volatile bool closed;

        public PomeloClient(bool enableLog)
        {
        }

        // Opens the TCP link; the callback runs once it is up. timeoutMs bounds the connect.
        public void initClientExtented(string host, int port, int timeoutMs, Action callback)
        {
            HTTPUpdateDelegator.CheckInstance();
            changeState(NetWorkState.CONNECTING);
            // The host runs frames while a connect or a request is on its way, as for an HTTP request.
            Interlocked.Increment(ref UnityEngine.EngineLoop.pending);
            Task.Run(async () =>
            {
                var client = new TcpClient();
                try
                {
                    using var cts = new CancellationTokenSource(timeoutMs);
                    await client.ConnectAsync(host, port, cts.Token);
                }
                catch (Exception e)
                {
                    client.Dispose();
                    // TIMEOUT comes only from a slow connect here. The Pomelo client also reports
                    // it when heartbeats stop, and this link sends no heartbeats.
                    var failed = e is OperationCanceledException ? NetWorkState.TIMEOUT : NetWorkState.ERROR;
                    HTTPUpdateDelegator.Post(() => { Interlocked.Decrement(ref UnityEngine.EngineLoop.pending); changeState(failed); });
                    return;
                }
                if (closed)
                {
                    client.Dispose();
                    Interlocked.Decrement(ref UnityEngine.EngineLoop.pending);
                    return;
                }
                tcp = client;
                stream = client.GetStream();
                connected = true;
                HTTPUpdateDelegator.Post(() =>
                {
                    Interlocked.Decrement(ref UnityEngine.EngineLoop.pending);
                    changeState(NetWorkState.CONNECTED);
                    callback();
                });
                await receive(stream);
            });
        }

        public void connect(JsonObject user, Action<JsonObject> handshakeCallback)
        {
            request("sys.handshake", user ?? new JsonObject(), handshakeCallback);
        }

        public void request(string route, JsonObject msg, Action<JsonObject> action)
        {
            if (!connected)
                return;
            long id = nextId++;
            pending[id] = action;
            Interlocked.Increment(ref UnityEngine.EngineLoop.pending);
            send(id, route, msg);
        }

        public void on(string eventName, Action<JsonObject> action)
        {
            // A second on call for the same route replaces the first handler here. The Pomelo
            // client keeps a list and calls every handler for the route.
            handlers[eventName] = action;
        }

        public void disconnect()
        {
            forget();
            connected = false;
            tcp?.Close();
            if (closed)
                return;
            closed = true;
            changeState(NetWorkState.DISCONNECTED);
        }

        // Requests that will get no answer no longer keep the host running frames.
        void forget()
        {
            Interlocked.Add(ref UnityEngine.EngineLoop.pending, -pending.Count);
            pending.Clear();
        }

        void changeState(NetWorkState state)
        {
            NetWorkStateChangedEvent?.Invoke(state);
        }

        void send(long id, string route, JsonObject body)
        {
            if (!connected)
                return;
            var frame = new JsonObject { { "id", id }, { "route", route }, { "body", body } };
            var bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(frame));
            var header = new byte[] { (byte)(bytes.Length >> 24), (byte)(bytes.Length >> 16), (byte)(bytes.Length >> 8), (byte)bytes.Length };
            try
            {
                lock (writeLock)
                {
                    stream.Write(header, 0, 4);
                    stream.Write(bytes, 0, bytes.Length);
                }
            }
            catch (IOException)
            {
                // The receive loop sees the broken link and reports it.
            }
        }

        async Task receive(NetworkStream input)
        {
            var header = new byte[4];
            try
            {
                while (true)
                {
                    await input.ReadExactlyAsync(header, 0, 4);
                    var body = new byte[(header[0] << 24) | (header[1] << 16) | (header[2] << 8) | header[3]];
                    await input.ReadExactlyAsync(body, 0, body.Length);
                    var frame = SimpleJson.SimpleJson.DeserializeObject(Encoding.UTF8.GetString(body)) as JsonObject;
                    if (frame != null)
                        HTTPUpdateDelegator.Post(() => dispatch(frame));
                }
            }
            catch (Exception)
            {
                connected = false;
                HTTPUpdateDelegator.Post(() =>
                {
                    forget();
                    if (closed)
                        return;
                    closed = true;
                    changeState(NetWorkState.DISCONNECTED);
                });
            }
        }

        void dispatch(JsonObject frame)
        {
            if (closed)
                return;
            frame.TryGetValue("id", out object idValue);
            frame.TryGetValue("route", out object route);
            frame.TryGetValue("body", out object bodyValue);
            var body = bodyValue as JsonObject ?? new JsonObject();
            long id = Convert.ToInt64(idValue ?? 0L);
            if (id > 0)
            {
                if (pending.Remove(id, out var answer))
                {
                    Interlocked.Decrement(ref UnityEngine.EngineLoop.pending);
                    answer(body);
                }
            }
            else if (route != null && handlers.TryGetValue(route.ToString(), out var handler))
                handler(body);
        }
    }
}
