// Stand-in for the way an SDK answers: what a service stand-in reports back is run on the next frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	internal static class ServiceCallbacks
	{
		private static readonly List<Action> s_tQueue = new List<Action>();

		static ServiceCallbacks() { EngineLoop.PhysicsStep += Run; }

		internal static void Later(Action tAction) { s_tQueue.Add(tAction); }

		private static void Run()
		{
			Action[] tDue = s_tQueue.ToArray();
			s_tQueue.Clear();
			foreach (Action tAction in tDue)
			{
				try
				{
					tAction();
				}
				catch (Exception e)
				{
					EngineLoop.LogException(e);
				}
			}
		}
	}
}
