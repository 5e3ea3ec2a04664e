/*
 * Plays the supporter gacha clip, showing the cash cube or the gold cube depending on isCash.
 * Awake marks the same clip name as skippable, and skip hands off to the animation handler.
 */
using UnityEngine;

namespace Pelteto
{
    public class SupporterGacha : MonoBehaviour
    {
        void Awake()
        {
            animationEvent.setSkippableClipName(clipName);
        }

        [SerializeField] GuiAnimationEventHandler animationEvent;

        [SerializeField] GameObject cubeCash;
        [SerializeField] GameObject cubeGold;

        const string clipName = "SupporterGacha";

        public void play(bool isCash)
        {
            cubeCash.SetActive(isCash);
            cubeGold.SetActive(!isCash);

            animationEvent.playClip(SupporterGacha.clipName);
        }

        public void skip()
        {
            animationEvent.gevSkip();
        }
    }
}
