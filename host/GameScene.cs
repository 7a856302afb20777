namespace Host
{
	// The scene `Game`: the core loop, its UI and the services it uses.
	public static class GameScene
	{
		public static void Build()
		{
			GameSceneServices.Build();
		}
	}
}
