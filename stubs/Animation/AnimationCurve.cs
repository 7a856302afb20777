// Stand-in for Unity's UnityEngine.AnimationCurve and Keyframe: a curve through its keys, cubic
// Hermite between two keys from their out- and in-tangents (a Linear curve's tangents make it a
// straight line), held at the first and last key's value outside them.
namespace UnityEngine
{
	public struct Keyframe
	{
		public float time;
		public float value;
		public float inTangent;
		public float outTangent;

		public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }

		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			this.time = time;
			this.value = value;
			this.inTangent = inTangent;
			this.outTangent = outTangent;
		}
	}

	public class AnimationCurve
	{
		public Keyframe[] keys;

		public AnimationCurve(params Keyframe[] keys)
		{
			this.keys = keys;
			System.Array.Sort(this.keys, (a, b) => a.time.CompareTo(b.time));
		}

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			float fSlope = (valueEnd - valueStart) / (timeEnd - timeStart);
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, fSlope), new Keyframe(timeEnd, valueEnd, fSlope, 0f));
		}

		public float Evaluate(float time)
		{
			if (keys.Length == 0)
			{
				return 0f;
			}
			if (time <= keys[0].time)
			{
				return keys[0].value;
			}
			for (int i = 1; i < keys.Length; i++)
			{
				if (time <= keys[i].time)
				{
					Keyframe tFrom = keys[i - 1];
					Keyframe tTo = keys[i];
					float fSpan = tTo.time - tFrom.time;
					float s = (time - tFrom.time) / fSpan;
					float s2 = s * s;
					float s3 = s2 * s;
					return (2f * s3 - 3f * s2 + 1f) * tFrom.value + (s3 - 2f * s2 + s) * fSpan * tFrom.outTangent
						+ (3f * s2 - 2f * s3) * tTo.value + (s3 - s2) * fSpan * tTo.inTangent;
				}
			}
			return keys[keys.Length - 1].value;
		}
	}
}
