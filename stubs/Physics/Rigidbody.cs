// Stand-in for Unity's UnityEngine.Rigidbody and Rigidbody2D: a body that PhysicsWorld moves
// (3D only; 2D bodies only say whether their colliders take part).
namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool useGravity = true;
		public bool isKinematic;
		public float mass = 1f;
		internal Vector3 m_vForce;

		public Rigidbody()
		{
			PhysicsWorld.s_tBodies.Add(this);
		}

		public void AddForce(Vector3 force) { m_vForce += force; }
		public void AddRelativeForce(float x, float y, float z) { m_vForce += transform.rotation * new Vector3(x, y, z); }
	}

	public class Rigidbody2D : Component
	{
		public bool simulated = true;

		// the stand-in does not move 2D bodies, so they have no sleep state to change
		public void Sleep() { }
		public void WakeUp() { }
	}
}
