/*
 * OnPress records the press state and its start time, and Update polls every frame. Once a press
 * has lasted holdTime in unscaled real time, Update fires OnHold and then OnHoldEx, once per
 * press. A release after that fires OnRelease, and a release before it fires nothing.
 */
namespace Pelteto
{
    using System;
    using UnityEngine;

    /// <summary>
    /// Reports a press held for holdTime seconds on this widget, with its index, and the release
    /// that follows it.
    /// </summary>
    public class UI_HoldController : MonoBehaviour
    {
        public float holdTime = 0.5f;
        public int index;

        public Action<int> OnHold;
        public Action<int, UI_HoldController> OnHoldEx;
        public Action OnRelease;

        private bool _isPressed;
        private bool _isHolding;
        private float _pressTime;

        void OnPress(bool isPressed)
        {
            _isPressed = isPressed;
            if (isPressed)
            {
                _pressTime = Time.realtimeSinceStartup;
                return;
            }

            if (_isHolding)
            {
                _isHolding = false;
                if (OnRelease != null)
                {
                    OnRelease();
                }
            }
        }

        void Update()
        {
            // Example: with holdTime 0.5 and a press at 10.0, the hold fires on the first frame at
            // or after 10.5. _isHolding then blocks repeats until the release.
            if (!_isPressed || _isHolding || Time.realtimeSinceStartup - _pressTime < holdTime)
            {
                return;
            }

            _isHolding = true;
            if (OnHold != null)
            {
                OnHold(index);
            }
            if (OnHoldEx != null)
            {
                OnHoldEx(index, this);
            }
        }
    }
}
