// Stand-in for Unity's UnityEngine.Animator, RuntimeAnimatorController and AnimationClip: the
// animator keeps its parameters, its speed and the state last played with its time; clips are not
// run (the host fires animation events). A state is named as its clip in the controller.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimationClip : Object
	{
		public float length { get; set; }
	}

	public class RuntimeAnimatorController : Object
	{
		public AnimationClip[] animationClips = new AnimationClip[0];
	}

	public struct AnimatorClipInfo
	{
		public AnimationClip clip { get; internal set; }
	}

	public class Animator : Behaviour
	{
		public RuntimeAnimatorController runtimeAnimatorController;
		public float speed = 1f;
		private readonly Dictionary<int, object> m_tParameters = new Dictionary<int, object>();
		private int m_iStateHash;
		private bool m_bPlayed;
		private float m_fTime;

		// a stable hash (32-bit FNV-1a of the UTF-16 code units), the same in every run
		public static int StringToHash(string name)
		{
			uint uHash = 2166136261u;
			foreach (char c in name)
			{
				uHash = (uHash ^ c) * 16777619u;
			}
			return (int)uHash;
		}

		public void SetBool(int id, bool value) { m_tParameters[id] = value; }
		public void SetInteger(int id, int value) { m_tParameters[id] = value; }
		public void SetFloat(int id, float value) { m_tParameters[id] = value; }
		public void SetTrigger(int id) { m_tParameters[id] = true; }

		// normalizedTime negative infinity: go on from the current time in the same state, else from the start
		public void Play(int stateNameHash, int layer, float normalizedTime)
		{
			bool bSameState = m_bPlayed && stateNameHash == m_iStateHash;
			m_iStateHash = stateNameHash;
			m_bPlayed = true;
			if (!float.IsNegativeInfinity(normalizedTime))
			{
				m_fTime = normalizedTime * ClipLength();
			}
			else if (!bSameState)
			{
				m_fTime = 0f;
			}
		}

		public void SetTime(double time) { m_fTime = (float)time; }
		public void Update(float deltaTime) { m_fTime += deltaTime * speed; }

		public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
		{
			AnimationClip tClip = CurrentClip();
			return tClip == null ? new AnimatorClipInfo[0] : new AnimatorClipInfo[] { new AnimatorClipInfo { clip = tClip } };
		}

		// the clip of the state last played; before any, the first (the entry state)
		private AnimationClip CurrentClip()
		{
			if (runtimeAnimatorController == null || runtimeAnimatorController.animationClips.Length == 0)
			{
				return null;
			}
			if (!m_bPlayed)
			{
				return runtimeAnimatorController.animationClips[0];
			}
			return System.Array.Find(runtimeAnimatorController.animationClips, c => c != null && StringToHash(c.name) == m_iStateHash);
		}

		private float ClipLength()
		{
			AnimationClip tClip = CurrentClip();
			return tClip != null ? tClip.length : 0f;
		}
	}
}
