// Stand-in for the asset update server: the bundle list (version.json) that Lnk.AssetUpdater reads. It serves no bundles,
// so whatever the client holds is current and nothing needs updating.
using System;
using System.Collections.Generic;
using System.Net;

namespace StandIns
{
    public static class UpdateServerStandIn
    {
        static readonly object gate = new object();
        static StandInListener listener;
        // The bundles served, as BundleList's entries (name, size, hash): none.
        static readonly List<object> bundles = new List<object>();

        public static void Start(string baseUrl)
        {
            lock (gate)
            {
                if (listener != null)
                    throw new InvalidOperationException("UpdateServerStandIn is already running");
                listener = new StandInListener("UpdateServerStandIn", baseUrl, Answer);
            }
        }

        public static void Stop()
        {
            lock (gate)
            {
                listener?.Stop();
                listener = null;
            }
        }

        static object Answer(HttpListenerContext context, string path)
        {
            if (context.Request.HttpMethod == "GET" && path == "/version.json")
                return new { bundles };
            Console.WriteLine("UpdateServerStandIn: nothing answers " + context.Request.HttpMethod + " " + path);
            throw new Refusal(404, GameErrors.NoRoute);
        }
    }
}
