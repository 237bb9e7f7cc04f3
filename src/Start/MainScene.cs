// The game's start code: scene "main", the game (GameManager), as its scene file would hold it.
// Each part of the game builds its objects in its own file (MainScene.*.cs); the Wire steps then join the parts.
using UnityEngine;
using static Build;

public static partial class MainScene
{
	public static void Build()
	{
		BuildCore();
		BuildVisitorsShopBag();
		BuildTripsMap();
		BuildKuji();
		BuildStoriesCharacters();
		BuildMenusDebug();
		WireCore();
		WireVisitorsShopBag();
		WireTripsMap();
		WireKuji();
		WireStoriesCharacters();
	}

	// An object of the scene by type, hidden ones too: for joining the parts.
	public static T Get<T>() where T : Object => Object.FindObjectOfType<T>(true);

	// A prefab asset held in an inspector field.
	public static GameObject Prefab(string name, System.Func<GameObject> build) => Engine.BuildPrefab(name, build);

	static partial void BuildCore();
	static partial void BuildVisitorsShopBag();
	static partial void BuildTripsMap();
	static partial void BuildKuji();
	static partial void BuildStoriesCharacters();
	static partial void BuildMenusDebug();
	static partial void WireCore();
	static partial void WireVisitorsShopBag();
	static partial void WireTripsMap();
	static partial void WireKuji();
	static partial void WireStoriesCharacters();
}
