// Stands in for the Unity engine: the player loop (lifecycle messages, frame, destroy queue, Invoke, scenes).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly Dictionary<int, KeyValuePair<string, Action>> buildList = new Dictionary<int, KeyValuePair<string, Action>>();
        internal static readonly List<SceneData> scenes = new List<SceneData>();
        internal static SceneData active, building, ddol;
        internal static int suspended;
        internal static readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<AsyncOperation> pendingLoads = new List<AsyncOperation>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        class Invocation { public MonoBehaviour target; public string method; public float due; }

        static Engine() { Reset(); }

        internal static void Reset()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            objects.Clear(); buildList.Clear(); scenes.Clear(); destroyQueue.Clear(); invokes.Clear(); pendingLoads.Clear();
            Action a;
            while (posted.TryDequeue(out a)) { }
            Coroutines.Clear();
            building = null; suspended = 0;
            active = new SceneData { name = "", buildIndex = -1, loaded = true };
            scenes.Add(active);
            ddol = new SceneData { name = "DontDestroyOnLoad", buildIndex = -1, loaded = true };
        }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
            go.sceneData = building ?? active;
        }

        internal static bool InLoadedScene(GameObject go)
        {
            SceneData s = go.transform.root.gameObject.sceneData;
            return s != null && s.loaded;
        }

        // Brings the lifecycle of go's hierarchy in line with its active state: Awake, OnEnable, OnDisable.
        internal static void Refresh(GameObject go)
        {
            if (suspended > 0 || go.destroyed) return;
            bool act = go.activeInHierarchy;
            foreach (Component c in go.components.ToArray())
            {
                Behaviour b = c as Behaviour;
                if (b == null || b.destroyed) continue;
                if (act && !b.awoken)
                {
                    b.awoken = true;
                    Send(b, "Awake");
                    if (go.destroyed) return;
                }
                bool want = act && b.enabled && go.activeInHierarchy && !b.destroyed;
                if (want && !b.on) { b.on = true; Send(b, "OnEnable"); }
                else if (!want && b.on) { b.on = false; Send(b, "OnDisable"); }
            }
            foreach (Transform child in go.transform.children.ToArray()) Refresh(child.gameObject);
        }

        static MethodInfo FindMethod(Type type, string name, int args)
        {
            string key = type.FullName + ":" + name + ":" + args;
            MethodInfo found;
            if (methods.TryGetValue(key, out found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(Behaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length == args) { found = m; break; }
            methods[key] = found;
            return found;
        }

        internal static bool Has(Component c, string name, int args = 0) { return c is MonoBehaviour && FindMethod(c.GetType(), name, args) != null; }

        // Calls a message method by name, whatever its access; an exception is logged and the caller goes on.
        internal static object Send(Component c, string name, params object[] args)
        {
            if (!(c is MonoBehaviour)) return null;
            MethodInfo m = FindMethod(c.GetType(), name, args.Length);
            if (m == null) return null;
            try { return m.Invoke(c, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (ArgumentException e) { Debug.LogException(e); }
            return null;
        }

        internal static List<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null && mb.on && !mb.destroyed) list.Add(mb);
                }
            }
            return list;
        }

        internal static void SendToAll(string name, params object[] args)
        {
            foreach (MonoBehaviour mb in Behaviours()) if (mb.on && !mb.destroyed) Send(mb, name, args);
        }

        static void CallUpdates(string name)
        {
            foreach (MonoBehaviour mb in Behaviours())
                if (mb.started && mb.on && !mb.destroyed && Has(mb, name)) Send(mb, name);
        }

        static void CallStarts()
        {
            for (int round = 0; round < 10; round++)
            {
                bool any = false;
                foreach (MonoBehaviour mb in Behaviours())
                {
                    if (mb.started || !mb.on || mb.destroyed) continue;
                    any = true;
                    mb.started = true;
                    System.Collections.IEnumerator routine = Send(mb, "Start") as System.Collections.IEnumerator;
                    if (routine != null) Coroutines.Start(mb, routine);
                }
                if (!any) break;
            }
        }

        internal static void Frame()
        {
            Action a;
            while (posted.TryDequeue(out a))
            {
                try { a(); } catch (Exception e) { Debug.LogException(e); }
            }
            Input.BeginFrame();
            // Each frame adds a fixed 1/60 s to time, where Unity adds the real time the frame
            // took.
            Time.Advance(1f / 60f);
            CallStarts();
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f)
            {
                Time.fixedTime += Time.fixedDeltaTime;
                Time.inFixedStep = true;
                CallUpdates("FixedUpdate");
                Physics2D.Step(Time.fixedDeltaTime);
                Time.inFixedStep = false;
            }
            CallUpdates("Update");
            RunInvokes();
            Coroutines.Step();
            CallUpdates("LateUpdate");
            EndOfFrame();
        }

        static void EndOfFrame()
        {
            foreach (KeyValuePair<Object, float> d in destroyQueue.ToArray())
                if (d.Value <= Time.time) { destroyQueue.Remove(d); DestroyNow(d.Key); }
            foreach (AsyncOperation op in pendingLoads.ToArray())
            {
                // Async loads move at a fixed pace here: progress goes to 0.3, 0.6 and then 0.9
                // (capped) over three frame ends, and activation comes at the fourth at the
                // earliest. Unity's progress follows the actual loading work.
                if (op.isAsync && op.progress < 0.9f) { op.progress = Math.Min(0.9f, op.progress + 0.3f); continue; }
                if (!op.allowSceneActivation) continue;
                pendingLoads.Remove(op);
                LoadNow(op.buildIndex, op.additive);
                op.Complete();
            }
        }

        // ---- objects ----

        internal static IEnumerable<Object> FindObjects(Type type)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (Component c in go.components.ToArray())
                    if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        internal static GameObject Find(string path)
        {
            bool rooted = path.StartsWith("/");
            string[] parts = path.Trim('/').Split('/');
            foreach (GameObject go in objects.ToArray())
            {
                if (go.destroyed || go.name != parts[parts.Length - 1] || !go.activeInHierarchy) continue;
                Transform t = go.transform;
                bool ok = true;
                for (int i = parts.Length - 2; i >= 0 && ok; i--)
                {
                    t = t.parent;
                    ok = t != null && t.name == parts[i];
                }
                if (ok && (!rooted || t.parent == null)) return go;
            }
            return null;
        }

        internal static void Destroy(Object obj, float delay)
        {
            if (obj == null) return;
            destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            GameObject go = obj as GameObject;
            Component comp = obj as Component;
            if (go != null)
            {
                List<GameObject> tree = new List<GameObject>();
                Collect(go, tree);
                foreach (GameObject g in tree)
                    foreach (Component c in g.components.ToArray())
                        if (c is Behaviour && ((Behaviour)c).on) { ((Behaviour)c).on = false; Send(c, "OnDisable"); }
                foreach (GameObject g in tree)
                    foreach (Component c in g.components.ToArray())
                        if (c is Behaviour && ((Behaviour)c).awoken) Send(c, "OnDestroy");
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.components) c.destroyed = true;
                    g.destroyed = true;
                    objects.Remove(g);
                }
            }
            else if (comp is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (comp != null)
            {
                Behaviour b = comp as Behaviour;
                if (b != null && b.on) { b.on = false; Send(b, "OnDisable"); }
                if (b != null && b.awoken) Send(b, "OnDestroy");
                comp.destroyed = true;
                comp.gameObject.components.Remove(comp);
            }
            else obj.destroyed = true;
        }

        static void Collect(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform c in go.transform.children) Collect(c.gameObject, list);
        }

        internal static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target is Component ? ((Component)target).gameObject : null);
            if (go == null) return;
            if (go.transform.parent != null) { Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects."); return; }
            go.sceneData = ddol;
        }

        internal static IEnumerable<GameObject> Roots(SceneData scene)
        {
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.transform.parent == null && go.sceneData != null && go.sceneData.loaded && (scene == null || go.sceneData == scene))
                    yield return go;
        }

        // ---- Invoke ----

        internal static void Invoke(MonoBehaviour target, string method, float time)
        {
            invokes.Add(new Invocation { target = target, method = method, due = Time.time + time });
        }

        internal static void CancelInvoke(MonoBehaviour target, string method)
        {
            invokes.RemoveAll(i => i.target == (object)target && (method == null || i.method == method));
        }

        internal static bool IsInvoking(MonoBehaviour target, string method)
        {
            return invokes.Exists(i => i.target == (object)target && (method == null || i.method == method));
        }

        static void RunInvokes()
        {
            List<Invocation> due = invokes.FindAll(i => i.due <= Time.time);
            due.Sort((x, y) => x.due.CompareTo(y.due));
            foreach (Invocation i in due)
            {
                if (!invokes.Remove(i)) continue;
                if (i.target == null) continue;
                if (FindMethod(i.target.GetType(), i.method, 0) == null)
                    Debug.LogError("Trying to Invoke method: " + i.target.GetType().Name + "." + i.method + " couldn't be called.");
                else Send(i.target, i.method);
            }
        }

        // ---- scenes ----

        internal static int SceneIndex(string name)
        {
            foreach (KeyValuePair<int, KeyValuePair<string, Action>> e in buildList)
                if (string.Equals(e.Value.Key, name, StringComparison.OrdinalIgnoreCase)) return e.Key;
            return -1;
        }

        internal static AsyncOperation RequestLoad(int index, string name, bool additive, bool isAsync)
        {
            if (!buildList.ContainsKey(index))
            {
                Debug.LogError("Scene '" + (name ?? index.ToString()) + "' couldn't be loaded because it has not been added to the build settings.");
                return null;
            }
            AsyncOperation op = new AsyncOperation { buildIndex = index, additive = additive, isAsync = isAsync };
            pendingLoads.Add(op);
            return op;
        }

        static void LoadNow(int index, bool additive)
        {
            KeyValuePair<string, Action> entry = buildList[index];
            if (!additive)
            {
                foreach (SceneData s in scenes.ToArray())
                {
                    foreach (GameObject root in Roots(s)) DestroyNow(root);
                    s.loaded = false;
                }
                scenes.Clear();
            }
            SceneData scene = new SceneData { name = entry.Key, buildIndex = index };
            scenes.Add(scene);
            SceneData previous = building;
            building = scene;
            try { if (entry.Value != null) entry.Value(); }
            catch (Exception e) { Debug.LogException(e); }
            building = previous;
            scene.loaded = true;
            if (!additive)
            {
                active = scene;
                Time.levelLoadTime = Time.time;
            }
            foreach (GameObject root in Roots(scene)) Refresh(root);
            if (additive) return;
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (Has(mb, "OnLevelWasLoaded", 1)) Send(mb, "OnLevelWasLoaded", index);
                else if (Has(mb, "OnLevelWasLoaded")) Send(mb, "OnLevelWasLoaded");
            }
        }
    }
}
