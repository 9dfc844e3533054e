// Stands in for the Unity engine: coroutines, yield instructions and AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal float resumeAt;
        internal int steppedFrame = -1;
        internal bool done;
    }

    public class AsyncOperation : YieldInstruction
    {
        internal int buildIndex;
        internal bool additive, isAsync;
        public bool isDone { get; private set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
        /// <summary>
        /// A handler added after Complete has run is never called here, whereas Unity calls a
        /// handler registered on an already completed operation at once.
        /// </summary>
        public event Action<AsyncOperation> completed;
        internal void Complete()
        {
            progress = 1;
            isDone = true;
            if (completed != null) completed(this);
        }
    }

    internal static class Coroutines
    {
        static readonly List<Coroutine> running = new List<Coroutine>();

        internal static void Clear() { running.Clear(); }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = owner, routine = routine };
            c.stack.Push(routine);
            running.Add(c);
            Advance(c);
            return c;
        }

        internal static void Stop(MonoBehaviour owner, Coroutine co, IEnumerator routine)
        {
            foreach (Coroutine c in running.ToArray())
                if (c.owner == (object)owner && (co == null || c == co) && (routine == null || c.routine == routine)) Finish(c);
        }

        static void Finish(Coroutine c)
        {
            c.done = true;
            running.Remove(c);
        }

        internal static void Step()
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (c.done || c.steppedFrame == Time.frameCount) continue;
                if (c.owner == null || !c.owner.gameObject.activeInHierarchy) { Finish(c); continue; }
                if (Ready(c)) Advance(c);
            }
        }

        static bool Ready(Coroutine c)
        {
            if (c.wait is WaitForSeconds) return Time.time >= c.resumeAt;
            if (c.wait is AsyncOperation) return ((AsyncOperation)c.wait).isDone;
            if (c.wait is Coroutine) return ((Coroutine)c.wait).done;
            // WaitForEndOfFrame falls through to here, so its coroutine resumes at the next
            // frame's step after Update. That is a frame later than in Unity, which resumes it at
            // the end of the same frame.
            return true;
        }

        static void Advance(Coroutine c)
        {
            c.steppedFrame = Time.frameCount;
            while (true)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(c); return; }
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) { Finish(c); return; }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator) { c.stack.Push((IEnumerator)current); continue; }
                c.wait = current;
                if (current is WaitForSeconds) c.resumeAt = Time.time + ((WaitForSeconds)current).seconds;
                return;
            }
        }
    }
}
