// Stand-in for Unity's UnityEngine.Audio.AudioMixer and AudioMixerGroup: the mixer keeps the values
// of its exposed parameters.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
		private readonly Dictionary<string, float> m_tValues = new Dictionary<string, float>();

		public bool SetFloat(string name, float value)
		{
			m_tValues[name] = value;
			return true;
		}

		public bool GetFloat(string name, out float value) { return m_tValues.TryGetValue(name, out value); }
	}

	public class AudioMixerGroup : Object
	{
	}
}
