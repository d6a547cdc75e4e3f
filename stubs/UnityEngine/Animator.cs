// Stand-in for the Unity engine's animation (UnityEngine.Animator, Animation): states are recorded; a clip's events come from the host's table (EngineHost.AddClipEvent).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        internal sealed class ClipEvent
        {
            public string state, method, path;
            public object argument;
            public float delay;
        }

        sealed class Pending
        {
            public Behaviour owner;
            public ClipEvent e;
            public double at;
        }

        internal static readonly List<ClipEvent> clipEvents = new List<ClipEvent>();
        static readonly List<Pending> pending = new List<Pending>();
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public float speed { get; set; } = 1f;
        public string currentState { get; private set; }

        internal static void Clear()
        {
            clipEvents.Clear();
            pending.Clear();
        }

        // Schedules the state's clip events; a new state drops the old one's events.
        internal static void Schedule(Behaviour owner, string state, float speed)
        {
            pending.RemoveAll(p => p.owner == owner);
            foreach (ClipEvent e in clipEvents)
                if (e.state == state) pending.Add(new Pending { owner = owner, e = e, at = Time.t + (speed > 0f ? e.delay / speed : e.delay) });
        }

        internal static void Cancel(Behaviour owner) { pending.RemoveAll(p => p.owner == owner); }

        // Sent as the engine sends animation events: to the components of the animated object.
        internal static void RunEvents()
        {
            foreach (Pending p in pending.ToArray())
            {
                if (!pending.Contains(p)) continue;
                if (!Alive(p.owner)) { pending.Remove(p); continue; }
                if (!p.owner.isActiveAndEnabled || Time.t + 1e-6 < p.at) continue;
                pending.Remove(p);
                if (p.e.path != null) p.owner.transform.Find(p.e.path).gameObject.SetActive((bool)p.e.argument);
                else p.owner.gameObject.SendMessage(p.e.method, p.e.argument);
            }
        }

        public void Play(string stateName) { Play(stateName, -1); }

        public void Play(string stateName, int layer, float normalizedTime = float.NegativeInfinity)
        {
            currentState = stateName;
            Schedule(this, stateName, speed);
        }

        // A bool set on leads to the state of that name (the controller's transition): its clip events play.
        public void SetBool(string name, bool value) { values[name] = value; if (value) Enter(name); }
        public bool GetBool(string name) { object v; return values.TryGetValue(name, out v) && v is bool && (bool)v; }
        public void SetInteger(string name, int value) { values[name] = value; }

        void Enter(string state) { if (clipEvents.Exists(e => e.state == state)) Play(state); }

        // Enabled, it enters its default state, keyed by the object's name as Animation.Play() is.
        void OnEnable() { Enter(name); }
    }

    public class Animation : Behaviour
    {
        // Play() plays the default clip; its events are keyed by the object's name.
        public bool Play() { return Play(name); }

        public bool Play(string animation)
        {
            Animator.Schedule(this, animation, 1f);
            return true;
        }

        public void Stop() { Animator.Cancel(this); }
    }
}
