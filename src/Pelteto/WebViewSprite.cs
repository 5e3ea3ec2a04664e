using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// A web page shown in place of a sprite: open shows the page at url, close hides it.
    /// </summary>
    public class WebViewSprite : MonoBehaviour
    {
        private string _url;

        public void open(string url)
        {
            _url = url;
            gameObject.SetActive(true);
        }

        public void close()
        {
            _url = null;
            gameObject.SetActive(false);
        }
    }
}
