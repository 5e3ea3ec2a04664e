using System;
using System.Collections;

namespace Lnk
{
    /// <summary>
    /// Downloads one file for the AssetUpdater; each coroutine ends after calling either its error
    /// or its complete callback.
    /// </summary>
    public interface IFileDownloader
    {
        IEnumerator download(string url, Action<float> cbProgress, Action<string> cbError, Action<byte[]> cbComplete);
        IEnumerator downloadToFile(string url, string filePath, uint fileSize, Action<float> cbProgress, Action<string> cbError, Action cbComplete);
    }
}
