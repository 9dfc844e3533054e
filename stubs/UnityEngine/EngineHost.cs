// Stands in for the Unity engine's player: what the host and the tests call to drive the engine stand-in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class EngineHost
    {
        static string dataPath;
        static bool quitting;

        public static Action<string> Output = Console.WriteLine;
        public static List<string> OpenedUrls { get; } = new List<string>();
        public static bool QuitRequested { get; private set; }

        public static string DataPath
        {
            get
            {
                if (dataPath == null)
                    dataPath = Environment.GetEnvironmentVariable("GAME_DATA_PATH") ?? Path.Combine(Directory.GetCurrentDirectory(), "data");
                return dataPath;
            }
            set { dataPath = value; }
        }

        public static void RegisterScene(int buildIndex, string name, Action build)
        {
            Engine.buildList[buildIndex] = new KeyValuePair<string, Action>(name, build);
        }

        public static GameObject CreatePrefab(string name)
        {
            GameObject go = new GameObject(name);
            go.sceneData = null;
            return go;
        }

        public static void RegisterResource(string path, Object asset)
        {
            Resources.assets.Add(new KeyValuePair<string, Object>(path, asset));
        }

        public static void Frame() { Engine.Frame(); }

        public static void Run(float seconds)
        {
            float end = Time.unscaledTime + seconds - 1e-4f;
            while (Time.unscaledTime < end) Engine.Frame();
        }

        public static void Post(Action action) { Engine.posted.Enqueue(action); }

        public static void Reset()
        {
            Engine.Reset();
            Resources.assets.Clear();
            Time.Reset();
            Input.Reset();
            Physics2D.Reset();
            PlayerPrefs.Forget();
            OpenedUrls.Clear();
            QuitRequested = quitting = false;
        }

        public static void Quit()
        {
            QuitRequested = true;
            if (quitting) return;
            quitting = true;
            // OnApplicationQuit goes out at once, and frames still run until the host stops
            // calling Frame, whereas a Unity player shuts down after the message.
            Engine.SendToAll("OnApplicationQuit");
            PlayerPrefs.Save();
        }

        // Stand-in extra: the app goes to the background (true) or comes back (false).
        public static void Pause(bool paused)
        {
            Engine.SendToAll("OnApplicationPause", paused);
            Engine.SendToAll("OnApplicationFocus", !paused);
        }

        public static IEnumerable<GameObject> Roots { get { return Engine.Roots(null); } }

        public static void Pointer(GameObject target, string kind)
        {
            // The event reaches target directly, with no raycast, so only a CanvasGroup on the way
            // up can stop it. Objects drawn over it and raycastTarget settings, which a Unity
            // event system weighs, play no part.
            if (target == null || !target.activeInHierarchy || Blocked(target)) return;
            PointerEventData data = new PointerEventData(null) { position = Input.mousePosition, delta = Input.MouseDelta, pointerPress = target };
            switch (kind)
            {
                case "down": Dispatch<IPointerDownHandler>(target, h => h.OnPointerDown(data)); break;
                case "up": Dispatch<IPointerUpHandler>(target, h => h.OnPointerUp(data)); break;
                case "enter": Dispatch<IPointerEnterHandler>(target, h => h.OnPointerEnter(data)); break;
                case "exit": Dispatch<IPointerExitHandler>(target, h => h.OnPointerExit(data)); break;
                case "drag": Dispatch<IDragHandler>(target, h => h.OnDrag(data)); break;
                case "enddrag": Dispatch<IEndDragHandler>(target, h => h.OnEndDrag(data)); break;
                case "drop": Dispatch<IDropHandler>(target, h => h.OnDrop(data)); break;
                case "click": Dispatch<IPointerClickHandler>(target, h => h.OnPointerClick(data)); break;
                default: throw new ArgumentException("unknown pointer event: " + kind);
            }
        }

        // A CanvasGroup with blocksRaycasts off on the object or a parent (up to one that ignores parent groups) hides it.
        static bool Blocked(GameObject target)
        {
            for (Transform t = target.transform; t != null; t = t.parent)
            {
                CanvasGroup g = t.GetComponent<CanvasGroup>();
                if (g == null) continue;
                if (!g.blocksRaycasts) return true;
                if (g.ignoreParentGroups) return false;
            }
            return false;
        }

        // As the event system does: the handlers on the first object up the hierarchy that has one.
        static void Dispatch<T>(GameObject target, Action<T> call) where T : class
        {
            for (Transform t = target.transform; t != null; t = t.parent)
            {
                T[] handlers = t.gameObject.GetComponents<T>();
                if (handlers.Length == 0) continue;
                foreach (T h in handlers)
                {
                    try { call(h); } catch (Exception e) { Debug.LogException(e); }
                }
                return;
            }
        }

        // Stand-in extra (optional scene data): null serialized fields of Object type under root get a child named after the field.
        public static void FillMissingFields(GameObject root)
        {
            foreach (MonoBehaviour mb in root.GetComponentsInChildren<MonoBehaviour>(true))
                for (Type t = mb.GetType(); t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!typeof(Object).IsAssignableFrom(f.FieldType) || f.FieldType.IsAbstract || (Object)f.GetValue(mb) != null) continue;
                        if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                        Object value = null;
                        if (f.FieldType == typeof(Sprite)) value = Sprite.Blank(f.Name);
                        else if (f.FieldType == typeof(GameObject) || typeof(Component).IsAssignableFrom(f.FieldType))
                        {
                            GameObject child = new GameObject(f.Name, typeof(RectTransform).IsAssignableFrom(f.FieldType) || f.FieldType.Namespace == "UnityEngine.UI");
                            child.transform.SetParent(mb.transform, false);
                            value = f.FieldType == typeof(GameObject) ? (Object)child
                                : f.FieldType == typeof(Transform) || f.FieldType == typeof(RectTransform) ? child.transform
                                : child.AddComponent(f.FieldType);
                        }
                        if (value != null) f.SetValue(mb, value);
                    }
        }
    }
}
