/*
 * Sends a held Escape key to the most recently added IEscape handler, treating the list as a
 * stack. After each accepted press, and on enable, resume or Enable, input is blocked for 0.6
 * seconds of realtime, so a held key fires about once per gap. Disable stops dispatch until Enable
 * is called or 10 seconds pass.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Welrinor
{
    public class WelrinorEscape : WelrinorSingleton<WelrinorEscape> {
        private const int DEFAULT_CAPACITY = 10;
        private const float MAX_DISABLE_TIME = 10.0f;

        private List<IEscape> escapeList = new List<IEscape>(DEFAULT_CAPACITY);

        private bool isEnabled = true;

        // Record the last time when something call IsEscape();
        private volatile float blockTillTime = 0;
        private const float minEscapeGap = 0.6f; //seconds

        public void Add(IEscape obj){
            escapeList.Add (obj);
        }

        public void Remove(IEscape obj){
            escapeList.Remove (obj);
        }

        public void Disable(){
            isEnabled = false;
            // Scheduled so handling comes back on its own after 10 seconds. Calling Enable earlier
            // cancels the pending call.
            Invoke("Enable", MAX_DISABLE_TIME);
        }

        public void Enable(){
            CancelInvoke("Enable");
            isEnabled = true;
            RegisterEscape();
        }

        // Update is called once per frame
        private void Update () {
            if (isEnabled && escapeList.Count > 0 && IsEscape()) {
                // Only the last handler is notified. Remove drops the first matching entry.
                escapeList[escapeList.Count-1].Escaped();
            }
        }

        private void OnEnable()
        {
            RegisterEscape();
        }

        private void OnApplicationPause(bool value)
        {
            RegisterEscape();
        }
        
        // Check Escape condition. Do not use the raw key, may remove this later.
        public bool IsEscape() {
            if(Input.GetKey(KeyCode.Escape) && Time.realtimeSinceStartup > blockTillTime) {
                RegisterEscape();
                return true;
            }
            return false;
        }

        public void RegisterEscape()
        {
            blockTillTime = Time.realtimeSinceStartup + minEscapeGap;
        }
    }
}
