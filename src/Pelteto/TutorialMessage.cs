/*
 * Shows a tutorial step's localized name for the step's message time and then hides itself. Each
 * setStep first stops a hide still pending from the previous step, so an older timer never hides
 * the new message early.
 */
using System.Collections;
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// A passing message: the step's text, shown for message_time seconds.
    /// </summary>
    public class TutorialMessage : MonoBehaviour
    {
        Coroutine _hide;
        [SerializeField] UILabel label;

        public void setStep(TutorialStep step, DataCode.Value tutorialCode)
        {
            if (null != _hide)
            {
                StopCoroutine(_hide);
                _hide = null;
            }
            // A null step, or a message time of zero or less, hides the object and starts no
            // timer.
            bool show = null != step && 0f < step.commonData.messageTime;
            gameObject.SetActive(show);
            if (show)
            {
                if (null != label)
                {
                    label.text = L10n.getDataCodeName(tutorialCode, string.Empty);
                }
                _hide = StartCoroutine(hideAfter(step.commonData.messageTime));
            }
        }

        IEnumerator hideAfter(float seconds)
        {
            yield return new WaitForSeconds(seconds);
            gameObject.SetActive(false);
        }
    }
}
