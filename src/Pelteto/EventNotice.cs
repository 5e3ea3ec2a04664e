using System;
using System.Collections.Generic;
using Pelteto.Protocol;
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// The event banners, one at a time; closing the last one hides the panel and runs the
    /// callback. Shown on its own (requested from a menu) it skips nothing; shown with the other
    /// notices it offers "not again today", and is skipped for the rest of a day it was ticked.
    /// </summary>
    public class EventNotice : MonoBehaviour
    {
        const string keyHiddenDay = "EventNoticeHiddenDay";

        [SerializeField]
        private UITexture bannerTexture;
        [SerializeField]
        private UIToggle hideTodayToggle;

        private List<NoticeData> _notices;
        private int _index;
        private Action _callback;
        private bool _isRequested;

        public void show(NoticeList notices, Action callback, bool isRequested)
        {
            _notices = notices.List;
            _index = 0;
            _callback = callback;
            _isRequested = isRequested;

            bool hiddenToday = !isRequested && PlayerPrefs.GetString(keyHiddenDay) == today();
            if (hiddenToday || _notices == null || _notices.Count == 0)
            {
                finish();
                return;
            }
            gameObject.SetActive(true);
            hideTodayToggle.gameObject.SetActive(!isRequested);
            hideTodayToggle.value = false;
            showBanner();
        }

        public void gevClose()
        {
            _index++;
            if (_index < _notices.Count)
            {
                showBanner();
                return;
            }
            if (!_isRequested && hideTodayToggle.value)
            {
                PlayerPrefs.SetString(keyHiddenDay, today());
                PlayerPrefs.Save();
            }
            finish();
        }

        private void showBanner()
        {
            int index = _index;
            MonoSingleton<StreamingImageManager>.instance.GetBannerImage(_notices[index].URL, (Texture2D texture) =>
            {
                // A banner that arrives after the player has moved on is not shown.
                if (index == _index)
                {
                    bannerTexture.mainTexture = texture;
                }
            });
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

        private static string today()
        {
            return DateTime.Now.ToString("yyyyMMdd");
        }
    }
}
