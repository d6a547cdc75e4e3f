/*
 * Base class for components that subscribe in AddEvents and unsubscribe in RemoveEvents. The
 * eventsAdded flag makes the two hooks strictly alternate, so Start, EnsureAdd and resume add at
 * most once, and pause, destroy and quit remove only what was added.
 */
using UnityEngine;

namespace Welrinor {
    public class WelrinorEventsBehaviour : MonoBehaviour {

        private bool eventsAdded;

        protected virtual void RemoveEvents() { }

        protected virtual void AddEvents() { }

        protected void Start()
        {
            AddEventsInternal();
        }

        protected void EnsureAdd()
        {
            AddEventsInternal();
        }

        protected void OnDestroy()
        {
            RemoveEventsInternal();
        }

        protected void OnApplicationPause(bool paused)
        {
            // A resume re-adds what the pause removed.
            if (paused) RemoveEventsInternal();
            else AddEventsInternal();
        }

        protected void OnApplicationQuit()
        {
            RemoveEventsInternal();
        }

        private void AddEventsInternal()
        {
            if (!eventsAdded)
            {
                eventsAdded = true;
                AddEvents();
            }
        }

        private void RemoveEventsInternal()
        {
            if (eventsAdded)
            {
                eventsAdded = false;
                RemoveEvents();
            }
        }
    }
}
