using System;
using System.Collections.Generic;

namespace Welrinor {
    /// <summary>
    /// Runs actions queued from any thread (e.g. plug-in callbacks) on the main thread, in order,
    /// in the next Update.
    /// </summary>
    public class WelrinorMainThreadDispatcher : WelrinorSingleton<WelrinorMainThreadDispatcher> {
        readonly Queue<Action> queue = new Queue<Action>();

        public void Initialize() {
        }

        public void Enqueue(Action action) {
            lock (queue) {
                queue.Enqueue(action);
            }
        }

        // Actions queued while these run wait for the next Update.
        void Update() {
            int count;
            lock (queue) {
                count = queue.Count;
            }
            for (int i = 0; i < count; i++) {
                Action action;
                lock (queue) {
                    action = queue.Dequeue();
                }
                if (action != null) {
                    action();
                }
            }
        }
    }
}
