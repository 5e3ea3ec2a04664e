// Stand-in for BestHTTP's HTTPRequest: sends the request over System.Net.Http on a worker task and calls
// the callback on the frame loop; a coroutine may yield on it until it is done.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace BestHTTP
{
    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);
    public delegate void OnDownloadProgressDelegate(HTTPRequest originalRequest, int downloaded, int downloadLength);

    public sealed class HTTPRequest : IEnumerator
    {
        public Uri Uri { get; set; }
        public HTTPMethods MethodType { get; set; }
        public OnRequestFinishedDelegate Callback { get; set; }
        public OnDownloadProgressDelegate OnProgress { get; set; }
        public HTTPRequestStates State { get => state; private set => state = value; }
        public Exception Exception { get; private set; }
        public HTTPResponse Response { get; private set; }
        public TimeSpan ConnectTimeout { get; set; } = HTTPManager.ConnectTimeout;
        public TimeSpan Timeout { get; set; } = HTTPManager.RequestTimeout;
        public bool UseStreaming { get; set; }
        public int StreamFragmentSize { get; set; } = 4 * 1024;
        /// <summary>
        /// Sending never reads this proxy, only HTTPManager.Proxy, unlike BestHTTP, where a
        /// request's own Proxy decides how it connects; only the websocket's connect here uses it.
        /// </summary>
        public HTTPProxy Proxy { get; set; }

        volatile HTTPRequestStates state;
        readonly List<KeyValuePair<string, string>> headers = new();
        readonly List<KeyValuePair<string, string>> fields = new();
        CancellationTokenSource abort;

        public HTTPRequest(Uri uri, OnRequestFinishedDelegate callback) : this(uri, HTTPMethods.Get, callback) { }

        public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback)
        {
            Uri = uri;
            MethodType = methodType;
            Callback = callback;
        }

        public void AddHeader(string name, string value) => headers.Add(new KeyValuePair<string, string>(name, value));

        // Fields go out as a form-urlencoded body.
        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));

        // Aborting a request on its way ends it as Aborted; a websocket's connect ends with it.
        public void Abort() => (abort ??= new CancellationTokenSource()).Cancel();

        internal CancellationToken AbortToken => (abort ??= new CancellationTokenSource()).Token;

        public HTTPRequest Send()
        {
            HTTPUpdateDelegator.CheckInstance();
            var message = BuildMessage();
            abort = new CancellationTokenSource();
            State = HTTPRequestStates.Queued;
            Interlocked.Increment(ref UnityEngine.EngineLoop.pending);
            Task.Run(() => Run(message, abort));
            return this;
        }


        HttpRequestMessage BuildMessage()
        {
            var message = new HttpRequestMessage(new HttpMethod(MethodType.ToString().ToUpperInvariant()), Uri);
            message.Options.Set(HTTPManager.ConnectTimeoutKey, ConnectTimeout);
            if (!HTTPManager.KeepAliveDefaultValue)
                message.Headers.ConnectionClose = true;
            if (fields.Count > 0)
                message.Content = new FormUrlEncodedContent(fields);
            foreach (var header in headers)
                message.Headers.TryAddWithoutValidation(header.Key, header.Value);
            return message;
        }

        async Task Run(HttpRequestMessage message, CancellationTokenSource aborted)
        {
            HTTPResponse response = null;
            Exception error = null;
            HTTPRequestStates result;
            using var timeout = new CancellationTokenSource(Timeout);
            using var linked = CancellationTokenSource.CreateLinkedTokenSource(aborted.Token, timeout.Token);
            try
            {
                State = HTTPRequestStates.Processing;
                using var answer = await HTTPManager.Client.SendAsync(message, HttpCompletionOption.ResponseHeadersRead, linked.Token);
                response = new HTTPResponse(answer);
                Response = response;
                int length = (int)(answer.Content.Headers.ContentLength ?? 0);
                using var body = await answer.Content.ReadAsStreamAsync(linked.Token);
                var buffer = new byte[64 * 1024];
                var received = new MemoryStream();
                int downloaded = 0, read;
                while ((read = await body.ReadAsync(buffer, 0, buffer.Length, linked.Token)) > 0)
                {
                    downloaded += read;
                    received.Write(buffer, 0, read);
                    if (UseStreaming && received.Length >= StreamFragmentSize)
                    {
                        response.AddFragment(received.ToArray());
                        received.SetLength(0);
                        HTTPUpdateDelegator.Post(DeliverFragments);
                    }
                    int progress = downloaded;
                    HTTPUpdateDelegator.Post(() => OnProgress?.Invoke(this, progress, length));
                }
                if (!UseStreaming)
                    response.Data = received.ToArray();
                else if (received.Length > 0)
                    response.AddFragment(received.ToArray());
                result = HTTPRequestStates.Finished;
            }
            catch (Exception e)
            {
                error = e;
                result = aborted.IsCancellationRequested ? HTTPRequestStates.Aborted
                    : timeout.IsCancellationRequested ? HTTPRequestStates.TimedOut
                    : IsConnectTimeout(e) ? HTTPRequestStates.ConnectionTimedOut
                    : HTTPRequestStates.Error;
            }
            message.Dispose();
            HTTPUpdateDelegator.Post(() => { Interlocked.Decrement(ref UnityEngine.EngineLoop.pending); Finish(result, result == HTTPRequestStates.Finished ? response : null, error); });
        }

        // While streaming, each batch of fragments reaches the callback with the state still Processing.
        void DeliverFragments()
        {
            if (State == HTTPRequestStates.Processing && Response != null && Response.HasFragments)
                Callback?.Invoke(this, Response);
        }

        void Finish(HTTPRequestStates result, HTTPResponse response, Exception error)
        {
            Response = response;
            Exception = error;
            State = result;
            Callback?.Invoke(this, response);
            if (response != null)
                response.IsStreamingFinished = true;
        }

        static bool IsConnectTimeout(Exception e)
        {
            for (; e != null; e = e.InnerException)
                if (e is TimeoutException)
                    return true;
            return false;
        }

        // A coroutine that yields on the request waits until it has finished one way or another.
        public object Current => null;
        public bool MoveNext() => State < HTTPRequestStates.Finished;
        public void Reset() => throw new NotSupportedException();
    }
}
