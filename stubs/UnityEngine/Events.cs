// Stand-in for Unity's engine (UnityEngine.Events): the UnityAction delegate that SceneManager.sceneLoaded uses.
namespace UnityEngine.Events
{
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}
