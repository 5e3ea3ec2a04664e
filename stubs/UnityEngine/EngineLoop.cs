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

        // A prefab asset from its placeholder text (see README, "Placeholders"). Class lines: "Class, Class" on the root,
        // "Child/Grandchild: Class" on a child object (made when missing), "a.b: Class" on the object a field holds. Then
        // "path = value" lines set fields: "a.b.c" a field of what a field holds (a part's components reached through it),
        // "a.1.b" or "a[1].b" an element, "Child/Grandchild.a" a field of a child's component, "Child.position = x,y,z",
        // "tag = T". A value: another prefab's path; "n" parts of an array or list (child objects with its element type, or
        // serialized values), "n parts" each in a page object of its own; text, a number, an enum name, "x,y,z", "A, B" for
        // a string array; "null"; "@a.b" what that path of this prefab holds (for an object field, a component's object), "@Child/Grandchild" that child (its component of the field's type); "animation.clips = A, B" an Animation's clips (A its default).
        // "a.b += Class" (or "+= /Class" on a new child) adds a component to the part a path holds, to each part of an array
        // on the way. The prefab stays out of the scene (no lifecycle, not found) until Instantiate copies it.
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
                var owner = go;
                if (line.Contains(':'))
                {
                    var parts = line.Split(':', 2);
                    if (parts[0].Contains('.')) { links.Add(new[] { parts[0].Trim() + " +", parts[1].Trim() }); continue; }
                    owner = Child(go, parts[0].Trim());
                    line = parts[1];
                }
                foreach (var cls in line.Split(',').Select(c => c.Trim()).Where(c => c.Length > 0))
                {
                    var type = FindType(cls) ?? throw new ArgumentException("prefab " + name + ": no class " + cls);
                    if (owner.GetComponent(type) is null) AddComponentRaw(owner, type);
                }
            }
            foreach (var g in Descendants(go, true).ToArray())
                foreach (var c in g.components.ToArray()) FillSerialized(c, 0);
            // In the file's order, so that later lines reach into a component a "+=" line gave.
            foreach (var link in links)
            {
                if (link[0].EndsWith("+"))
                {
                    foreach (var cls in link[1].Split(',').Select(c => c.Trim()).Where(c => c.Length > 0))
                        AddToPath(go, Steps(link[0].TrimEnd('+').Trim()), 0, FindType(cls.TrimStart('/')) ?? throw new ArgumentException("prefab " + name + ": no class " + cls), cls.StartsWith("/"), name);
                    continue;
                }
                if (link[0] == "tag") { go.tag = link[1]; continue; }
                // "a.b.active = false": the part a path holds starts inactive (a window its script opens).
                if (link[0].EndsWith(".active") && !link[0].Contains('/'))
                {
                    var part = GetPath(go, Steps(link[0].Substring(0, link[0].Length - 7)), name);
                    (part as GameObject ?? ((Component)part).gameObject).activeSelfFlag = bool.Parse(link[1]);
                    continue;
                }
                var owner = go;
                var key = link[0];
                int slash = key.LastIndexOf('/');
                if (slash >= 0)
                {
                    int dot = key.IndexOf('.', slash);
                    owner = Child(go, key.Substring(0, dot));
                    key = key.Substring(dot + 1);
                }
                if (key == "position") { owner.transform.localPosition = (Vector3)Parse(link[1], typeof(Vector3)); continue; }
                SetPath(go, owner, Steps(key), 0, link[1], owner.transform, load, name);
            }
            foreach (var g in Descendants(go, true).ToArray())
            {
                objects.Remove(g);
                foreach (var c in g.components) if (c is MonoBehaviour mb) behaviours.Remove(mb);
            }
            go.activeSelfFlag = true;
            return go;
        }

        static string[] Steps(string path) => path.Replace("[", ".").Replace("]", "").Split('.');

        // The child at a path of names under the root, made when missing.
        static GameObject Child(GameObject root, string path)
        {
            var at = root;
            foreach (var part in path.Split('/'))
            {
                var found = at.transform.Find(part);
                if (found is null)
                {
                    var child = NewRawObject(part);
                    child.transform.SetParent(at.transform, false);
                    found = child.transform;
                }
                at = found.gameObject;
            }
            return at;
        }

        // Where the next step of a path is read: a list's element by number, else the component (of a part) that has the field.
        static object Holder(object at, string step, string prefab)
        {
            if (at is System.Collections.IList && int.TryParse(step, out _)) return at;
            if (at is Component k && FieldOf(k.GetType(), step) is null && !(k is Animation && step == "clips")) at = k.gameObject;
            if (at is GameObject g) at = g.components.FirstOrDefault(x => FieldOf(x.GetType(), step) is not null || (x is Animation && step == "clips"));
            return at ?? throw new ArgumentException("prefab " + prefab + ": no field " + step);
        }

        static object GetPath(object at, string[] path, string prefab)
        {
            foreach (var step in path)
            {
                at = Holder(at, step, prefab);
                at = at is System.Collections.IList list && int.TryParse(step, out int i) ? list[i] : FieldOf(at.GetType(), step).GetValue(at);
            }
            return at;
        }

        static void SetPath(GameObject go, object target, string[] path, int i, string value, Transform parent, Func<string, GameObject> load, string prefab)
        {
            target = Holder(target, path[i], prefab);
            if (target is Component tc) parent = tc.transform;
            if (target is System.Collections.IList list && int.TryParse(path[i], out int at))
            {
                // A struct element is a copy: it goes back into its list.
                var item = list[at];
                if (i < path.Length - 1) SetPath(go, item, path, i + 1, value, parent, load, prefab);
                list[at] = item;
                return;
            }
            if (target is Animation animation && path[i] == "clips")
            {
                foreach (var clip in value.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries)) animation.AddClip(new AnimationClip { name = clip, length = 1f }, clip);
                // The first clip listed is the default one that Play() plays, as the inspector's Animation field holds it.
                if (animation.clip is null) animation.clip = animation.GetClip(value.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries)[0]);
                return;
            }
            var f = FieldOf(target.GetType(), path[i]);
            if (i < path.Length - 1)
            {
                // A struct on the way is a copy: it goes back into its holder.
                var inner = f.GetValue(target);
                SetPath(go, inner, path, i + 1, value, parent, load, prefab);
                if (f.FieldType.IsValueType) f.SetValue(target, inner);
                return;
            }
            var result = PrefabValue(go, f, value, parent, load, prefab);
            // A linked field no longer holds the fresh part that filling gave it: that part goes.
            var before = f.GetValue(target) switch { GameObject g => g, Component k => k.gameObject, _ => null };
            if (before is not null && before != (result switch { GameObject g => g, Component k => k.gameObject, _ => null }) && before.name == f.Name && before.transform.parent is not null) DestroyNow(before);
            f.SetValue(target, result);
        }

        static object Parse(string value, Type type)
        {
            if (type == typeof(Vector3)) { var v = value.Split(',').Select(p => float.Parse(p, System.Globalization.CultureInfo.InvariantCulture)).ToArray(); return new Vector3(v[0], v[1], v[2]); }
            return type.IsEnum ? Enum.Parse(type, value) : Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
        }

        static void AddToPath(object holder, string[] path, int i, Type type, bool child, string prefab)
        {
            if (i < path.Length && holder is System.Collections.IList list && int.TryParse(path[i], out int at)) { AddToPath(list[at], path, i + 1, type, child, prefab); return; }
            if (holder is Array parts) { foreach (var part in parts) AddToPath(part, path, i, type, child, prefab); return; }
            if (i == path.Length)
            {
                var g = holder as GameObject ?? (holder as Component)?.gameObject ?? throw new ArgumentException("prefab " + prefab + ": not a part " + string.Join(".", path));
                if (child)
                {
                    var c = NewRawObject(type.Name);
                    c.transform.SetParent(g.transform, false);
                    g = c;
                }
                if (g.GetComponent(type) is null) FillSerialized(AddComponentRaw(g, type), 1);
                return;
            }
            holder = Holder(holder, path[i], prefab);
            AddToPath(FieldOf(holder.GetType(), path[i]).GetValue(holder), path, i + 1, type, child, prefab);
        }

        static object PrefabValue(GameObject go, FieldInfo field, string text, Transform parent, Func<string, GameObject> load, string prefab)
        {
            var type = field.FieldType;
            bool isList = type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);
            if (text == "null" && !type.IsValueType) return null;
            // "@a.b": what a path of fields holds; "@Child/Grandchild" (a '/' in it): that child, or its component of the field's type.
            if (text.StartsWith("@") && text.Contains('/'))
            {
                var child = Child(go, text.Substring(1));
                return type == typeof(GameObject) ? child : type == typeof(Transform) ? child.transform : (object)child.GetComponent(type);
            }
            if (text.StartsWith("@"))
            {
                // An object field linked to a component (a button to its label) takes the component's object.
                var linked = GetPath(go, Steps(text.Substring(1)), prefab);
                return linked is Component lc && type == typeof(GameObject) ? lc.gameObject : linked;
            }
            // "+Class": a new child part with that component, for a field of an abstract type that filling leaves empty.
            if (text.StartsWith("+"))
            {
                var part = NewRawObject(field.Name);
                part.transform.SetParent(parent, false);
                var made = AddComponentRaw(part, FindType(text.Substring(1)) ?? throw new ArgumentException("prefab " + prefab + ": no class " + text));
                FillSerialized(made, 1);
                return made;
            }
            if ((type.IsArray || isList) && (int.TryParse(text, out _) || text.EndsWith(" parts")))
            {
                bool pages = text.EndsWith(" parts");
                var element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var items = Array.CreateInstance(element, int.Parse(text.Split(' ')[0]));
                for (int i = 0; i < items.Length; i++)
                {
                    // A texture (or another asset) is a blank one.
                    if (typeof(Object).IsAssignableFrom(element) && !typeof(Component).IsAssignableFrom(element) && element != typeof(GameObject))
                    {
                        items.SetValue(element == typeof(Texture2D) ? new Texture2D(1, 1) : Activator.CreateInstance(element, true), i);
                        continue;
                    }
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
                    items.SetValue(element == typeof(GameObject) ? part : element == typeof(Transform) ? part.transform : (object)AddComponentRaw(part, element), i);
                    if (element != typeof(GameObject) && element != typeof(Transform)) foreach (var comp in part.components.ToArray()) FillSerialized(comp, 1);
                }
                return type.IsArray ? items : Activator.CreateInstance(type, items);
            }
            if (type == typeof(string)) return text;
            if (type == typeof(string[])) return text.Split(',').Select(v => v.Trim()).ToArray();
            if (type.IsEnum || type.IsPrimitive || type == typeof(Vector3)) return Parse(text, type);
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
                        // A part's link back to a script above it (a panel's dialog) is that script, as the prefab wires it, not a fresh copy.
                        if (typeof(MonoBehaviour).IsAssignableFrom(ft) && !IsStub(ft) && Ancestors(parent.gameObject).SelectMany(g => g.components).FirstOrDefault(ft.IsInstanceOfType) is Component owner) { f.SetValue(target, owner); continue; }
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
