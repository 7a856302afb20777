// Stand-in for Unity's UnityEngine.Quaternion; Euler angles apply Z, then X, then Y, as Unity's do.
using System;
using System.Globalization;

namespace UnityEngine
{
	[Serializable]
	public struct Quaternion : IEquatable<Quaternion>
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			Vector3 tAxis = axis.normalized;
			float fHalf = angle * Mathf.Deg2Rad * 0.5f;
			float fSin = (float)Math.Sin(fHalf);
			return new Quaternion(tAxis.x * fSin, tAxis.y * fSin, tAxis.z * fSin, (float)Math.Cos(fHalf));
		}

		public static Quaternion Euler(float x, float y, float z)
		{
			return AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
		}

		public static Quaternion Euler(Vector3 euler) { return Euler(euler.x, euler.y, euler.z); }

		public Vector3 eulerAngles
		{
			get
			{
				float fM12 = 2f * (y * z - w * x);
				float fX, fY, fZ;
				if (Math.Abs(fM12) < 0.99999f)
				{
					fX = (float)Math.Asin(-fM12);
					fY = (float)Math.Atan2(2f * (x * z + w * y), 1f - 2f * (x * x + y * y));
					fZ = (float)Math.Atan2(2f * (x * y + w * z), 1f - 2f * (x * x + z * z));
				}
				else
				{
					fX = fM12 < 0f ? Mathf.PI * 0.5f : -Mathf.PI * 0.5f;
					fY = (float)Math.Atan2(-2f * (x * z - w * y), 1f - 2f * (y * y + z * z));
					fZ = 0f;
				}
				return new Vector3(Wrap(fX * Mathf.Rad2Deg), Wrap(fY * Mathf.Rad2Deg), Wrap(fZ * Mathf.Rad2Deg));
			}
		}

		private static float Wrap(float fAngle)
		{
			fAngle %= 360f;
			if (fAngle < 0f)
			{
				fAngle += 360f;
			}
			return fAngle >= 359.9999f ? 0f : fAngle;
		}

		public static float Dot(Quaternion a, Quaternion b) { return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w; }

		public static float Angle(Quaternion a, Quaternion b)
		{
			float fDot = Math.Min(Math.Abs(Dot(a, b)), 1f);
			return fDot > 0.999999f ? 0f : (float)Math.Acos(fDot) * 2f * Mathf.Rad2Deg;
		}

		public static Quaternion Inverse(Quaternion q)
		{
			float fSqr = Dot(q, q);
			return new Quaternion(-q.x / fSqr, -q.y / fSqr, -q.z / fSqr, q.w / fSqr);
		}

		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			// v + 2w(q x v) + 2 q x (q x v)
			Vector3 tQ = new Vector3(q.x, q.y, q.z);
			Vector3 tT = Vector3.Cross(tQ, v) * 2f;
			return v + tT * q.w + Vector3.Cross(tQ, tT);
		}

		/// <summary>
		/// Compares each float with ==, so a NaN component makes a quaternion unequal to itself
		/// here, unlike Unity, whose Equals uses float.Equals.
		/// </summary>
		public bool Equals(Quaternion other) { return x == other.x && y == other.y && z == other.z && w == other.w; }
		public override bool Equals(object other) { return other is Quaternion && Equals((Quaternion)other); }
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1); }

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w);
		}
	}
}
