namespace Pelteto
{
    using UnityEngine;

    /// <summary>
    /// A box with a title, a message, a progress bar with its text and a close button; the close
    /// button is reported through eventClose.
    /// </summary>
    public class ProgressBox : MonoBehaviour
    {
        public delegate void CloseDelegate();

        public event CloseDelegate eventClose;

        [SerializeField]
        private UILabel titleLabel;
        [SerializeField]
        private UILabel messageLabel;
        [SerializeField]
        private UILabel bottomMessageLabel;
        [SerializeField]
        private UIProgressBar progressBar;
        [SerializeField]
        private UILabel progressLabel;

        public void setTitle(string title)
        {
            titleLabel.text = title;
        }

        public void setMessage(string message)
        {
            messageLabel.text = message;
        }

        public void setBottomMessage(string message)
        {
            bottomMessageLabel.text = message;
        }

        /// <summary>
        /// Without a text the bar shows the percentage, e.g. 0.25 as 25%.
        /// </summary>
        public void setProgress(float progress, string text)
        {
            progressBar.value = progress;
            progressLabel.text = text != null ? text : string.Format("{0}%", Mathf.FloorToInt(progress * 100f));
        }

        public void setProgressSecond(float progress, int elapsedSeconds, int totalSeconds)
        {
            setProgress(progress, string.Format("{0} / {1}", elapsedSeconds, totalSeconds));
        }

        public float getProgress()
        {
            return progressBar.value;
        }

        public void gevClose()
        {
            if (eventClose != null)
            {
                eventClose();
            }
        }
    }
}
