/*
 * Drives a tutorial step's text box together with its dim and arrow. setStep passes the step on to
 * both before deciding its own visibility. Presses are relayed through eventPopupPressed and
 * eventPopupDimPressed.
 */
using System;
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// The step's text box. It also sets the dim and the arrow, which follow the popup's step.
    /// </summary>
    public class TutorialPopup : MonoBehaviour
    {
        [SerializeField] UILabel message;

        public TutorialDim dim;
        public TutorialArrow arrow;

        public event Action eventPopupPressed;
        public event Action eventPopupDimPressed;

        public void setStep(TutorialStep step, DataCode.Value tutorialCode)
        {
            if (null != dim)
            {
                dim.setStep(step, tutorialCode);
            }
            if (null != arrow)
            {
                arrow.setStep(step, tutorialCode);
            }

            string text = null == step ? null : L10n.getDataCodeDesc(tutorialCode, string.Empty);
            // The popup shows only when the description text is non-empty and the step is not an
            // EventDialog. A null step yields null text, so the && stops before step.commonData is
            // read.
            bool show = !string.IsNullOrEmpty(text) && TutorialDisplayType.EventDialog != step.commonData.displayType;
            if (show && null != message)
            {
                message.text = text;
            }
            gameObject.SetActive(show);
        }

        public void pressedPopup()
        {
            if (null != eventPopupPressed)
            {
                eventPopupPressed();
            }
        }

        // A press on the popup's own backdrop.
        public void pressedPopupDim()
        {
            if (null != eventPopupDimPressed)
            {
                eventPopupDimPressed();
            }
        }
    }
}
