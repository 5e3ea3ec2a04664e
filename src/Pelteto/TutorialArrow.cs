using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// Points at the step's target widget; shown only when the step has an arrow type.
    /// </summary>
    public class TutorialArrow : MonoBehaviour
    {
        public void setStep(TutorialStep step, DataCode.Value tutorialCode)
        {
            bool show = null != step && 0 != step.popupData.arrowType && null != step.popupData.targetWidget;
            gameObject.SetActive(show);
            if (show)
            {
                transform.position = step.popupData.targetWidget.transform.position;
                if (0 != step.popupData.arrowSize)
                {
                    float scale = step.popupData.arrowSize / 100f;
                    transform.localScale = new Vector3(scale, scale, 1f);
                }
            }
        }
    }
}
