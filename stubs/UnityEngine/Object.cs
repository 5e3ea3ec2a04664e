// Stand-in for Unity's engine (UnityEngine.Object): names, the destroyed-equals-null rule, Instantiate, Destroy, Find.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        readonly int id = ++nextId;
        string objName = "";
        internal bool destroyed;

        public virtual string name { get => objName; set => objName = value; }
        public int GetInstanceID() => id;
        public override string ToString() => name + " (" + GetType().FullName + ")";
        public override bool Equals(object other) => other is Object o ? this == o : other is null && destroyed;
        public override int GetHashCode() => id;

        // A destroyed object compares equal to null, as in Unity.
        static bool Alive(Object o) => o is not null && !o.destroyed;
        public static bool operator ==(Object a, Object b) => a is null || b is null ? !Alive(a) && !Alive(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => Alive(o);

        public static Object Instantiate(Object original) => EngineLoop.Clone(original, null, null, null, false);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => EngineLoop.Clone(original, null, position, rotation, true);
        public static T Instantiate<T>(T original) where T : Object => (T)EngineLoop.Clone(original, null, null, null, false);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)EngineLoop.Clone(original, parent, null, null, false);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)EngineLoop.Clone(original, parent, null, null, worldPositionStays);

        public static void Destroy(Object obj) => EngineLoop.ScheduleDestroy(obj);
        public static void DestroyImmediate(Object obj) => EngineLoop.DestroyNow(obj);
        /// <summary>
        /// The flag is ignored here, where Unity refuses to destroy an asset unless it is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) => EngineLoop.DestroyNow(obj);
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go is not null) go.transform.root.gameObject.dontDestroy = true;
        }

        public static Object FindObjectOfType(Type type) => EngineLoop.FindObjects(type).FirstOrDefault();
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        // The array has the element type asked for, so callers may cast it (as Unity's does).
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = EngineLoop.FindObjects(type).ToArray();
            var result = Array.CreateInstance(type, found.Length);
            Array.Copy(found, result, found.Length);
            return (Object[])result;
        }
        public static T[] FindObjectsOfType<T>() where T : Object => (T[])FindObjectsOfType(typeof(T));
    }
}
