// Stands in for the Unity engine: camera, canvas, renderers, particles, animator (state holders; nothing is drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5;
        public bool orthographic { get; set; } = true;
        public float fieldOfView { get; set; } = 60;
        public Color backgroundColor { get; set; }
        public float depth { get; set; }

        // The main camera is the first enabled camera tagged "MainCamera", as in Unity.
        public static Camera main
        {
            get
            {
                foreach (Object o in Engine.FindObjects(typeof(Camera)))
                    if (((Camera)o).enabled && ((Camera)o).gameObject.tag == "MainCamera") return (Camera)o;
                return null;
            }
        }

        /// <summary>
        /// The mapping is always orthographic and ignores the camera's rotation. Unity rotates the
        /// view with the camera and uses a perspective projection when orthographic is false.
        /// </summary>
        float PixelsPerUnit { get { return Screen.height / (2f * orthographicSize); } }

        // Orthographic mapping: the camera's position is the centre of the screen.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 d = position - transform.position;
            return new Vector3(d.x * PixelsPerUnit + Screen.width / 2f, d.y * PixelsPerUnit + Screen.height / 2f, d.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (position.x - Screen.width / 2f) / PixelsPerUnit, c.y + (position.y - Screen.height / 2f) / PixelsPerUnit, c.z + position.z);
        }
    }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
        public float planeDistance { get; set; } = 100;
        public RenderMode renderMode { get; set; }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
    }

    public class CanvasGroup : Component
    {
        public float alpha { get; set; } = 1;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }
        public Material material { get; set; }
        /// <summary>
        /// Both properties share one field. In Unity, reading material gives a per-renderer copy,
        /// while sharedMaterial is the asset that other renderers also use.
        /// </summary>
        public Material sharedMaterial { get { return material; } set { material = value; } }
        public Material[] materials { get; set; } = new Material[0];
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
    }

    public class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5;
        public void Clear() { }
    }

    public class ParticleSystem : Component
    {
        public float emissionRate { get; set; } = 10;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void Clear() { }
    }

    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    public class AnimationCurve
    {
        public Keyframe[] keys;
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
        // Linear between keys (Unity uses tangents; the callers only need a monotone map).
        public float Evaluate(float time)
        {
            if (keys == null || keys.Length == 0) return 0;
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
                if (time <= keys[i].time)
                    return Mathf.Lerp(keys[i - 1].value, keys[i].value, Mathf.InverseLerp(keys[i - 1].time, keys[i].time, time));
            return keys[keys.Length - 1].value;
        }
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        /// <summary>
        /// Only an exact match of the bare state name counts. Unity's IsName also accepts the name
        /// with its layer prefix, and the layerIndex argument is ignored here.
        /// </summary>
        public bool IsName(string name) { return state == name; }
    }

    public class Animator : Behaviour
    {
        [NonSerialized] readonly Dictionary<string, List<Action>> events = new Dictionary<string, List<Action>>();
        public float speed { get; set; } = 1;
        public string currentState { get; private set; } = "";
        public string lastTrigger { get; private set; }

        public void Play(string stateName) { Play(stateName, -1); }
        public void Play(string stateName, int layer)
        {
            currentState = stateName;
            Raise(stateName);
        }
        /// <summary>
        /// The trigger only records its name and runs the OnEnter handlers. It does not wait for a
        /// transition to consume it as Unity does, and ResetTrigger clears it only when it was the
        /// last one set.
        /// </summary>
        public void SetTrigger(string name)
        {
            lastTrigger = name;
            Raise(name);
        }
        public void ResetTrigger(string name) { if (lastTrigger == name) lastTrigger = null; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { state = currentState }; }

        // Stand-in extra: what an animation event or state behaviour would do when a state or trigger is entered.
        public void OnEnter(string stateOrTrigger, Action action)
        {
            List<Action> list;
            if (!events.TryGetValue(stateOrTrigger, out list)) events[stateOrTrigger] = list = new List<Action>();
            list.Add(action);
        }

        void Raise(string key)
        {
            List<Action> list;
            if (!events.TryGetValue(key, out list)) return;
            foreach (Action a in list.ToArray())
            {
                try { a(); } catch (Exception e) { Debug.LogException(e); }
            }
        }
    }
}
