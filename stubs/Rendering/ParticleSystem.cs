// Stand-in for Unity's UnityEngine.ParticleSystem: it knows whether it plays (until its duration
// ends, unless it loops) and logs the particles it is made to emit; nothing is simulated.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public struct MainModule
		{
			private readonly ParticleSystem m_tSystem;

			internal MainModule(ParticleSystem tSystem) { m_tSystem = tSystem; }

			public float duration
			{
				get { return m_tSystem.m_fDuration; }
				set { m_tSystem.m_fDuration = value; }
			}
		}

		[SerializeField]
		private float m_fDuration = 5f;
		[SerializeField]
		private bool m_bLoop = true;
		private bool m_bPlaying;
		private float m_fStartTime;

		public MainModule main { get { return new MainModule(this); } }
		public bool isPlaying { get { return m_bPlaying && (m_bLoop || Time.time < m_fStartTime + m_fDuration); } }

		public void Play()
		{
			if (!isPlaying)
			{
				m_bPlaying = true;
				m_fStartTime = Time.time;
			}
		}

		public void Emit(int count) { Debug.Log("ParticleSystem.Emit: " + count + " from " + name); }
	}
}
