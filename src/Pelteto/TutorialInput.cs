using System.Collections;
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// Shows which input a step waits for (a finger on the target widget, or the field). The
    /// indicator appears after the default delay plus the step's own delay.
    /// </summary>
    public class TutorialInput : MonoBehaviour
    {
        Coroutine _show;
        [SerializeField] GameObject indicator;

        public float defaultInputDelay;
        public GameObject addRoot;
        public TutorialPopup popup;

        public void setStep(TutorialStep step, DataCode.Value tutorialCode)
        {
            if (null != _show)
            {
                StopCoroutine(_show);
                _show = null;
            }
            if (null != indicator)
            {
                indicator.SetActive(false);
            }
            gameObject.SetActive(null != step);
            if (null != step)
            {
                _show = StartCoroutine(showIndicator(step));
            }
        }

        IEnumerator showIndicator(TutorialStep step)
        {
            yield return new WaitForSeconds(defaultInputDelay + step.inputData.inputDisplayDuration);

            if (null == indicator)
            {
                yield break;
            }

            var target = step.popupData.targetWidget;
            indicator.transform.position = null != target ? target.transform.position : addRoot.transform.position;
            float flip = step.inputData.indicatorFlip ? -1f : 1f;
            indicator.transform.localScale = new Vector3(flip, 1f, 1f);
            indicator.SetActive(true);
        }
    }
}
