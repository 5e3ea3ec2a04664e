// Stand-in for Unity's engine (UnityEngine.WWW): a real download over HttpClient, waited on by a coroutine.
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        static readonly HttpClient client = new HttpClient();
        readonly string url;
        readonly Task<byte[]> download;
        public WWW(string url)
        {
            this.url = url;
            download = client.GetByteArrayAsync(url);
        }
        public override bool keepWaiting => !download.IsCompleted;
        public Texture2D textureNonReadable
        {
            get
            {
                var t = new Texture2D(2, 2) { name = url };
                if (download.IsCompletedSuccessfully) t.LoadImage(download.Result);
                return t;
            }
        }
    }
}
