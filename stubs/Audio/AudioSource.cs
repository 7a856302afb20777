// Stand-in for Unity's UnityEngine.AudioSource and AudioClip: the source keeps its settings and knows
// what it plays and since when (a clip plays for its length, or on while it loops); no sound is made.
using UnityEngine.Audio;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; set; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public AudioMixerGroup outputAudioMixerGroup;
		public bool bypassEffects;
		public bool bypassListenerEffects;
		public bool bypassReverbZones;
		public bool playOnAwake = true;
		public bool loop;
		public bool mute;
		public int priority = 128;
		public float volume = 1f;
		public float pitch = 1f;
		public float panStereo;
		public float spatialBlend;
		public float reverbZoneMix = 1f;
		private bool m_bPlaying;
		private float m_fStartTime;

		// a source is playing from its Play (or PlayDelayed) until its clip ends, unless it loops
		public bool isPlaying
		{
			get { return m_bPlaying && (loop || Time.unscaledTime <= m_fStartTime + ClipLength()); }
		}

		public float time
		{
			get
			{
				float fTime = Mathf.Max(0f, Time.unscaledTime - m_fStartTime);
				return loop && ClipLength() > 0f ? Mathf.Repeat(fTime, ClipLength()) : Mathf.Min(fTime, ClipLength());
			}
		}

		public void Play() { PlayDelayed(0f); }

		public void PlayDelayed(float delay)
		{
			m_bPlaying = true;
			m_fStartTime = Time.unscaledTime + delay;
		}

		public void Stop() { m_bPlaying = false; }

		private float ClipLength() { return clip != null ? clip.length : 0f; }
	}
}
