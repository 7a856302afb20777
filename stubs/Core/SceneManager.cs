// Stand-in for Unity's UnityEngine.SceneManagement: scenes are built by the builders that the host registers by name.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single
	}

	public struct Scene
	{
		private readonly string m_sName;

		internal Scene(string sName)
		{
			m_sName = sName;
		}

		public string name { get { return m_sName; } }
	}

	public static class SceneManager
	{
		internal static Scene m_tActiveScene;

		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

		public static Scene GetActiveScene() { return m_tActiveScene; }

		public static void LoadScene(string sceneName) { EngineLoop.RequestScene(sceneName); }

		internal static void RaiseSceneLoaded(Scene tScene)
		{
			sceneLoaded?.Invoke(tScene, LoadSceneMode.Single);
		}
	}
}
