using System;
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// Darkens the screen while a step waits for a GUI touch. A press on the dark field and a press
    /// on the lit button are reported apart.
    /// </summary>
    public class TutorialDim : MonoBehaviour
    {
        public GameObject addRoot;

        public event Action eventDimButtonPressed;
        public event Action eventDimFieldPressed;

        TutorialStep _step;

        public void setStep(TutorialStep step, DataCode.Value tutorialCode)
        {
            _step = step;
            gameObject.SetActive(null != step && TutorialInputType.GUITouch == step.commonData.inputType);
        }

        // The lit hole over the target widget.
        public void pressedButton()
        {
            if (null != _step && null != eventDimButtonPressed)
            {
                eventDimButtonPressed();
            }
        }

        void OnClick()
        {
            if (null != _step && null != eventDimFieldPressed)
            {
                eventDimFieldPressed();
            }
        }
    }
}
