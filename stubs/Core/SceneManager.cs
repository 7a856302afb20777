// Stand-in for Unity's UnityEngine.SceneManagement: scenes are built by the builders that the host registers by name.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single,
		Additive
	}

	public struct Scene
	{
		private readonly string m_sName;
		private readonly int m_iBuildIndex;

		internal Scene(string sName, int iBuildIndex)
		{
			m_sName = sName;
			m_iBuildIndex = iBuildIndex;
		}

		public string name { get { return m_sName; } }
		public int buildIndex { get { return m_iBuildIndex; } }
	}

	public static class SceneManager
	{
		internal static Scene m_tActiveScene;

		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

		public static Scene GetActiveScene() { return m_tActiveScene; }

		public static void LoadScene(string sceneName) { EngineLoop.RequestScene(sceneName); }
		public static void LoadScene(int sceneBuildIndex) { EngineLoop.RequestScene(EngineLoop.SceneName(sceneBuildIndex)); }

		internal static void RaiseSceneLoaded(Scene tScene)
		{
			sceneLoaded?.Invoke(tScene, LoadSceneMode.Single);
		}
	}
}
