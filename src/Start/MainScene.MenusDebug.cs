// The game's start code, scene "main": options and help, the memory share (SnsManager), the debug menu, ads and VIP windows.
using UnityEngine;
using UnityEngine.UI;
using Pririmex;
using static Build;

public static partial class MainScene
{
	static partial void BuildMenusDebug()
	{
		// In the game the option window leaves the global icons free, as the shop and bag windows do: its icon closes it again.
		Prefabs.OptionCanvas(null).Hide().transform.Find("DocumentRoot/image_bg").gameObject.Box(0, 60, 2000, 1200);

		GameObject sns = Node(null, "SnsManager", typeof(SnsManager), typeof(ScreenShot), typeof(PostSNS));
		sns.GetComponent<SnsManager>().Set("screenShot", sns.GetComponent<ScreenShot>()).Set("postSNS", sns.GetComponent<PostSNS>());
		Node(null, "AdManager", typeof(AdManager));

		// The debug menu (debug builds only; debugMenuCreator hides it otherwise): a 3-second press shows its button, the button shows the list (right half, off the centre that taps press).
		GameObject debug = Node(null, "Canvas-Debug", typeof(Canvas), typeof(debugManager), typeof(debugMenuCreator));
		debug.GetComponent<Canvas>().sortingOrder = 50;
		GameObject root = Node(debug, "DocumentRoot");
		GameObject list = Node(root, "ScrollView");
		DebugFunctionListCreator content = Node(list, "Viewport/Content", typeof(DebugFunctionListCreator), typeof(VerticalLayoutGroup)).Box(195, 610, 330, 0).GetComponent<DebugFunctionListCreator>();
		content.GetComponent<VerticalLayoutGroup>().spacing = 5;
		content.debugFunctionNode = (RectTransform)Prefab("debug-node", () =>
		{
			GameObject node = Root("debug-node", typeof(debugFunctionViewObserver)).Box(0, 0, 330, 55);
			Button run = Btn(node, "BUTTON_execute", 0, 0, 330, 55);
			node.GetComponent<debugFunctionViewObserver>().Set("refDescriptionText", Txt(run.gameObject, "TEXT_description")).Set("refExecuteButton", run);
			return node;
		}).transform;
		Button delete = Btn(list, "BUTTON_deleteSave", -310, 560, 100, 50);
		Txt(delete.gameObject, "TEXT_caption", "セーブ削除");
		debugDeleteSaveData deleter = delete.gameObject.AddComponent<debugDeleteSaveData>();
		deleter.deleteInfo = Txt(list, "TEXT_deleteInfo", "セーブデータを削除しました");
		deleter.deleteInfo.gameObject.Box(-310, 500, 100, 40).Hide();
		delete.onClick.AddListener(deleter.Delete);
		Button toggle = Btn(root, "BUTTON_debug", -310, 630, 100, 50);
		Txt(toggle.gameObject, "TEXT_caption", "DEBUG");
		toggle.gameObject.AddComponent<DebugMenuOnOff>().refScrollView = list.Hide();
		toggle.onClick.AddListener(toggle.GetComponent<DebugMenuOnOff>().OnToggle);
		GameObject auto = Node(root, "SECTION_autoPlay");
		string[] stats = { "refPlayTime", "refOdekakeComp", "refCharComp", "refStoryComp", "refCollectionComp", "refPhotoComp" };
		debugManager dm = debug.GetComponent<debugManager>();
		for (int i = 0; i < stats.Length; i++) dm.Set(stats[i], Txt(auto, "TEXT_" + stats[i].Substring(3), "").gameObject.Box(-250, 400 - i * 50, 200, 40).GetComponent<Text>());
		dm.Set("debugButton", toggle.gameObject.Hide()).Set("refAutoPlayWindow", auto.Hide()).Set("refCaption", Txt(root, "TEXT_autoPlay", "オートプレイ中").gameObject.Box(-250, 450, 200, 40).Hide().GetComponent<Text>());
		debug.GetComponent<debugMenuCreator>().refDebugFunctionContent = content.gameObject;

		// The video-ad offer and the VIP purchase windows: no code opens them; GameManager looks for them by path.
		Node(null, "Canvas-windowAd/DocumentRoot/SECTION_windowAd", typeof(windowAd_ViewObserver));
		Node(null, "Canvas-windowAd", typeof(Canvas)).Hide();
		Node(null, "Canvas-kakin/DocumentRoot/SECTION_vip");
		Node(null, "Canvas-kakin", typeof(Canvas)).Hide();
	}
}
