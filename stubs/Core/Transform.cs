// Stand-in for Unity's UnityEngine.Transform: the hierarchy and local/world position, rotation and scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space
	{
		World,
		Self
	}

	public class Transform : Component, IEnumerable
	{
		private Transform m_tParent;
		private readonly List<Transform> m_tChildren = new List<Transform>();

		public Vector3 localPosition = Vector3.zero;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get { return m_tParent; }
			set { SetParent(value, true); }
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while (t.m_tParent != null)
				{
					t = t.m_tParent;
				}
				return t;
			}
		}

		public int childCount { get { return m_tChildren.Count; } }
		public Transform GetChild(int index) { return m_tChildren[index]; }
		/// <summary>
		/// A root gives 0 here, whereas Unity gives its index among the scene's roots.
		/// SetAsLastSibling and SetSiblingIndex below do nothing for a root, where Unity would
		/// reorder the roots.
		/// </summary>
		public int GetSiblingIndex() { return m_tParent != null ? m_tParent.m_tChildren.IndexOf(this) : 0; }

		public void SetAsLastSibling()
		{
			if (m_tParent != null)
			{
				m_tParent.m_tChildren.Remove(this);
				m_tParent.m_tChildren.Add(this);
			}
		}

		public void SetSiblingIndex(int index)
		{
			if (m_tParent != null)
			{
				m_tParent.m_tChildren.Remove(this);
				m_tParent.m_tChildren.Insert(Mathf.Clamp(index, 0, m_tParent.m_tChildren.Count), this);
			}
		}

		public IEnumerator GetEnumerator() { return m_tChildren.ToArray().GetEnumerator(); }

		public void SetParent(Transform p) { SetParent(p, true); }

		/// <summary>
		/// There is no check that p is this transform or one of its descendants, a parenting that
		/// Unity refuses with an error.
		/// </summary>
		public void SetParent(Transform p, bool worldPositionStays)
		{
			Vector3 tPosition = position;
			Quaternion tRotation = rotation;
			Vector3 tScale = lossyScale;
			bool bWasActive = gameObject.activeInHierarchy;
			if (m_tParent != null)
			{
				m_tParent.m_tChildren.Remove(this);
			}
			m_tParent = p;
			if (p != null)
			{
				p.m_tChildren.Add(this);
			}
			if (worldPositionStays)
			{
				position = tPosition;
				rotation = tRotation;
				Vector3 tParentScale = p != null ? p.lossyScale : Vector3.one;
				localScale = new Vector3(Divide(tScale.x, tParentScale.x), Divide(tScale.y, tParentScale.y), Divide(tScale.z, tParentScale.z));
			}
			bool bIsActive = gameObject.activeInHierarchy;
			if (bWasActive != bIsActive)
			{
				if (bIsActive)
				{
					EngineLoop.Activate(gameObject);
				}
				else
				{
					EngineLoop.DeactivatedByParent(gameObject);
				}
			}
		}

		private static float Divide(float a, float b) { return b != 0f ? a / b : a; }

		public Vector3 position
		{
			get { return m_tParent != null ? m_tParent.TransformPoint(localPosition) : localPosition; }
			set { localPosition = m_tParent != null ? m_tParent.InverseTransformPoint(value) : value; }
		}

		public Quaternion rotation
		{
			get { return m_tParent != null ? m_tParent.rotation * localRotation : localRotation; }
			set { localRotation = m_tParent != null ? Quaternion.Inverse(m_tParent.rotation) * value : value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 localEulerAngles
		{
			get { return localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}

		public Vector3 lossyScale
		{
			get { return m_tParent != null ? Vector3.Scale(m_tParent.lossyScale, localScale) : localScale; }
		}

		public Vector3 up { get { return rotation * Vector3.up; } }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 tLocal = localRotation * Vector3.Scale(localScale, p) + localPosition;
			return m_tParent != null ? m_tParent.TransformPoint(tLocal) : tLocal;
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (m_tParent != null)
			{
				p = m_tParent.InverseTransformPoint(p);
			}
			Vector3 tUnrotated = Quaternion.Inverse(localRotation) * (p - localPosition);
			return new Vector3(Divide(tUnrotated.x, localScale.x), Divide(tUnrotated.y, localScale.y), Divide(tUnrotated.z, localScale.z));
		}

		public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }

		public void Translate(Vector3 translation) { Translate(translation, Space.Self); }

		public void Translate(Vector3 translation, Space relativeTo)
		{
			position += relativeTo == Space.World ? translation : TransformDirection(translation);
		}

		public void Rotate(Vector3 eulers) { Rotate(eulers, Space.Self); }

		public void Rotate(Vector3 eulers, Space relativeTo)
		{
			Quaternion tRotation = Quaternion.Euler(eulers);
			if (relativeTo == Space.Self)
			{
				localRotation = localRotation * tRotation;
			}
			else
			{
				rotation = tRotation * rotation;
			}
		}

		public void Rotate(float xAngle, float yAngle, float zAngle) { Rotate(new Vector3(xAngle, yAngle, zAngle), Space.Self); }

		public Transform Find(string n)
		{
			Transform tCurrent = this;
			foreach (string sPart in n.Split('/'))
			{
				Transform tNext = null;
				foreach (Transform tChild in tCurrent.m_tChildren)
				{
					if (tChild.name == sPart)
					{
						tNext = tChild;
						break;
					}
				}
				if (tNext == null)
				{
					return null;
				}
				tCurrent = tNext;
			}
			return tCurrent;
		}

		public Transform FindChild(string n) { return Find(n); }

		internal void DetachFromParent()
		{
			if (m_tParent != null)
			{
				m_tParent.m_tChildren.Remove(this);
				m_tParent = null;
			}
		}
	}
}
