// Stand-in for BestHTTP's HTTPResponse: status, headers (names in lower case) and body of an answer.
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;

namespace BestHTTP
{
    public sealed class HTTPResponse
    {
        public int StatusCode { get; }
        public string Message { get; }
        public bool IsSuccess => (StatusCode >= 200 && StatusCode < 300) || StatusCode == 304;
        public Dictionary<string, List<string>> Headers { get; } = new();
        public byte[] Data { get; internal set; }
        public bool IsStreamingFinished { get; internal set; }

        readonly List<byte[]> fragments = new();

        /// <summary>
        /// Built from an HttpClient answer, merging the message's and the content's headers;
        /// BestHTTP's own HTTPResponse instead reads status line, headers and body from its
        /// connection stream.
        /// </summary>
        internal HTTPResponse(HttpResponseMessage answer)
        {
            StatusCode = (int)answer.StatusCode;
            Message = answer.ReasonPhrase;
            foreach (var header in answer.Headers.Concat(answer.Content.Headers))
            {
                string name = header.Key.ToLowerInvariant();
                if (!Headers.TryGetValue(name, out var values))
                    Headers[name] = values = new List<string>();
                values.AddRange(header.Value);
            }
        }

        internal bool HasFragments { get { lock (fragments) return fragments.Count > 0; } }

        internal void AddFragment(byte[] fragment)
        {
            lock (fragments)
                fragments.Add(fragment);
        }

        // Hands over the fragments received since the last call, or null when there are none.
        public List<byte[]> GetStreamedFragments()
        {
            lock (fragments)
            {
                if (fragments.Count == 0)
                    return null;
                var taken = new List<byte[]>(fragments);
                fragments.Clear();
                return taken;
            }
        }
    }
}
