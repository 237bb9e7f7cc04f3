// The game's start code: registers what the scene files and prefab assets would hold, so the player can load scene "top".
using UnityEngine;

public static class GameStart
{
	public static void Register()
	{
		Engine.RegisterScene("top", TitleScene.Build);
		Engine.RegisterScene("main", MainScene.Build);
		Prefabs.Register();
	}
}
