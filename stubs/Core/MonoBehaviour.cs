// Stand-in for Unity's UnityEngine.MonoBehaviour: coroutines and Invoke, run by EngineLoop.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		public static void print(object message) { Debug.Log(message); }

		public Coroutine StartCoroutine(IEnumerator routine) { return EngineLoop.StartCoroutine(this, routine); }

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			IEnumerator tRoutine = EngineLoop.CallMethod(this, methodName, value == null ? null : new object[] { value }) as IEnumerator;
			return tRoutine != null ? StartCoroutine(tRoutine) : null;
		}

		public void StopCoroutine(Coroutine routine) { EngineLoop.StopCoroutines(this, c => c == routine); }
		public void StopCoroutine(IEnumerator routine) { EngineLoop.StopCoroutines(this, c => c.m_tRoutine == routine); }
		public void StopCoroutine(string methodName) { EngineLoop.StopCoroutines(this, c => c.m_sMethodName == methodName); }
		public void StopAllCoroutines() { EngineLoop.StopCoroutines(this, c => true); }

		public void Invoke(string methodName, float time)
		{
			EngineLoop.StartInvoke(this, methodName, time, -1f);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			EngineLoop.StartInvoke(this, methodName, time, repeatRate);
		}

		public void CancelInvoke() { EngineLoop.StopCoroutines(this, c => c.m_sInvokedMethod != null); }
		public void CancelInvoke(string methodName) { EngineLoop.StopCoroutines(this, c => c.m_sInvokedMethod == methodName); }
		public bool IsInvoking(string methodName) { return EngineLoop.HasCoroutine(this, c => c.m_sInvokedMethod == methodName); }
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
		internal string m_sMethodName;
		internal string m_sInvokedMethod;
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

	public sealed class WaitForSecondsRealtime : CustomYieldInstruction
	{
		private readonly float m_fUntil;

		public WaitForSecondsRealtime(float time) { m_fUntil = Time.realtimeSinceStartup + time; }

		public override bool keepWaiting { get { return Time.realtimeSinceStartup < m_fUntil; } }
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

	public sealed class WaitUntil : CustomYieldInstruction
	{
		private readonly System.Func<bool> m_tPredicate;

		public WaitUntil(System.Func<bool> predicate) { m_tPredicate = predicate; }

		public override bool keepWaiting { get { return !m_tPredicate(); } }
	}
}
