// Stand-in for Unity's physics step (PhysX and Box2D): moves non-kinematic Rigidbodies under gravity
// and forces, and sends the trigger messages of overlapping collider bounds, after FixedUpdate.
using System.Collections.Generic;

namespace UnityEngine
{
	// a 3D or 2D collider as the step sees it
	internal interface IShape
	{
		bool Simulated { get; }
		bool Trigger { get; }
		Component Body { get; }
		Bounds Box { get; }
	}

	internal static class PhysicsWorld
	{
		private const float c_fGravity = -9.81f;

		internal static readonly List<Rigidbody> s_tBodies = new List<Rigidbody>();
		internal static readonly List<Component> s_tShapes = new List<Component>();
		internal static readonly List<Component> s_tShapes2D = new List<Component>();
		private static readonly HashSet<(Component, Component)> s_tTouching = new HashSet<(Component, Component)>();
		private static readonly HashSet<(Component, Component)> s_tTouching2D = new HashSet<(Component, Component)>();

		static PhysicsWorld()
		{
			EngineLoop.PhysicsStep += Step;
		}

		private static void Step()
		{
			float fDt = Time.fixedDeltaTime;
			if (fDt <= 0f)
			{
				return;
			}
			s_tBodies.RemoveAll(b => b.m_bDestroyed);
			foreach (Rigidbody tBody in s_tBodies)
			{
				if (tBody.gameObject.activeInHierarchy && !tBody.isKinematic)
				{
					tBody.velocity += tBody.m_vForce * (fDt / tBody.mass);
					if (tBody.useGravity)
					{
						tBody.velocity.y += c_fGravity * fDt;
					}
					// nothing else slows or stops the body here: colliders that are not triggers
					// never block it, unlike PhysX and Box2D, which resolve contacts
					tBody.transform.position += tBody.velocity * fDt;
				}
				tBody.m_vForce = Vector3.zero;
			}
			Triggers(s_tShapes, s_tTouching, 3, "");
			Triggers(s_tShapes2D, s_tTouching2D, 2, "2D");
		}

		private static void Triggers(List<Component> tShapes, HashSet<(Component, Component)> tTouching, int iAxes, string sSuffix)
		{
			tShapes.RemoveAll(s => s.m_bDestroyed);
			List<Component> tLive = tShapes.FindAll(s => ((IShape)s).Simulated);
			List<(bool, Component, Bounds)> tData = tLive.ConvertAll(s => (((IShape)s).Trigger, ((IShape)s).Body, ((IShape)s).Box));
			HashSet<(Component, Component)> tNow = new HashSet<(Component, Component)>();
			for (int i = 0; i < tLive.Count; i++)
			{
				(bool bTrigger, Component tBody, Bounds tBox) = tData[i];
				for (int j = i + 1; j < tLive.Count; j++)
				{
					// overlap is judged on axis-aligned bounds, so rotated or round colliders can
					// trigger where Unity's exact shapes would not touch
					if ((bTrigger || tData[j].Item1) && (tBody != null || tData[j].Item2 != null) && !ReferenceEquals(tBody, tData[j].Item2) && Overlaps(tBox, tData[j].Item3, iAxes))
					{
						tNow.Add((tLive[i], tLive[j]));
					}
				}
			}
			foreach ((Component, Component) tPair in tNow)
			{
				Send(tPair, tTouching.Contains(tPair) ? "OnTriggerStay" + sSuffix : "OnTriggerEnter" + sSuffix);
			}
			foreach ((Component, Component) tPair in tTouching)
			{
				if (!tNow.Contains(tPair) && ((IShape)tPair.Item1).Simulated && ((IShape)tPair.Item2).Simulated)
				{
					Send(tPair, "OnTriggerExit" + sSuffix);
				}
			}
			tTouching.Clear();
			tTouching.UnionWith(tNow);
		}

		// to the scripts of both objects, and of the rigidbody's object when the collider sits on a child
		private static void Send((Component, Component) tPair, string sMessage)
		{
			foreach ((Component, Component) tWay in new[] { tPair, (tPair.Item2, tPair.Item1) })
			{
				SendTo(tWay.Item1.gameObject, tWay.Item2, sMessage);
				Component tBody = ((IShape)tWay.Item1).Body;
				if (tBody != null && tBody.gameObject != tWay.Item1.gameObject)
				{
					SendTo(tBody.gameObject, tWay.Item2, sMessage);
				}
			}
		}

		private static void SendTo(GameObject tObject, Component tOther, string sMessage)
		{
			if (!tObject.activeInHierarchy)
			{
				return;
			}
			foreach (Component tComponent in tObject.m_tComponents.ToArray())
			{
				if (tComponent is MonoBehaviour && !tComponent.m_bDestroyed)
				{
					EngineLoop.CallMessage(tComponent, sMessage, new object[] { tOther });
				}
			}
		}

		// overlap with some area, on the first iAxes axes (2 for the 2D world)
		internal static bool Overlaps(Bounds a, Bounds b, int iAxes)
		{
			for (int i = 0; i < iAxes; i++)
			{
				if (Mathf.Abs(a.center[i] - b.center[i]) >= a.extents[i] + b.extents[i])
				{
					return false;
				}
			}
			return true;
		}

		// world bounds of a box given in the local space of a transform
		internal static Bounds Box(Transform tTransform, Vector3 vCenter, Vector3 vSize)
		{
			Bounds tBounds = new Bounds(tTransform.TransformPoint(vCenter), Vector3.zero);
			for (int i = 0; i < 8; i++)
			{
				Vector3 vCorner = new Vector3((i & 1) == 0 ? -0.5f : 0.5f, (i & 2) == 0 ? -0.5f : 0.5f, (i & 4) == 0 ? -0.5f : 0.5f);
				tBounds.Encapsulate(tTransform.TransformPoint(vCenter + Vector3.Scale(vCorner, vSize)));
			}
			return tBounds;
		}
	}
}
