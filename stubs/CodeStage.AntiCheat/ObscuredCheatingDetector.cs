// Stand-in for Code Stage Anti-Cheat Toolkit (CodeStage.AntiCheat.Detectors.ObscuredCheatingDetector):
// detection starts and keeps its callback, but the plain-value obscured types give nothing to
// detect, so the callback is never called.
using System;

namespace CodeStage.AntiCheat.Detectors
{
    public class ObscuredCheatingDetector
    {
        static Action detectionCallback;

        static bool running;

        public static void StartDetection(Action callback)
        {
            detectionCallback = callback;
            running = true;
        }
    }
}
