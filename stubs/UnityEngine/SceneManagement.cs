// Stand-in for Unity's engine (UnityEngine.SceneManagement): loading a scene happens at the end of the frame; its objects come from EngineLoop.SceneBuilder.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        readonly string sceneName;
        internal Scene(string name) => sceneName = name;
        public string name => sceneName;
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        internal static void RaiseSceneLoaded(Scene s, LoadSceneMode mode) => sceneLoaded?.Invoke(s, mode);
        public static void LoadScene(string sceneName) => EngineLoop.LoadScene(sceneName, false);
        public static void LoadScene(int sceneBuildIndex) => EngineLoop.LoadScene(EngineLoop.SceneName(sceneBuildIndex), false);
    }
}
