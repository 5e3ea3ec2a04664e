/*
 * Runs the clear-rank result display through a GuiAnimationEventHandler on the same object.
 * setAnimationEvent must run before hide, disableSkipBtn or showDailyGoldWhenSkipPressed, because
 * those methods use the stored handler without a null check. Once clearTutorial has been called,
 * the rank panel methods do nothing. The exp-gain callback is raised either directly or, when skip
 * is pressed, through the handler's skip action.
 */
namespace Pelteto {
    using UnityEngine;

    public class ClearRankReport : MonoBehaviour {
        public delegate void CallbackEventShowExpGain();

        [SerializeField]
        private UIPanel rankPanel;

        [SerializeField]
        private Animation rankAnimation;

        private GuiAnimationEventHandler _animationEventHandler;

        private bool _isTutorial;

        public CallbackEventShowExpGain eventShowExpGain;

        public void clearTutorial() {
            _isTutorial = true;
        }

        public void setAnimationEvent(GuiAnimationEventHandler.dAnimationFunc animationEvent) {
            _animationEventHandler = GetComponent<GuiAnimationEventHandler>();
            _animationEventHandler.setSkippableClipName("ClearRankShow");
            _animationEventHandler.animationEvent = animationEvent;
        }

        public void hide() {
            _animationEventHandler.playClip("ClearRankHide");
        }

        public void hideRankPanel(float scale) {
            if (_isTutorial) {
                return;
            }

            rankAnimation.enabled = false;
            rankPanel.alpha = scale;
        }

        public void deactiveRankPanel() {
            if (_isTutorial) {
                return;
            }

            rankPanel.gameObject.SetActive(false);
        }

        public void showRankObject() {
            if (_isTutorial) {
                return;
            }

            rankAnimation.Play("ResultRankAni");
        }

        public void disableSkipBtn() {
            _animationEventHandler.disableSkipBtn();
        }

        public void showRaidExpGain() {
            if (null != eventShowExpGain) {
                eventShowExpGain();
            }
        }

        /// <summary>
        /// The skip action is registered only if a callback exists at this moment. The lambda reads
        /// the field when skip fires, so it invokes whatever callback is assigned at that time.
        /// </summary>
        public void showDailyGoldWhenSkipPressed() {
            if (null != eventShowExpGain) {
                _animationEventHandler.doWhenSkip = () => {
                    eventShowExpGain();
                };
            }
        }
    }
}
