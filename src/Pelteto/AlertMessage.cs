/*
 * Queues short on-screen notices in two independent places and shows them one at a time. The
 * static show methods only enqueue, through instance. Once a frame, Update retires the current
 * notice when its end time has passed and then starts the next queued one, so a notice can follow
 * its predecessor in the same frame. Times come from Time.realtimeSinceStartup, so pausing or
 * slowing the game does not stretch them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// Short notices over the game: one line at the bottom, or a title and contents at the top.
    /// Each place shows its notices one after another, each for its time (real time, so pauses
    /// do not hold them).
    /// </summary>
    public class AlertMessage : MonoSingleton<AlertMessage>
    {
        const float bottomDuration = 1f;
        const float topDuration = 3f;

        [SerializeField] UILabel bottomLabel;
        [SerializeField] UILabel topTitleLabel;
        [SerializeField] UILabel topContentsLabel;

        /// <summary>
        /// A queued notice; bottom notices leave title and onClosed unset.
        /// </summary>
        class Notice
        {
            public string title;
            public string text;
            public Color color;
            public float duration;
            public Action onClosed;
        }

        readonly Queue<Notice> _bottomNotices = new Queue<Notice>();
        readonly Queue<Notice> _topNotices = new Queue<Notice>();
        /// <summary>
        /// The notice now on screen in each place, or null when that place is free; its end time is
        /// set at the moment it is shown.
        /// </summary>
        Notice _bottomShown;
        Notice _topShown;
        float _bottomEndTime;
        float _topEndTime;

        static public void showBottomMessage(string message, Color color, float duration = bottomDuration)
        {
            // Three notices enqueued together at time 0 with the default duration appear at about
            // 0, 1 and 2 seconds.
            instance._bottomNotices.Enqueue(new Notice { text = message, color = color, duration = duration });
        }

        static public void showTopMessage(string title, string contents, Action onClosed = null)
        {
            // Top notices always last topDuration and are drawn in white.
            instance._topNotices.Enqueue(new Notice { title = title, text = contents, color = Color.white, duration = topDuration, onClosed = onClosed });
        }

        static public void showQuestComplete(string questName)
        {
            showTopMessage(L10n.getText("txt_alert_quest_complete"), questName);
        }

        static public void showOpenedExpedition(DataCode.Value sceneCode)
        {
            showTopMessage(L10n.getText("txt_alert_open_expedition_title"), string.Format(L10n.getText("txt_alert_open_expedition_contents"), L10n.getDataCodeName(sceneCode)));
        }

        /// <summary>
        /// Shown only for the levels that open something, i.e. that have a text.
        /// </summary>
        static public void showOpenedContentsByLevel(int level)
        {
            string key = "txt_alert_open_contents_lv" + level;
            string contents = L10n.getText(key);
            // A text that comes back equal to its own key is taken as no text for that level.
            if (contents != key)
            {
                showTopMessage(string.Format(L10n.getText("txt_alert_open_contents_title"), level), contents);
            }
        }

        static public void showCombatPower(int change)
        {
            if (change == 0)
            {
                return;
            }
            // For -150 the amount is "▼ " followed by L10n.toIntString(150), shown in red; a rise
            // uses the upper-arrow form and Colors.itemUpper.
            string amount = change > 0 ? L10n.getUpperArrowNumber(change) : "▼ " + L10n.toIntString(-change);
            showBottomMessage(string.Format("{0} {1}", L10n.getText("txt_ui_battlepower"), amount), change > 0 ? Colors.itemUpper : Color.red);
        }

        void Update()
        {
            float now = Time.realtimeSinceStartup;
            if (_bottomShown != null && now >= _bottomEndTime)
            {
                close(_bottomShown, bottomLabel, null);
                _bottomShown = null;
            }
            if (_bottomShown == null && _bottomNotices.Count > 0)
            {
                _bottomShown = _bottomNotices.Dequeue();
                _bottomEndTime = now + _bottomShown.duration;
                show(bottomLabel, _bottomShown.text, _bottomShown.color);
            }

            if (_topShown != null && now >= _topEndTime)
            {
                close(_topShown, topTitleLabel, topContentsLabel);
                _topShown = null;
            }
            // This runs after the close step, so a notice that onClosed enqueued is shown in this
            // same frame.
            if (_topShown == null && _topNotices.Count > 0)
            {
                _topShown = _topNotices.Dequeue();
                _topEndTime = now + _topShown.duration;
                show(topTitleLabel, _topShown.title, _topShown.color);
                show(topContentsLabel, _topShown.text, _topShown.color);
            }
        }

        static void show(UILabel label, string text, Color color)
        {
            // A missing label only skips drawing; the notice still runs its full time and still
            // fires onClosed.
            if (label == null)
            {
                return;
            }
            label.text = text;
            label.color = color;
            label.gameObject.SetActive(true);
        }

        static void close(Notice notice, UILabel label, UILabel secondLabel)
        {
            if (label != null)
            {
                label.gameObject.SetActive(false);
            }
            if (secondLabel != null)
            {
                secondLabel.gameObject.SetActive(false);
            }
            // Called only after both labels are hidden.
            if (notice.onClosed != null)
            {
                notice.onClosed();
            }
        }
    }
}
