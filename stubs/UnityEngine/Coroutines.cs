// Stand-in for the Unity engine (UnityEngine): coroutines and their yield instructions, AsyncOperation, and Invoke timers.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal double until;
        internal int frame;
        internal bool done;

        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    // Yielded like a nested IEnumerator: resumes when keepWaiting turns false.
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        double until = -1;
        public float waitTime { get; set; }

        public WaitForSecondsRealtime(float time) { waitTime = time; }

        public override bool keepWaiting
        {
            get
            {
                if (until < 0) until = Time.unscaled + waitTime;
                if (Time.unscaled + 1e-6 < until) return true;
                until = -1;
                return false;
            }
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return predicate(); } }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;

        internal void Finish()
        {
            progress = 1f;
            isDone = true;
        }
    }

    internal static partial class Engine
    {
        internal static readonly List<Coroutine> routines = new List<Coroutine>();

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            // Here a null routine is only logged and the call returns null, whereas Unity's
            // StartCoroutine throws a NullReferenceException with this message.
            if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
            if (!mb.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { owner = mb };
            co.stack.Push(routine);
            routines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            while (co.stack.Count > 0 && !co.done)
            {
                IEnumerator e = co.stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex, co.owner); break; }
                if (co.done) return;
                if (!more) { co.stack.Pop(); continue; }
                object y = e.Current;
                if (y is IEnumerator) { co.stack.Push((IEnumerator)y); continue; }
                co.wait = y;
                co.frame = Time.frameCount;
                if (y is WaitForSeconds) co.until = Time.t + ((WaitForSeconds)y).seconds;
                return;
            }
            Finish(co);
        }

        static void Finish(Coroutine co)
        {
            co.done = true;
            routines.Remove(co);
        }

        static bool Ready(Coroutine co)
        {
            object w = co.wait;
            if (w is Coroutine) return ((Coroutine)w).done;
            if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
            if (w is WaitForEndOfFrame) return false;
            if (Time.frameCount <= co.frame) return false;
            return !(w is WaitForSeconds) || Time.t + 1e-6 >= co.until;
        }

        // After Update (endOfFrame false) and after OnGUI (true).
        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in routines.ToArray())
            {
                if (co.done) continue;
                if (!Object.Alive(co.owner) || !co.owner.go.activeInHierarchy) { Finish(co); continue; }
                if (endOfFrame ? co.wait is WaitForEndOfFrame : Ready(co)) Advance(co);
            }
        }

        internal static void StopCoroutines(MonoBehaviour mb, Coroutine c)
        {
            foreach (Coroutine co in routines.ToArray())
                if (co.owner == mb && (c == null || co == c))
                    Finish(co);
        }

        sealed class Timer
        {
            public MonoBehaviour owner;
            public string method;
            public double at;
        }

        static readonly List<Timer> invokes = new List<Timer>();

        internal static void AddInvoke(MonoBehaviour mb, string method, float time)
        {
            invokes.Add(new Timer { owner = mb, method = method, at = Time.t + time });
        }

        internal static void CancelInvoke(MonoBehaviour mb, string method)
        {
            invokes.RemoveAll(t => t.owner == mb && (method == null || t.method == method));
        }

        static void RunInvokes()
        {
            foreach (Timer t in invokes.ToArray())
            {
                if (!invokes.Contains(t)) continue;
                if (!Object.Alive(t.owner)) { invokes.Remove(t); continue; }
                if (Time.t + 1e-6 < t.at || !t.owner.go.activeInHierarchy) continue;
                invokes.Remove(t);
                CallByName(t.owner, t.method, null, true);
            }
        }
    }
}
