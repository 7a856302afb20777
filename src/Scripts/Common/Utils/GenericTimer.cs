namespace UnityShared.Utils
{
	// Ticks every i_tickDelayInSec seconds of the time given to Process, once started.
	// It switches itself off after i_maxTicks ticks, or after i_maxDurationInSec seconds; -1 sets no limit.
	public class GenericTimer
	{
		private float	m_tickDelay;
		private float	m_maxDuration;
		private int		m_maxTicks;
		private float	m_timeSinceTick;
		private float	m_timeSoFar;
		private int		m_ticksSoFar;
		private bool	m_running;
		private bool	m_triggered;

		public void StartTimer_WithTickDelay(float i_tickDelayInSec, float i_maxDurationInSec, int i_maxTicks)
		{
			Reset();
			m_tickDelay		= i_tickDelayInSec;
			m_maxDuration	= i_maxDurationInSec;
			m_maxTicks		= i_maxTicks;
			m_running		= true;
		}

		public void Process(float i_deltaTime)
		{
			m_triggered = false;
			if (!m_running)
			{
				return;
			}

			m_timeSinceTick += i_deltaTime;
			m_timeSoFar += i_deltaTime;
			if (m_timeSinceTick >= m_tickDelay)
			{
				m_timeSinceTick -= m_tickDelay;
				m_ticksSoFar++;
				m_triggered = true;
			}

			if ((m_maxTicks >= 0 && m_ticksSoFar >= m_maxTicks) || (m_maxDuration >= 0 && m_timeSoFar >= m_maxDuration))
			{
				m_running = false;
			}
		}

		// true after the Process call in which a tick happened
		public bool IsTriggered()
		{
			return m_triggered;
		}

		public int GetTicksSoFar()
		{
			return m_ticksSoFar;
		}

		public void Reset()
		{
			m_timeSinceTick	= 0;
			m_timeSoFar		= 0;
			m_ticksSoFar	= 0;
			m_triggered		= false;
		}

		public void SwitchTimerOff()
		{
			m_running	= false;
			m_triggered	= false;
		}
	}
}
