// Stand-in for the asset update server: the bundle list (version.json) that Lnk.AssetUpdater reads, and the bundles.
// It serves the bundle files of the folder PELTETO_UPDATE_BUNDLES names (each file a bundle, named by its path below the
// folder, in the form UnityEngine.AssetBundle reads: a zip archive of its assets); with no folder set it serves none, so
// whatever the client holds is current and nothing needs updating.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;

namespace StandIns
{
    public static class UpdateServerStandIn
    {
        static readonly object gate = new object();
        static StandInListener listener;
        // The folder of the bundles served (read at Start), or null.
        static string folder;

        public static void Start(string baseUrl)
        {
            lock (gate)
            {
                if (listener != null)
                    throw new InvalidOperationException("UpdateServerStandIn is already running");
                string setting = Environment.GetEnvironmentVariable("PELTETO_UPDATE_BUNDLES");
                folder = string.IsNullOrEmpty(setting) ? null : Path.GetFullPath(setting);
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

        // The bundles served, as BundleList's entries: the name (its path below the folder), its size and its content's hash.
        static List<object> Bundles()
        {
            if (folder == null || !Directory.Exists(folder)) return new List<object>();
            return Directory.GetFiles(folder, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal).Select(f =>
            {
                byte[] data = File.ReadAllBytes(f);
                return (object)new { name = Path.GetRelativePath(folder, f).Replace(Path.DirectorySeparatorChar, '/'), size = (uint)data.Length, hash = Convert.ToHexString(SHA1.HashData(data)).ToLowerInvariant() };
            }).ToList();
        }

        static object Answer(HttpListenerContext context, string path)
        {
            if (context.Request.HttpMethod == "GET" && path == "/version.json")
                return new { bundles = Bundles() };
            // A bundle of the folder, by its name.
            if (context.Request.HttpMethod == "GET" && folder != null)
            {
                string file = Path.GetFullPath(Path.Combine(folder, Uri.UnescapeDataString(path).TrimStart('/')));
                if (file.StartsWith(folder + Path.DirectorySeparatorChar) && File.Exists(file))
                    return File.ReadAllBytes(file);
            }
            Console.WriteLine("UpdateServerStandIn: nothing answers " + context.Request.HttpMethod + " " + path);
            throw new Refusal(404, GameErrors.NoRoute);
        }
    }
}
