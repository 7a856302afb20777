// Stand-in for Unity's UnityEngine.Time: a fixed 1/60 s frame, so that runs repeat exactly.
namespace UnityEngine
{
	public static class Time
	{
		public const float c_fFrameSeconds = 1f / 60f;

		private static float s_fTimeScale = 1f;

		public static float timeScale
		{
			get { return s_fTimeScale; }
			set { s_fTimeScale = value; }
		}

		public static float deltaTime { get { return c_fFrameSeconds * s_fTimeScale; } }
		public static float unscaledDeltaTime { get { return c_fFrameSeconds; } }
		/// <summary>
		/// This is read-only and scaled by timeScale here, whereas Unity's is settable, 0.02 s by
		/// default, and keeps its value whatever timeScale is.
		/// </summary>
		public static float fixedDeltaTime { get { return c_fFrameSeconds * s_fTimeScale; } }
		public static float time { get; internal set; }
		public static float unscaledTime { get; internal set; }
		public static float realtimeSinceStartup { get { return unscaledTime; } }
		public static int frameCount { get; internal set; }

		internal static void Advance()
		{
			frameCount++;
			time += deltaTime;
			unscaledTime += c_fFrameSeconds;
		}

		internal static void Reset()
		{
			s_fTimeScale = 1f;
			time = 0f;
			unscaledTime = 0f;
			frameCount = 0;
		}
	}
}
