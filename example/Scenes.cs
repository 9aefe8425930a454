// The two scenes of the game, as the host registers them: "menu" (the start) and "main" (a level).
using UnityEngine;

namespace Example
{
	public static class Scenes
	{
		public static void Register()
		{
			// The unit database names its unit prefabs, so they exist before any scene loads.
			ShopContent.RegisterIcons();
			MainScene.RegisterPrefabs();
			Host.RegisterScene("menu", MenuScene.Build);
			Host.RegisterScene("main", MainScene.Build);
		}
	}
}
