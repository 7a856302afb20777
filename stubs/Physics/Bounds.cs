// Stand-in for Unity's UnityEngine.Bounds: an axis-aligned box kept as centre and extents.
namespace UnityEngine
{
	public struct Bounds
	{
		public Vector3 center;
		public Vector3 extents;

		public Bounds(Vector3 center, Vector3 size)
		{
			this.center = center;
			extents = size * 0.5f;
		}

		/// <summary>
		/// Read-only in this stub, unlike Unity's Bounds, where size can also be set.
		/// </summary>
		public Vector3 size
		{
			get { return extents * 2f; }
		}

		public Vector3 min { get { return center - extents; } }
		public Vector3 max { get { return center + extents; } }

		public void SetMinMax(Vector3 min, Vector3 max)
		{
			extents = (max - min) * 0.5f;
			center = min + extents;
		}

		public void Encapsulate(Vector3 point) { SetMinMax(Vector3.Min(min, point), Vector3.Max(max, point)); }

		public void Encapsulate(Bounds bounds)
		{
			Encapsulate(bounds.min);
			Encapsulate(bounds.max);
		}

		public bool Intersects(Bounds bounds)
		{
			Vector3 vMin = min, vMax = max, vOtherMin = bounds.min, vOtherMax = bounds.max;
			return vMin.x <= vOtherMax.x && vMax.x >= vOtherMin.x && vMin.y <= vOtherMax.y && vMax.y >= vOtherMin.y && vMin.z <= vOtherMax.z && vMax.z >= vOtherMin.z;
		}
	}
}
