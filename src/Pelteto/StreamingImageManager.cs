/*
 * Fetches banner textures by URL and keeps each one in _textures. A later request for a URL
 * already fetched gets its callback at once, with no download. Otherwise a coroutine waits for the
 * download, stores the texture and then calls back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// Downloads banner images by URL, one download per URL; later requests get the kept texture.
    /// </summary>
    public class StreamingImageManager : MonoSingleton<StreamingImageManager>
    {
        private Dictionary<string, Texture2D> _textures = new Dictionary<string, Texture2D>();

        public void GetBannerImage(string url, Action<Texture2D> callback)
        {
            Texture2D texture;
            if (_textures.TryGetValue(url, out texture))
            {
                callback(texture);
                return;
            }
            StartCoroutine(downloadBanner(url, callback));
        }

        private IEnumerator downloadBanner(string url, Action<Texture2D> callback)
        {
            WWW www = new WWW(url);
            yield return www;

            Texture2D texture = www.textureNonReadable;
            // This uses the indexer rather than Add, so a second download of the same URL
            // overwrites the entry instead of throwing.
            _textures[url] = texture;
            callback(texture);
        }
    }
}
