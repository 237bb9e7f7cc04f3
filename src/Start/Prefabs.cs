// The game's start code: the prefab assets that the code loads by name (Resources) or holds in inspector fields.
using UnityEngine;
using UnityEngine.UI;
using static Build;

public static class Prefabs
{
	public static void Register()
	{
		Engine.RegisterPrefab("VipManager", () => Manager<VIPManager>("VipManager"));
		Engine.RegisterPrefab("SaveManager", () => Manager<SaveManager>("SaveManager"));
		Engine.RegisterPrefab("LocalizeManager", () =>
		{
			GameObject g = Manager<LocalizeManager>("LocalizeManager");
			g.GetComponent<LocalizeManager>().Set("localizeSettingObj", Asset<LocalizeSetting>("LocalizeSetting")).Set("localizeTextData", Asset<Entity_LocalizeText>("Entity_LocalizeText"));
			return g;
		});
		Engine.RegisterPrefab("SoundManager", () =>
		{
			GameObject g = Manager<SoundManager>("SoundManager");
			g.GetComponent<SoundManager>().Set("soundData", Asset<SoundData>("SoundData")).Set("sourceEnv", Sources(g, 3)).Set("sourceBGM", Sources(g, 2)).Set("sourceSE", Sources(g, 8)).Set("specialSE", g.AddComponent<AudioSource>());
			return g;
		});
		Engine.RegisterPrefab("help", Help);
	}

	static GameObject Manager<T>(string name) where T : MonoBehaviour
	{
		GameObject g = Root(name, typeof(T));
		g.GetComponent<T>().Set("isDontDestroyOnLoad", true);
		return g;
	}

	// The help pages (HelpManager): a strip of pages 640 wide that slides one page a tap; the last page closes it.
	static GameObject Help()
	{
		GameObject g = Root("help", typeof(HelpManager));
		for (int i = 0; i < 6; i++) Img(g, "page" + (i + 1), "help" + (i + 1)).Set("raycastTarget", true).gameObject.Box(i * 640, 0, 640, 1136);
		g.GetComponent<HelpManager>().Set("lasePage", g.transform.Find("page6").gameObject);
		return g;
	}

	// The option window (OptionViewObserver on DocumentRoot), on the title and in the game.
	public static GameObject OptionCanvas(GameObject parent)
	{
		GameObject canvas = Node(parent, "Canvas-option", typeof(Canvas));
		canvas.GetComponent<Canvas>().sortingOrder = 10;
		GameObject root = Node(canvas, "DocumentRoot");
		Cover(canvas, "DocumentRoot/image_bg");
		string[] sections = { "bgm", "se", "push" };
		for (int i = 0; i < sections.Length; i++)
		{
			Txt(root, "SECTION_" + sections[i] + "/SECTION_on/TEXT_on", sections[i].ToUpper() + " ON");
			Btn(root, "SECTION_" + sections[i] + "/SECTION_on/BUTTON_on", 100, 300 - i * 100);
			Txt(root, "SECTION_" + sections[i] + "/SECTION_off/TEXT_off", sections[i].ToUpper() + " OFF");
			Btn(root, "SECTION_" + sections[i] + "/SECTION_off/BUTTON_off", 100, 300 - i * 100);
		}
		Btn(root, "SECTION_help/BUTTON_look", 100, 0);
		Btn(root, "BUTTON_rule", -100, -100);
		Btn(root, "BUTTON_privacy", 100, -100);
		Btn(root, "BUTTON_restore", -100, -200);
		Btn(root, "BUTTON_close", 100, -300);
		root.AddComponent<OptionViewObserver>().Set("help", Engine.BuildPrefab("help"));
		return canvas;
	}
}
