// Stand-in for Unity's engine (UnityEngine.GameObject): components, active state, tag and layer, Find.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true;
        internal bool dontDestroy;
        Transform tr;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            EngineLoop.Register(this);
            tr = (Transform)EngineLoop.AddComponentRaw(this, typeof(Transform));
        }
        internal GameObject(string name, bool raw)
        {
            this.name = name;
            EngineLoop.Register(this);
        }
        internal void SetTransform(Transform t) => tr = t;

        public Transform transform => tr;
        public GameObject gameObject => this;
        /// <summary>
        /// Any string is kept here, where Unity throws for a tag the project does not define.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is kept here, where Unity accepts only layers 0 to 31.
        /// </summary>
        public int layer { get; set; }
        public bool activeSelf => activeSelfFlag;
        public bool activeInHierarchy => !destroyed && activeSelfFlag && (tr.parent is null || tr.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value) return;
            bool was = activeInHierarchy;
            activeSelfFlag = value;
            EngineLoop.ActiveChanged(this, was);
        }
        public bool CompareTag(string t) => tag == t;

        public T AddComponent<T>() where T : Component => (T)EngineLoop.AddComponent(this, typeof(T));
        public Component AddComponent(Type componentType) => EngineLoop.AddComponent(this, componentType);
        internal Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(string type) => components.FirstOrDefault(c => c.GetType().Name == type && !c.destroyed);
        internal T[] GetComponents<T>() => components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray();
        public T[] GetComponentsInChildren<T>(bool includeInactive)
            => EngineLoop.Descendants(this, includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>(false).FirstOrDefault();
        public T GetComponentInParent<T>() => EngineLoop.Ancestors(this).Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<T>()).FirstOrDefault();

        // Calls the named method on every script of this object; logs an error when none has it.
        public void SendMessage(string methodName)
        {
            bool any = false;
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour mb && !c.destroyed) any |= EngineLoop.CallMessage(mb, methodName);
            if (!any) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name) => EngineLoop.FindGameObject(name);
        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindWithTag(string tag) => EngineLoop.AllGameObjects().FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);
    }
}
