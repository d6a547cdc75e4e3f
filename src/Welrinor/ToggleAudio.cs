/*
 * Turns an attached AudioSource on or off, starting from initialValue in Awake.
 */
using UnityEngine;

namespace Welrinor
{
    public class ToggleAudio : MonoBehaviour
    {
        AudioSource myAudio;

        public bool initialValue = true;

        public ToggleAudio ()
        {
        }

        void Awake ()
        {
            myAudio = GetComponent <AudioSource> ();
            Toggle (initialValue);
        }

        public void Toggle (bool value)
        {
            if (myAudio != null) {
                // Writes enabled only when it differs from value; enabling also starts playback if
                // nothing is playing.
                if (myAudio.enabled ^ value) {
                    myAudio.enabled = value;
                }
    
			    if (value && !myAudio.isPlaying) {
				    myAudio.Play ();
			    }
            }
		}
    }
}
