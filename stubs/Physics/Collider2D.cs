// Stand-in for Unity's UnityEngine.Collider2D, BoxCollider2D, RaycastHit2D and Physics2D: 2D bounds
// for the trigger step, and area and line queries against them.
namespace UnityEngine
{
	public abstract class Collider2D : Behaviour, IShape
	{
		public Vector2 offset;
		public bool isTrigger;

		protected Collider2D()
		{
			PhysicsWorld.s_tShapes2D.Add(this);
		}

		public abstract Bounds bounds { get; }

		bool IShape.Simulated
		{
			get
			{
				Rigidbody2D tBody = GetComponentInParent<Rigidbody2D>();
				return !m_bDestroyed && isActiveAndEnabled && (tBody == null || tBody.simulated);
			}
		}

		bool IShape.Trigger { get { return isTrigger; } }
		Component IShape.Body { get { return GetComponentInParent<Rigidbody2D>(); } }
		Bounds IShape.Box { get { return bounds; } }
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;

		public override Bounds bounds { get { return PhysicsWorld.Box(transform, offset, size); } }
	}

	public struct RaycastHit2D
	{
		public Vector2 point;
		public Collider2D collider;

		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public static class Physics2D
	{
		public static Collider2D OverlapArea(Vector2 pointA, Vector2 pointB, int layerMask)
		{
			Bounds tArea = new Bounds();
			tArea.SetMinMax(Vector3.Min(pointA, pointB), Vector3.Max(pointA, pointB));
			foreach (Collider2D tCollider in Candidates(layerMask))
			{
				// tested on axis-aligned bounds, so a rotated box meets the area wherever its
				// bounds do, unlike Unity, which uses the collider's own shape
				if (PhysicsWorld.Overlaps(tArea, tCollider.bounds, 2))
				{
					return tCollider;
				}
			}
			return null;
		}

		// the first collider met on the way from start to end, where the line enters its bounds
		public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask)
		{
			RaycastHit2D tHit = new RaycastHit2D();
			float fNearest = float.MaxValue;
			Vector2 vDirection = end - start;
			foreach (Collider2D tCollider in Candidates(layerMask))
			{
				// the line is tested against these axis-aligned bounds, so a rotated box is hit
				// where its bounds are, not at its own edges as in Unity
				Bounds tBounds = tCollider.bounds;
				float fEnter = 0f, fExit = 1f;
				for (int i = 0; i < 2 && fEnter <= fExit; i++)
				{
					if (vDirection[i] == 0f)
					{
						fExit = Mathf.Abs(start[i] - tBounds.center[i]) <= tBounds.extents[i] ? fExit : -1f;
						continue;
					}
					float t1 = (tBounds.min[i] - start[i]) / vDirection[i], t2 = (tBounds.max[i] - start[i]) / vDirection[i];
					fEnter = Mathf.Max(fEnter, Mathf.Min(t1, t2));
					fExit = Mathf.Min(fExit, Mathf.Max(t1, t2));
				}
				if (fEnter <= fExit && fEnter < fNearest)
				{
					fNearest = fEnter;
					tHit.collider = tCollider;
					tHit.point = start + vDirection * fEnter;
				}
			}
			return tHit;
		}

		private static System.Collections.Generic.IEnumerable<Collider2D> Candidates(int iLayerMask)
		{
			foreach (Component tShape in PhysicsWorld.s_tShapes2D.ToArray())
			{
				if (((IShape)tShape).Simulated && (iLayerMask & (1 << tShape.gameObject.layer)) != 0)
				{
					yield return (Collider2D)tShape;
				}
			}
		}
	}
}
