using System;
using System.Collections;
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// Exp bar of an avatar or supporter with its level label. It is set to a starting state and
    /// then fills up to the avatar's current exp, wrapping once per level gained.
    /// </summary>
    public class AvatarExpProgressBar : MonoBehaviour
    {
        const float fillSecondsPerLevel = 0.8f;

        [SerializeField] private UIProgressBar progressBar;
        [SerializeField] private UILabel levelLabel;
        [SerializeField] private GameObject levelUpEffect;

        private int _shownLevel;
        private float _shownRatio;

        /// <summary>
        /// fromPrevious starts the bar at the exp held before the last change, for an avatar whose
        /// new exp is already set; otherwise it starts at the current exp.
        /// </summary>
        public void initialize(AvatarBase avatar, bool fromPrevious)
        {
            _shownLevel = fromPrevious ? avatar.prevLevel : avatar.currentLevel;
            _shownRatio = fromPrevious ? avatar.prevExpRatio : avatar.currentExpRatio;
            levelUpEffect.SetActive(false);
            show();
        }

        public IEnumerator gainExpProgressBar(AvatarBase avatar, Action onFinished, Action onLevelUp = null)
        {
            int targetLevel = avatar.currentLevel;
            float targetRatio = avatar.currentExpRatio;

            while (_shownLevel < targetLevel)
            {
                yield return fill(1f);
                _shownLevel++;
                _shownRatio = 0f;
                levelUpEffect.SetActive(true);
                show();
                if (onLevelUp != null)
                {
                    onLevelUp();
                }
            }
            yield return fill(targetRatio);

            if (onFinished != null)
            {
                onFinished();
            }
        }

        /// <summary>
        /// Shows the avatar's current exp at once.
        /// </summary>
        public void setImmediate(AvatarBase avatar)
        {
            levelUpEffect.SetActive(avatar.currentLevel > _shownLevel);
            _shownLevel = avatar.currentLevel;
            _shownRatio = avatar.currentExpRatio;
            show();
        }

        IEnumerator fill(float targetRatio)
        {
            while (_shownRatio < targetRatio)
            {
                _shownRatio = Mathf.Min(targetRatio, _shownRatio + Time.deltaTime / fillSecondsPerLevel);
                show();
                yield return null;
            }
        }

        void show()
        {
            progressBar.value = _shownRatio;
            levelLabel.text = string.Format("Lv{0}", _shownLevel);
        }
    }
}
