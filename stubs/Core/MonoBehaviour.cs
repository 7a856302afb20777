// Stand-in for Unity's UnityEngine.MonoBehaviour: coroutines, run by EngineLoop.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return EngineLoop.StartCoroutine(this, routine); }

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			IEnumerator tRoutine = EngineLoop.CallMethod(this, methodName, value == null ? null : new object[] { value }) as IEnumerator;
			return tRoutine != null ? StartCoroutine(tRoutine) : null;
		}

		public void StopCoroutine(Coroutine routine) { EngineLoop.StopCoroutines(this, c => c == routine); }
	}

	public class YieldInstruction
	{
		// true while the coroutine that yielded this must wait
		internal virtual bool KeepWaiting() { return false; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_tOwner;
		internal IEnumerator m_tRoutine;
		internal object m_tWaitingOn;
		internal int m_iYieldFrame;
		internal bool m_bDone;

		internal override bool KeepWaiting() { return !m_bDone; }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_fSeconds;
		internal float m_fUntil = -1f;

		public WaitForSeconds(float seconds) { m_fSeconds = seconds; }

		internal override bool KeepWaiting() { return Time.time < m_fUntil; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }

		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}
}
