using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// The skip button, shown on steps that allow it.
    /// </summary>
    public class TutorialSkip : MonoBehaviour
    {
        public void setStep(TutorialStep step, DataCode.Value tutorialCode)
        {
            gameObject.SetActive(null != step && step.commonData.showSkipButton && TutorialManager.instance.enableSkip());
        }

        void OnClick()
        {
            TutorialManager.instance.skipTutorial();
        }
    }
}
