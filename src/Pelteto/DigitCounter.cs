namespace Pelteto
{
    using UnityEngine;

    /// <summary>
    /// A battle counter shown as a number that pops up with a scale tween and hides on demand.
    /// </summary>
    public class DigitCounter : MonoBehaviour
    {
        [SerializeField]
        protected GameObject root;
        [SerializeField]
        protected UILabel countLabel;

        private TweenScale _tween;

        protected virtual void Awake()
        {
            _tween = root.GetComponent<TweenScale>();
            root.SetActive(false);
        }

        public void show(int count)
        {
            countLabel.text = count.ToString();
            root.SetActive(true);
            if (_tween != null)
            {
                _tween.ResetToBeginning();
                _tween.PlayForward();
            }
        }

        public void hide()
        {
            root.SetActive(false);
        }
    }
}
