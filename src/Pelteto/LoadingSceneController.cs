using System.Collections;
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// The loading screen between two scenes: the loading scene replaces the old scene first, so
    /// the old scene's objects are gone before the next scene loads. The screen stays over the new scene for
    /// one frame, or until hide is called.
    /// </summary>
    public class LoadingSceneController : MonoSingleton<LoadingSceneController>
    {
        public override void Init()
        {
            DontDestroyOnLoad(this);
        }

        static public void load(string sceneName)
        {
            LoadingSceneController controller = MonoSingleton<LoadingSceneController>.instance;
            controller.StartCoroutine(controller.loadScene(sceneName));
        }

        static public void hide()
        {
            MonoSingleton<LoadingSceneController>.destroy();
        }

        private IEnumerator loadScene(string sceneName)
        {
            // A scene load happens at the end of the frame it is asked in.
            UnityEngine.SceneManagement.SceneManager.LoadScene(SceneType.Loading.ToString());
            yield return null;

            UnityEngine.SceneManagement.SceneManager.LoadScene(sceneName);
            yield return null;

            hide();
        }
    }
}
