// Stand-in for the front of the game's web servers: an HttpListener on a thread of its own that answers each request with JSON.
using System;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;

namespace StandIns
{
    // A request the server turns down: the HTTP status and the errorCode the client reads from the answer.
    sealed class Refusal : Exception
    {
        public readonly int Status, Code;

        public Refusal(int status, int code) : base("refused with " + code)
        {
            Status = status;
            Code = code;
        }
    }

    sealed class StandInListener
    {
        readonly HttpListener listener = new HttpListener();
        readonly Thread thread;
        readonly string name, basePath;
        readonly Func<HttpListenerContext, string, object> answer;

        // answer gets the request and its path below baseUrl ("/login"), and returns the object to send as JSON (or a file's bytes).
        public StandInListener(string name, string baseUrl, Func<HttpListenerContext, string, object> answer)
        {
            this.name = name;
            this.answer = answer;
            basePath = new Uri(baseUrl).AbsolutePath.TrimEnd('/');
            listener.Prefixes.Add(baseUrl.TrimEnd('/') + "/");
            listener.Start();
            thread = new Thread(Run) { IsBackground = true, Name = name };
            thread.Start();
        }

        public void Stop()
        {
            listener.Close();
            thread.Join();
        }

        void Run()
        {
            while (true)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; } // closed by Stop
                Serve(context);
            }
        }

        void Serve(HttpListenerContext context)
        {
            HttpListenerResponse response = context.Response;
            string path = context.Request.Url.AbsolutePath.Substring(basePath.Length);
            object body;
            try
            {
                body = answer(context, path.Length == 0 ? "/" : path);
            }
            catch (Refusal refusal)
            {
                response.StatusCode = refusal.Status;
                body = new { errorCode = refusal.Code };
            }
            catch (Exception e)
            {
                Console.WriteLine(name + ": " + context.Request.HttpMethod + " " + path + " failed: " + e);
                response.StatusCode = 500;
                body = new { errorCode = GameErrors.ServerFault };
            }
            // A file's bytes go as they are; anything else as JSON.
            byte[] bytes = body as byte[] ?? Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(body));
            try
            {
                response.ContentType = body is byte[] ? "application/octet-stream" : "application/json; charset=utf-8";
                response.ContentLength64 = bytes.Length;
                response.OutputStream.Write(bytes, 0, bytes.Length);
                response.Close();
            }
            catch (Exception) { } // the client went away, or the listener was closed
        }
    }
}
