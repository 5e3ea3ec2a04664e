/*
 * Measures frame rate for the static fps property. Update adds one timeScale-scaled instantaneous
 * rate per frame, and a coroutine started in Init averages those sums every frequency seconds,
 * formats the result into sFPS and resets the sums.
 */
namespace Pelteto
{
    using System.Collections;
    using UnityEngine;

    public class FpsCounter : MonoSingleton<FpsCounter>
    {
        const int width = 80, height = 30;

        public Rect startRect = new Rect(Screen.width / 2 - width / 2, Screen.height - height,
                                         width, height);
        public bool updateColor = true;
        public bool allowDrag = true;
        public float frequency = 0.5F;
        public int nbDecimal = 1;

        float _accumulatedFps;
        int _frames;
        float _currentFps;
        string sFPS = string.Empty;

        public static float fps
        {
            get
            {
                if (MonoSingleton<FpsCounter>.hasInstance())
                {
                    return MonoSingleton<FpsCounter>.instance._currentFps;
                }

                // Without an instance callers get a fixed 30.
                return 30f;
            }
        }

        public override void Init()
        {
            StartCoroutine(FPS());
        }

        void Update()
        {
            // Example: timeScale 1 and deltaTime 0.02 add 50; at timeScale 0.5 the same frame adds
            // 25.
            _accumulatedFps += Time.timeScale / Time.deltaTime;
            ++_frames;
        }

        IEnumerator FPS()
        {
            for (;;)
            {
                _currentFps = _accumulatedFps / _frames;

                // With no frames since the last sample the average is 0/0, so it is shown as 0.
                if (float.IsNaN(_currentFps))
                {
                    _currentFps = 0;
                }

                sFPS = _currentFps.ToString("f" + Mathf.Clamp(nbDecimal, 0, 10));

                _accumulatedFps = 0.0f;
                _frames = 0;

                yield return new WaitForSeconds(frequency);
            }
        }
    }
}
