// Stand-in for Unity's UnityEngine.Events.UnityEvent and UnityEvent<T0>: a list of listeners, called in order.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	[Serializable]
	public class UnityEvent
	{
		[SerializeField] private List<UnityAction> m_tCalls = new List<UnityAction>();

		public void AddListener(UnityAction call) { m_tCalls.Add(call); }
		/// <summary>
		/// Only the first equal listener is removed here, unlike Unity, which removes each listener
		/// added with that target and method.
		/// </summary>
		public void RemoveListener(UnityAction call) { m_tCalls.Remove(call); }

		public void Invoke()
		{
			foreach (UnityAction tCall in m_tCalls.ToArray())
			{
				tCall();
			}
		}
	}

	[Serializable]
	public abstract class UnityEvent<T0>
	{
		[SerializeField] private List<UnityAction<T0>> m_tCalls = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call) { m_tCalls.Add(call); }

		public void Invoke(T0 arg0)
		{
			foreach (UnityAction<T0> tCall in m_tCalls.ToArray())
			{
				tCall(arg0);
			}
		}
	}
}
