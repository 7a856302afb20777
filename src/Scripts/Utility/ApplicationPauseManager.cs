/*
 * Passes Unity's application pause and resume notification to listeners wired to a serializable
 * UnityEvent<bool>. Listeners receive true on pause and false on resume.
 */
using UnityEngine;
using UnityEngine.Events;
using System;


    public class ApplicationPauseManager : MonoBehaviour {
        [Serializable]
        public class ApplicationPauseEvent : UnityEvent<bool> {
        }

        public ApplicationPauseEvent m_tPauseEvent;

        void OnApplicationPause(bool i_bPaused) {
            // The check skips the Invoke call when the field holds no event object.
            if (m_tPauseEvent != null) {
                m_tPauseEvent.Invoke(i_bPaused);
            }
        }
    }
