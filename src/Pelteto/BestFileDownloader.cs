/*
 * Implements IFileDownloader with BestHTTP coroutines. download loads the whole response into
 * memory and hands over its bytes, while downloadToFile streams the body straight into a file.
 * Both yield on the request until it ends and then call exactly one of the error or completion
 * callbacks. When no response arrived, the error is "No Response!" plus any exception text.
 */
using System;
using System.Collections;
using System.IO;
using BestHTTP;
using Lnk;
using UnityEngine;

namespace Pelteto
{
    public class BestFileDownloader : IFileDownloader
    {
        public virtual IEnumerator download(string url, Action<float> cbProgress, Action<string> cbError, Action<byte[]> cbComplete)
        {
            // The finish handler does nothing; the result is read after the yield below instead.
            var request = new HTTPRequest(new Uri(url), (req, resp) =>
            {
                switch (req.State)
                {
                    case HTTPRequestStates.Aborted:
                    case HTTPRequestStates.ConnectionTimedOut:
                    case HTTPRequestStates.TimedOut:
                        break;
                }
            });
            request.ConnectTimeout = TimeSpan.FromSeconds(5);
            // Progress is the downloaded fraction of the length the request reports.
            request.OnProgress = (req, downloaded, length) =>
            {
                cbProgress((float)downloaded / length);
            };
            request.Send();

            // Yielding the request suspends the coroutine until BestHTTP has finished it.
            yield return request;

            var response = request.Response;
            if (response != null)
            {
                if (response.IsSuccess)
                {
                    cbComplete(response.Data);
                }
                else
                {
                    cbError(response.Message);
                }
            }
            else
            {
                string error = "No Response!";
                if (request.Exception != null)
                {
                    error += " - " + request.Exception.Message;
                }
                cbError(error);
            }
        }

        public virtual IEnumerator downloadToFile(string url, string filePath, uint fileSize, Action<float> cbProgress, Action<string> cbError, Action cbComplete)
        {
            // If the file cannot be created, the error is reported and no request is made.
            FileStream fs = null;
            try
            {
                fs = File.Create(filePath);
            }
            catch (Exception e)
            {
                cbError(e.Message);
                yield break;
            }

            // While the request is processing or finished, each batch of received fragments is
            // appended to the file in the order it arrives.
            var request = new HTTPRequest(new Uri(url), (req, resp) =>
            {
                if (req.State == HTTPRequestStates.Processing || req.State == HTTPRequestStates.Finished)
                {
                    var fragments = resp.GetStreamedFragments();
                    if (fragments != null && fragments.Count > 0)
                    {
                        for (int i = 0, length = fragments.Count; i < length; i++)
                        {
                            var fragment = fragments[i];
                            fs.Write(fragment, 0, fragment.Length);
                        }
                    }
                }
                else
                {
                    switch (req.State)
                    {
                        case HTTPRequestStates.Aborted:
                        case HTTPRequestStates.ConnectionTimedOut:
                        case HTTPRequestStates.TimedOut:
                            break;
                    }
                }
            });
            // Connecting may take 4 seconds and the whole request 8. Streaming delivers the body
            // in fragments of up to 2,097,152 bytes instead of as one array.
            request.ConnectTimeout = TimeSpan.FromSeconds(4);
            request.Timeout = TimeSpan.FromSeconds(8);
            request.UseStreaming = true;
            request.StreamFragmentSize = 2 * 1024 * 1024;
            request.OnProgress = (req, downloaded, length) =>
            {
                // A known fileSize replaces the reported length. With fileSize 4,000,000 and
                // 1,000,000 bytes received, progress is 0.25.
                if (fileSize > 0)
                {
                    length = (int)fileSize;
                }
                cbProgress((float)downloaded / length);
            };
            request.Send();

            yield return request;

            HTTPResponse response = null;
            // Polls once a frame until the response reports streaming finished, or there is no
            // response, before the file is closed.
            while (true)
            {
                response = request.Response;
                if (response == null || response.IsStreamingFinished)
                {
                    break;
                }
                yield return null;
            }

            fs.Close();

            bool isSucceeded = false;
            if (response != null)
            {
                if (response.IsSuccess)
                {
                    isSucceeded = true;
                    cbComplete();
                }
                else
                {
                    cbError(response.Message);
                }
            }
            else
            {
                string error = "No Response!";
                if (request.Exception != null)
                {
                    error += " - " + request.Exception.Message;
                }
                cbError(error);
            }

            // Any failure deletes the partial file, so no truncated file is left at filePath.
            if (!isSucceeded)
            {
                File.Delete(filePath);
            }
            fs.Dispose();

            GC.Collect();
        }
    }
}
