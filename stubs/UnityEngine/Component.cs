// Stand-in for Unity's engine (UnityEngine.Component, UnityEngine.Behaviour): a part of a GameObject.
namespace UnityEngine
{
    /// <summary>
    /// Without a GameObject in go, name and transform give null while the GetComponent calls throw;
    /// setting enabled goes through EngineLoop's lifecycle.
    /// </summary>
    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject => go;
        public Transform transform => go?.transform;
        public override string name { get => go?.name; set { if (go is not null) go.name = value; } }
        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(string type) => go.GetComponent(type);
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>(false);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
        public void SendMessage(string methodName) => go.SendMessage(methodName);
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;
        public bool enabled
        {
            get => enabledFlag;
            set
            {
                if (enabledFlag == value) return;
                enabledFlag = value;
                EngineLoop.EnabledChanged(this);
            }
        }
        public bool isActiveAndEnabled => enabledFlag && !destroyed && go is not null && go.activeInHierarchy;
    }
}
