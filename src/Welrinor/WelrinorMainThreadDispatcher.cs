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

        void Update() {
            while (true) {
                Action action;
                lock (queue) {
                    if (queue.Count == 0) {
                        return;
                    }
                    action = queue.Dequeue();
                }
                if (action != null) {
                    action();
                }
            }
        }
    }
}
