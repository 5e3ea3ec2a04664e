using System;
using System.Collections.Generic;
using Pelteto.Protocol;
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// The game's text notices, one page at a time in a web view; OK on the last page closes the
    /// panel and runs the callback.
    /// </summary>
    public class GameNotice : MonoBehaviour
    {
        [SerializeField]
        private WebViewSprite webView;

        private List<NoticeData> _notices;
        private int _index;
        private Action _callback;

        public void show(NoticeList notices, Action callback)
        {
            _notices = notices.List;
            _index = 0;
            _callback = callback;
            if (_notices == null || _notices.Count == 0)
            {
                finish();
                return;
            }
            gameObject.SetActive(true);
            webView.open(_notices[_index].URL);
        }

        public void gevOk()
        {
            _index++;
            if (_index < _notices.Count)
            {
                webView.open(_notices[_index].URL);
                return;
            }
            webView.close();
            finish();
        }

        private void finish()
        {
            gameObject.SetActive(false);
            Action callback = _callback;
            _callback = null;
            if (callback != null)
            {
                callback();
            }
        }
    }
}
