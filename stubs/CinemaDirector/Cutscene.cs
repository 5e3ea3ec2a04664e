// Stand-in for Cinema Director (CinemaDirector.Cutscene): a cutscene that runs over its duration on
// the frame loop and then raises CutsceneFinished; nothing is animated.
using UnityEngine;

namespace CinemaDirector
{
    public class Cutscene : MonoBehaviour
    {
        public enum CutsceneState { Inactive, Playing, Paused }

        public float Duration = 30f;

        public float RunningTime { get; private set; }
        public CutsceneState State { get; private set; }

        public event CutsceneHandler CutsceneFinished;

        public void Play()
        {
            if (State == CutsceneState.Inactive)
                RunningTime = 0f;
            State = CutsceneState.Playing;
        }

        public void Pause()
        {
            if (State == CutsceneState.Playing)
                State = CutsceneState.Paused;
        }

        public void Skip()
        {
            Stop();
        }

        public void Stop()
        {
            State = CutsceneState.Inactive;
            RunningTime = 0f;
            if (CutsceneFinished != null)
                CutsceneFinished(this, new CutsceneEventArgs());
        }

        void Update()
        {
            if (State != CutsceneState.Playing)
                return;
            RunningTime += Time.deltaTime;
            if (RunningTime >= Duration)
                Stop();
        }
    }
}
