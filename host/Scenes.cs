using UnityEngine;

namespace Host
{
	// The build's scene list: one builder per scene, registered by name. A builder creates the
	// GameObjects, adds the project's components and sets their inspector fields, as loading the
	// scene would; Awake and OnEnable run once it returns.
	public static class Scenes
	{
		public static void RegisterAll()
		{
			EngineLoop.RegisterScene("Splash", BuildSplash);
			EngineLoop.RegisterScene("Game", GameScene.Build);
			EngineLoop.RegisterScene("Runner", RunnerScene.Build);
			EngineLoop.RegisterScene("Loading", LoadingScene.Build);
			EngineLoop.RegisterScene("Prototype", PrototypeScene.Build);
		}

		private static void BuildSplash()
		{
			GameObject tSplash = new GameObject("Splash");
			tSplash.AddComponent<Splash>().m_sNextScene = "Game";
		}
	}
}
