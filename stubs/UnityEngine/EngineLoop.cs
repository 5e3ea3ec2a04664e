// Stand-in for Unity's engine: the host's side (runs frames, builds scene objects, loads scenes) and the engine's registry and lifecycle.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> messageCache = new Dictionary<(Type, string), MethodInfo>();
        static readonly List<string> sceneOrder = new List<string>();
        static readonly object NextFrame = new object();
        static (string name, AsyncOperation op)? pendingScene;
        internal static string activeScene = "";

        // Requests on their way to a server: the host runs frames until none is left.
        public static int Pending => pending;
        internal static int pending;

        // The host's part of loading a scene: called with the scene's name to build its objects.
        public static Action<string> SceneBuilder { get; set; }

        // One frame: Start on new scripts, Update, coroutines, LateUpdate, end-of-frame coroutines, Destroy, then a scene load if asked.
        public static void RunFrame(float deltaSeconds)
        {
            Time.Advance(deltaSeconds);
            foreach (var mb in behaviours.ToArray())
                if (!mb.started && mb.awoken && mb.isActiveAndEnabled) CallStart(mb);
            foreach (var mb in behaviours.ToArray())
                if (mb.started && mb.isActiveAndEnabled) Call(mb, "Update");
            ResumeCoroutines(false);
            foreach (var mb in behaviours.ToArray())
                if (mb.started && mb.isActiveAndEnabled) Call(mb, "LateUpdate");
            ResumeCoroutines(true);
            while (pendingDestroy.Count > 0)
            {
                var due = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (var o in due) DestroyNow(o);
            }
            if (pendingScene is { } s)
            {
                pendingScene = null;
                DoLoadScene(s.name, s.op);
            }
        }

        // A scene's root object with its components, their serialized object fields filled with fresh child objects, then awoken.
        public static GameObject CreateSceneObject(string name, params Type[] components) => CreateSceneObject(name, null, components);

        // The same, with the scene's own values set (setup) before the object wakes.
        public static GameObject CreateSceneObject(string name, Action<GameObject> setup, params Type[] components)
        {
            var go = NewRawObject(name);
            go.activeSelfFlag = false;
            foreach (var t in components) AddComponentRaw(go, t);
            foreach (var c in go.components.ToArray()) FillSerialized(c, 0);
            setup?.Invoke(go);
            go.activeSelfFlag = true;
            ActiveChanged(go, false);
            return go;
        }

        // A prefab asset from its placeholder text: one line a root component's class, then "path = value" lines. A path names
        // a field of a root component and of what it holds ("a.b.c", "a[1].b" an array's element). The value: another prefab's
        // path; for an array, "n" (n parts, child objects with its element type) or "n parts" (each in a page object of its
        // own); a string's text, a number, an enum name; "@a.b" the part that path of this prefab holds. "a.b += Class" adds a
        // component to the part that path holds. The prefab stays out of the scene (no lifecycle, not found) until Instantiate copies it.
        internal static GameObject CreatePrefab(string name, string text, Func<string, GameObject> load)
        {
            var go = NewRawObject(name);
            go.activeSelfFlag = false;
            var links = new List<string[]>();
            foreach (var raw in text.Split('\n'))
            {
                var line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                if (line.Contains('=')) { links.Add(line.Split('=', 2).Select(p => p.Trim()).ToArray()); continue; }
                var type = FindType(line) ?? throw new ArgumentException("prefab " + name + ": no class " + line);
                if (go.GetComponent(type) is null) AddComponentRaw(go, type);
            }
            foreach (var c in go.components.ToArray()) FillSerialized(c, 0);
            // In the file's order: "a.b += Class" gives the part that path holds (each part of an array on the way) that
            // component too, so later lines can reach into it.
            foreach (var link in links)
            {
                if (link[0].EndsWith("+"))
                {
                    AddToPath(go, link[0].TrimEnd('+').Trim().Split('.'), 0, FindType(link[1]) ?? throw new ArgumentException("prefab " + name + ": no class " + link[1]), name);
                    continue;
                }
                var steps = Walk(go, link[0], name);
                var (holder, f, _) = steps[^1];
                var parent = steps.Select(st => st.holder).OfType<Component>().LastOrDefault()?.transform ?? go.transform;
                f.SetValue(holder, PrefabValue(go, f, link[1], parent, load, name));
                // A struct on the way is a copy: set it back up the path.
                for (int i = steps.Count - 2; i >= 0; i--)
                    if (steps[i].field.FieldType.IsValueType) steps[i].field.SetValue(steps[i].holder, steps[i + 1].holder);
            }
            foreach (var g in Descendants(go, true).ToArray())
            {
                objects.Remove(g);
                foreach (var c in g.components) if (c is MonoBehaviour mb) behaviours.Remove(mb);
            }
            go.activeSelfFlag = true;
            return go;
        }

        // The steps of a field path from the root: each holder, its field, and what the field holds ("a[1]": the array's element).
        static List<(object holder, FieldInfo field, object value)> Walk(GameObject go, string path, string prefab)
        {
            var steps = new List<(object, FieldInfo, object)>();
            object holder = go;
            foreach (var step in path.Split('.'))
            {
                var part = step.Split('[', ']');
                if (holder is Component k && FieldOf(k.GetType(), part[0]) is null) holder = k.gameObject;
                if (holder is GameObject g) holder = g.components.FirstOrDefault(x => FieldOf(x.GetType(), part[0]) is not null);
                var f = (holder is null ? null : FieldOf(holder.GetType(), part[0])) ?? throw new ArgumentException("prefab " + prefab + ": no field " + path);
                var value = f.GetValue(holder);
                steps.Add((holder, f, value));
                holder = part.Length > 1 ? ((Array)value).GetValue(int.Parse(part[1])) : value;
            }
            return steps;
        }

        static void AddToPath(object holder, string[] path, int i, Type type, string prefab)
        {
            if (holder is Array parts) { foreach (var part in parts) AddToPath(part, path, i, type, prefab); return; }
            if (i == path.Length)
            {
                var g = holder as GameObject ?? (holder as Component)?.gameObject ?? throw new ArgumentException("prefab " + prefab + ": not a part " + string.Join(".", path));
                if (g.GetComponent(type) is null) FillSerialized(AddComponentRaw(g, type), 1);
                return;
            }
            if (holder is Component k && FieldOf(k.GetType(), path[i]) is null) holder = k.gameObject;
            if (holder is GameObject go) holder = go.components.FirstOrDefault(x => FieldOf(x.GetType(), path[i]) is not null);
            var f = (holder is null ? null : FieldOf(holder.GetType(), path[i])) ?? throw new ArgumentException("prefab " + prefab + ": no field " + string.Join(".", path));
            AddToPath(f.GetValue(holder), path, i + 1, type, prefab);
        }

        static object PrefabValue(GameObject go, FieldInfo field, string text, Transform parent, Func<string, GameObject> load, string prefab)
        {
            var type = field.FieldType;
            if (text.StartsWith("@")) return Walk(go, text.Substring(1), prefab).Last().value;
            if (type.IsArray && (int.TryParse(text, out _) || text.EndsWith(" parts")))
            {
                bool pages = text.EndsWith(" parts");
                var element = type.GetElementType();
                var items = Array.CreateInstance(element, int.Parse(text.Split(' ')[0]));
                for (int i = 0; i < items.Length; i++)
                {
                    if (!typeof(Object).IsAssignableFrom(element))
                    {
                        var plain = Activator.CreateInstance(element, true);
                        FillFields(plain, parent, 1);
                        items.SetValue(plain, i);
                        continue;
                    }
                    var at = parent;
                    if (pages)
                    {
                        var page = NewRawObject(element.Name + "Page" + (i + 1));
                        page.transform.SetParent(parent, false);
                        at = page.transform;
                    }
                    var part = NewRawObject((pages ? element.Name : field.Name) + (i + 1));
                    part.transform.SetParent(at, false);
                    items.SetValue(element == typeof(GameObject) ? part : AddComponentRaw(part, element), i);
                    foreach (var comp in part.components.ToArray()) FillSerialized(comp, 1);
                }
                return items;
            }
            if (type.IsEnum) return Enum.Parse(type, text);
            if (type.IsPrimitive || type == typeof(string)) return Convert.ChangeType(text, type, System.Globalization.CultureInfo.InvariantCulture);
            var target = load(text);
            return type == typeof(GameObject) ? target : (object)target?.GetComponent(type);
        }

        // A ScriptableObject asset from its placeholder text: the first line its class, then "field = value" lines.
        internal static Object CreateAsset(string text)
        {
            var lines = text.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#")).ToArray();
            var asset = (Object)Activator.CreateInstance(FindType(lines[0]), true);
            foreach (var pair in lines.Skip(1).Select(l => l.Split('=', 2).Select(p => p.Trim()).ToArray()))
            {
                var f = FieldOf(asset.GetType(), pair[0]);
                f.SetValue(asset, f.FieldType.IsEnum ? Enum.Parse(f.FieldType, pair[1]) : Convert.ChangeType(pair[1], f.FieldType, System.Globalization.CultureInfo.InvariantCulture));
            }
            return asset;
        }

        static FieldInfo FieldOf(Type type, string name)
        {
            for (var t = type; t is not null; t = t.BaseType)
                if (t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly) is { } f) return f;
            return null;
        }

        static Type FindType(string name) => AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t is not null)
            ?? AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t is not null); } })
                .FirstOrDefault(t => t.Name == name && typeof(Object).IsAssignableFrom(t));

        // Back to a fresh engine: every object destroyed, the clock at zero, no scene.
        public static void Reset()
        {
            foreach (var go in objects.Where(g => g.transform.parent is null).ToArray()) DestroyNow(go);
            objects.Clear(); behaviours.Clear(); coroutines.Clear(); pendingDestroy.Clear(); sceneOrder.Clear();
            pendingScene = null; activeScene = ""; SceneBuilder = null;
            Time.ResetClock();
        }

        // ---- registry ----
        internal static void Register(GameObject go) => objects.Add(go);
        internal static IEnumerable<GameObject> AllGameObjects() => objects.Where(g => !g.destroyed).ToArray();

        internal static IEnumerable<Object> FindObjects(Type type)
        {
            foreach (var go in AllGameObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (var c in go.components) if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        // A name, or a path "a/b/c" (from the root when it starts with '/'), of an active object.
        internal static GameObject FindGameObject(string name)
        {
            if (!name.Contains('/')) return AllGameObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
            bool rooted = name.StartsWith("/");
            var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
            foreach (var g in AllGameObjects())
            {
                if (g.name != parts[0] || (rooted && g.transform.parent is not null)) continue;
                var t = parts.Length > 1 ? g.transform.Find(parts[1]) : g.transform;
                if (t is not null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }

        internal static IEnumerable<GameObject> Descendants(GameObject go, bool includeInactive)
        {
            if (!includeInactive && !go.activeInHierarchy) yield break;
            yield return go;
            foreach (var c in go.transform.children.ToArray())
                foreach (var d in Descendants(c.gameObject, includeInactive)) yield return d;
        }

        internal static IEnumerable<GameObject> Ancestors(GameObject go)
        {
            for (var t = go.transform; t is not null; t = t.parent) yield return t.gameObject;
        }

        // ---- components and lifecycle ----
        static GameObject NewRawObject(string name)
        {
            var go = new GameObject(name, true);
            go.SetTransform((Transform)AddComponentRaw(go, typeof(Transform)));
            return go;
        }

        internal static Component AddComponentRaw(GameObject go, Type type)
        {
            if (type == typeof(Transform) && go.transform is not null) return go.transform;
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (!rc.type.IsAbstract && go.GetComponent(rc.type) is null) AddComponentRaw(go, rc.type);
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = go;
            go.components.Add(c);
            if (c is MonoBehaviour mb) behaviours.Add(mb);
            return c;
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            int before = go.components.Count;
            var c = AddComponentRaw(go, type);
            foreach (var added in go.components.Skip(before).ToArray())
                if (added is MonoBehaviour mb) Refresh(mb);
            return c;
        }

        // Brings a script in line with its object's state: Awake once active, then OnEnable/OnDisable as it is active and enabled.
        static void Refresh(MonoBehaviour mb)
        {
            if (mb.destroyed) return;
            if (!mb.awoken && mb.go.activeInHierarchy)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            if (!mb.awoken || mb.destroyed) return;
            bool want = mb.isActiveAndEnabled;
            if (want && !mb.onEnableCalled) { mb.onEnableCalled = true; Call(mb, "OnEnable"); }
            else if (!want && mb.onEnableCalled) { mb.onEnableCalled = false; Call(mb, "OnDisable"); }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b is MonoBehaviour mb) Refresh(mb);
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (now == wasActive) return;
            foreach (var g in Descendants(go, true).ToArray())
                foreach (var c in g.components.ToArray())
                {
                    if (c is not MonoBehaviour mb) continue;
                    Refresh(mb);
                    if (!now) StopCoroutines(mb, co => true);
                }
        }

        static void CallStart(MonoBehaviour mb)
        {
            mb.started = true;
            var m = Message(mb.GetType(), "Start");
            if (m is null) return;
            try
            {
                if (m.Invoke(mb, null) is IEnumerator e) StartCoroutine(mb, e);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        // A script's exception is logged and the frame goes on, as in Unity.
        static void Call(MonoBehaviour mb, string message)
        {
            var m = Message(mb.GetType(), message);
            if (m is null) return;
            try { m.Invoke(mb, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        static MethodInfo Message(Type type, string name)
        {
            if (!messageCache.TryGetValue((type, name), out var m)) messageCache[(type, name)] = m = FindMethod(type, name);
            return m;
        }

        // The parameterless method of that name, of any access, declared by the script's class or a base class.
        static MethodInfo FindMethod(Type type, string name)
        {
            for (var t = type; t is not null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                var m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m is not null) return m;
            }
            return null;
        }

        internal static void Broadcast(string message)
        {
            foreach (var mb in behaviours.ToArray()) if (mb.isActiveAndEnabled) Call(mb, message);
        }

        internal static bool CallMessage(MonoBehaviour mb, string name)
        {
            if (Message(mb.GetType(), name) is null) return false;
            Call(mb, name);
            return true;
        }

        // ---- destroy ----
        internal static void ScheduleDestroy(Object obj)
        {
            if (obj) pendingDestroy.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                var tree = Descendants(go, true).ToArray();
                var scripts = tree.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray();
                foreach (var mb in scripts)
                    if (mb.onEnableCalled) { mb.onEnableCalled = false; Call(mb, "OnDisable"); }
                foreach (var mb in scripts) EndBehaviour(mb);
                foreach (var g in tree)
                {
                    foreach (var c in g.components) c.destroyed = true;
                    g.destroyed = true;
                    objects.Remove(g);
                }
                go.transform.parentTr?.children.Remove(go.transform);
            }
            else if (obj is Component c)
            {
                if (c is Transform) { Debug.LogError("Destroying the transform component is not permitted."); return; }
                if (c is MonoBehaviour mb)
                {
                    if (mb.onEnableCalled) { mb.onEnableCalled = false; Call(mb, "OnDisable"); }
                    EndBehaviour(mb);
                }
                c.destroyed = true;
                c.go.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void EndBehaviour(MonoBehaviour mb)
        {
            StopCoroutines(mb, co => true);
            if (mb.awoken && !mb.destroyed) Call(mb, "OnDestroy");
            mb.destroyed = true;
            behaviours.Remove(mb);
        }

        // ---- coroutines: run at once to the first yield, then resumed by RunFrame ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine is null) throw new NullReferenceException("routine is null");
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine };
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var co in coroutines.ToArray())
                if (ReferenceEquals(co.owner, owner) && which(co)) Finish(co);
        }

        static void Finish(Coroutine co)
        {
            co.done = true;
            co.stack.Clear();
            coroutines.Remove(co);
        }

        static void Step(Coroutine co)
        {
            while (!co.done)
            {
                var top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(co); return; }
                if (co.done) return;
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                co.resumeTime = Time.frameCount;
                switch (top.Current)
                {
                    case WaitForSeconds w: co.waitFor = w; co.resumeTime = Time.time + w.seconds; return;
                    case WaitForEndOfFrame e: co.waitFor = e; return;
                    case Coroutine c when c.done: continue;
                    case Coroutine c: co.waitFor = c; return;
                    case AsyncOperation op when op.isDone: continue;
                    case AsyncOperation op: co.waitFor = op; return;
                    case IEnumerator inner: co.stack.Push(inner); continue;
                    default: co.waitFor = NextFrame; return;
                }
            }
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.done) continue;
                bool ready = endOfFrame ? co.waitFor is WaitForEndOfFrame : co.waitFor switch
                {
                    WaitForEndOfFrame => false,
                    WaitForSeconds => Time.time >= co.resumeTime,
                    Coroutine c => c.done,
                    AsyncOperation op => op.isDone,
                    _ => co.resumeTime < Time.frameCount,
                };
                if (ready) { co.waitFor = null; Step(co); }
            }
        }

        // ---- scenes: build indices follow the order scenes are first loaded (the first, the title, is 0) ----
        internal static string SceneName(int index) => index >= 0 && index < sceneOrder.Count ? sceneOrder[index] : throw new ArgumentException("Scene with build index " + index + " was never loaded");

        internal static AsyncOperation LoadScene(string name, bool async)
        {
            var op = async ? new AsyncOperation() : null;
            pendingScene = (name, op);
            return op;
        }

        static void DoLoadScene(string name, AsyncOperation op)
        {
            foreach (var go in AllGameObjects().Where(g => g.transform.parent is null && !g.dontDestroy)) DestroyNow(go);
            activeScene = name;
            if (!sceneOrder.Contains(name)) sceneOrder.Add(name);
            Time.LevelLoaded();
            SceneBuilder?.Invoke(name);
            op?.Finish();
            SceneManager.RaiseSceneLoaded(new Scene(name), LoadSceneMode.Single);
        }

        // ---- Instantiate: a copy of the hierarchy whose references inside it point into the copy ----
        internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation, bool worldStays)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<Object, Object>();
            var srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo is null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, map, 0);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var root = CloneTree(srcGo, map);
            root.name = srcGo.name + "(Clone)";
            Transform rt = root.transform, st = srcGo.transform;
            if (parent is not null && !worldStays) rt.SetParent(parent, false);
            else
            {
                rt.localPos = st.position;
                rt.localRot = st.rotation;
                if (parent is not null) rt.SetParent(parent, true);
            }
            if (position is { } p) rt.position = p;
            if (rotation is { } r) rt.rotation = r;
            foreach (var pair in map) if (pair.Value is Component c) CopyFields(pair.Key, c, map, 0);
            root.activeSelfFlag = srcGo.activeSelfFlag;
            ActiveChanged(root, false);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, true) { tag = src.tag, layer = src.layer };
            go.activeSelfFlag = false;
            map[src] = go;
            foreach (var c in src.components)
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.go = go;
                go.components.Add(copy);
                if (copy is MonoBehaviour mb) behaviours.Add(mb);
                if (copy is Transform t)
                {
                    go.SetTransform(t);
                    var st = (Transform)c;
                    t.localPos = st.localPos; t.localRot = st.localRot; t.localScl = st.localScl;
                }
                if (copy is Behaviour b) b.enabledFlag = ((Behaviour)c).enabledFlag;
                map[c] = copy;
            }
            foreach (var child in src.transform.children)
            {
                var cg = CloneTree(child.gameObject, map);
                cg.transform.parentTr = go.transform;
                go.transform.children.Add(cg.transform);
                cg.activeSelfFlag = child.gameObject.activeSelfFlag;
            }
            return go;
        }

        static bool IsEngineBase(Type t) => t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform) || t == typeof(GameObject) || t == typeof(ScriptableObject);
        static bool IsStub(Type t) => t.Assembly == typeof(Object).Assembly;
        static bool IsSerialized(FieldInfo f) => !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true));

        // Unity copies serialized fields: public or [SerializeField], not [NonSerialized]; the stand-ins' own fields are all copied.
        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            for (var t = src.GetType(); t is not null && t != typeof(object) && !IsEngineBase(t); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((IsSerialized(f) || (IsStub(t) && !f.IsInitOnly && !f.IsNotSerialized)) && TryCopy(f.GetValue(src), map, depth, out var v))
                        f.SetValue(dst, v);
        }

        // Engine objects are remapped into the copy, lists and arrays and [Serializable] classes copied deep; anything else keeps the new object's own value.
        static bool TryCopy(object value, Dictionary<Object, Object> map, int depth, out object result)
        {
            result = value;
            switch (value)
            {
                case null: return true;
                case Object o: result = map.TryGetValue(o, out var m) ? m : o; return true;
                case string: return true;
                case Delegate: return false;
                case Array arr:
                    var na = Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
                    for (int i = 0; i < arr.Length; i++)
                    {
                        if (!TryCopy(arr.GetValue(i), map, depth + 1, out var e)) return false;
                        na.SetValue(e, i);
                    }
                    result = na;
                    return true;
            }
            var type = value.GetType();
            // A [Serializable] struct of the game is copied field by field, its engine objects remapped as a class's are.
            if (type.IsValueType && !(type.IsSerializable && !type.IsPrimitive && !type.IsEnum && type.Assembly != typeof(object).Assembly && !IsStub(type) && depth <= 7))
                return true;
            if (type.IsValueType)
            {
                result = Activator.CreateInstance(type);
                CopyFields(value, result, map, depth + 1);
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)value)
                {
                    if (!TryCopy(item, map, depth + 1, out var e)) return false;
                    list.Add(e);
                }
                result = list;
                return true;
            }
            if (depth > 7 || !type.IsSerializable || type.Assembly == typeof(object).Assembly || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) is null)
                return false;
            result = Activator.CreateInstance(type, true);
            CopyFields(value, result, map, depth + 1);
            return true;
        }

        // As a scene load would: strings "", arrays and lists empty, object fields a fresh child object (five levels deep),
        // [Serializable] classes and structs made and filled the same way; the stand-ins' fields are left alone.
        static void FillSerialized(Component c, int depth) => FillFields(c, c.transform, depth);

        static void FillFields(object target, Transform parent, int depth)
        {
            for (var t = target.GetType(); t is not null && t != typeof(object) && t != typeof(ValueType) && !IsStub(t); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!IsSerialized(f)) continue;
                    // A part hidden from the inspector is never wired there: it stays empty until the script sets it.
                    if (typeof(Object).IsAssignableFrom(f.FieldType) && f.IsDefined(typeof(HideInInspector), true)) continue;
                    var value = f.GetValue(target);
                    var ft = f.FieldType;
                    if (ft == typeof(string)) { if (value is null) f.SetValue(target, ""); }
                    else if (ft.IsArray) { if (value is null) f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0)); }
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) { if (value is null) f.SetValue(target, Activator.CreateInstance(ft)); }
                    else if (typeof(Object).IsAssignableFrom(ft))
                    {
                        if ((value is not null && !(value is Object o && !o)) || depth >= 5) continue;
                        if (ft == typeof(GameObject) || ft == typeof(Transform) || (typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract && !IsEngineBase(ft)))
                        {
                            var child = NewRawObject(f.Name);
                            child.transform.SetParent(parent, false);
                            if (ft == typeof(GameObject)) f.SetValue(target, child);
                            else if (ft == typeof(Transform)) f.SetValue(target, child.transform);
                            else
                            {
                                f.SetValue(target, AddComponentRaw(child, ft));
                                foreach (var comp in child.components.ToArray()) FillSerialized(comp, depth + 1);
                            }
                        }
                    }
                    else if (ft.IsSerializable && !ft.IsPrimitive && !ft.IsEnum && ft.Assembly != typeof(object).Assembly && depth < 5
                        && (ft.IsValueType || ft.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) is not null))
                    {
                        var inner = value ?? Activator.CreateInstance(ft, true);
                        FillFields(inner, parent, depth + 1);
                        f.SetValue(target, inner);
                    }
                }
        }
    }
}
