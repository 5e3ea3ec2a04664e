/*
 * Plays the one serialized cutscene, notifies GameManager at start and finish, and hands the
 * finish to a one-shot handler.
 */
using CinemaDirector;
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// Plays the scene's cutscene; GameManager pauses the game while it runs, and the caller's
    /// handler runs once it has finished.
    /// </summary>
    public class CinemaManager : MonoSingleton<CinemaManager>
    {
        [SerializeField]
        private Cutscene cutScene;

        private CutsceneHandler _finished;

        public bool isPlayingCutScene()
        {
            // cutScene must be assigned in the inspector, since it is read without a null check.
            return cutScene.State == Cutscene.CutsceneState.Playing;
        }

        public void playCutScene(CutsceneHandler finished)
        {
            _finished = finished;
            // Removing before adding keeps a single subscription, even when playCutScene is called
            // again before the cutscene finishes.
            cutScene.CutsceneFinished -= onCutSceneFinished;
            cutScene.CutsceneFinished += onCutSceneFinished;
            MonoSingleton<GameManager>.instance.cinemaCutSceneStarted();
            cutScene.Play();
        }

        private void onCutSceneFinished(object sender, CutsceneEventArgs e)
        {
            cutScene.CutsceneFinished -= onCutSceneFinished;
            MonoSingleton<GameManager>.instance.cinemaCutSceneStopped();

            // The handler is cleared before it runs, so a handler that starts another cutscene
            // keeps its new handler.
            CutsceneHandler finished = _finished;
            _finished = null;
            if (finished != null)
            {
                finished(sender, e);
            }
        }
    }
}
