// Stand-in for Unity's UnityEngine.Collider and BoxCollider: world bounds for the
// trigger step of PhysicsWorld.
namespace UnityEngine
{
	public abstract class Collider : Component, IShape
	{
		public bool enabled = true;
		public bool isTrigger;

		protected Collider()
		{
			PhysicsWorld.s_tShapes.Add(this);
		}

		public abstract Bounds bounds { get; }

		bool IShape.Simulated { get { return !m_bDestroyed && enabled && gameObject.activeInHierarchy; } }
		bool IShape.Trigger { get { return isTrigger; } }
		Component IShape.Body { get { return GetComponentInParent<Rigidbody>(); } }
		Bounds IShape.Box { get { return bounds; } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		/// <summary>
		/// Computed even when the collider is disabled or its object inactive, unlike Unity, which
		/// then gives an empty box.
		/// </summary>
		public override Bounds bounds { get { return PhysicsWorld.Box(transform, center, size); } }
	}
}
