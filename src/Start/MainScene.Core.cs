// The game's start code, scene "main": the core (GameManager and the managers every part reads, top bar, day clock, global icons, night event, back-to-title window).
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Build;

public static partial class MainScene
{
	static partial void BuildCore()
	{
		GameManager gm = Node<GameManager>(null, "GameManager");
		Node(null, "UICamera", typeof(Camera));
		Node(null, "EventSystem", typeof(EventSystem));
		Node(null, "TimeManager", typeof(TimeManager));
		Node<ConstantParam>(null, "ConstantParam").Set("constantParamList", Asset<Entity_ConstantParam>("Entity_ConstantParam"));
		Node(null, "MenuStatusManager", typeof(MenuStatusManager));
		Node(null, "AnalyticsManager", typeof(AnalyticsManager));
		Node(null, "atlasManager", typeof(atlasManager));
		Node(null, "SpriteManager", typeof(SpriteManager));
		Node(null, "RandomEntry", typeof(RandomEntry));
		Node<TemplateFontReference>(null, "TemplateFontReference").Set("serializedTemplateFont", Asset<TemplateFontParameter>("TemplateFontParameter"));
		Img(Node(null, "Canvas-BG", typeof(Canvas)), "IMAGE_bg", "main_bg").gameObject.AddComponent<BgManager>();

		// The top bar: coins, tickets, magical clocks, and the day clock (DayManager).
		GameObject top = Node(null, "Canvas-top", typeof(Canvas));
		ViewObserver_Top bar = Node<ViewObserver_Top>(top, "ViewObserver_Top");
		bar.Set("coinText", Txt(top, "DocumentRoot/SECTION_coin/TEXT_num")).Set("lotteryTicketText", Txt(top, "DocumentRoot/SECTION_ticket/TEXT_num")).Set("magicalClockText", Txt(top, "DocumentRoot/SECTION_magicalClock/TEXT_num"));
		GameObject clock = Node(top, "DocumentRoot/SECTION_clock");
		Img(clock, "IMAGE_dial", "clock_dial");
		DayManager day = Node<DayManager>(null, "DayManager");
		day.Set("timeNeedle", Img(clock, "IMAGE_needle", "clock_needle")).Set("nowTimeImage", Img(clock, "IMAGE_nowTime")).Set("returnHomeImage", Img(clock, "IMAGE_returnHome", "clock_returnHome"))
			.Set("dayText", Txt(clock, "TEXT_day")).Set("targetImage", new[] { Asset<Sprite>("clock_out"), Asset<Sprite>("clock_home") })
			.Set("debugSpeedRate", 1f).Set("endNeedlePosition", -360f);

		// The night event window (its parent is the window root that DayManager watches).
		GameObject nightCanvas = Node(null, "Canvas-nightEvent", typeof(Canvas));
		nightCanvas.GetComponent<Canvas>().sortingOrder = 3;
		ViewObserver_NightEvent night = Node<ViewObserver_NightEvent>(nightCanvas, "ViewObserver_NightEvent");
		Image blackOut = Cover(night.gameObject, "IMAGE_blackOut");
		blackOut.color = new Color(0f, 0f, 0f, 0.8f);
		GameObject clockGrp = Node(night.gameObject, "SECTION_clock").Box(0, 200, 0, 0);
		night.Set("blackOutImage", blackOut).Set("clockGrpObj", clockGrp).Set("clockGrpOriginalObj", Node(night.gameObject, "SECTION_clockPosition").Box(0, 200, 0, 0))
			.Set("animImage", Img(clockGrp, "IMAGE_anim", "night_01")).Set("needleObj", Img(clockGrp, "IMAGE_needle", "night_needle").gameObject)
			.Set("dayText", Txt(clockGrp, "SECTION_day/TEXT_day")).Set("dayTextInitObj", Node(clockGrp, "SECTION_dayPosition").Box(0, -120, 0, 0))
			.Set("animSprite", Frames("night_", 8)).Set("animSpriteTime", Enumerable.Repeat(0.2f, 8).ToArray())
			.Set("animSprite_dawn", Frames("dawn_", 13)).Set("animSpriteTime_dawn", Enumerable.Repeat(0.15f, 13).ToArray())
			.Set("dawnTextGrpObj", Txt(night.gameObject, "SECTION_dawnText/TEXT_dawn", "朝になりました（タップで次の日へ）").transform.parent.gameObject);
		nightCanvas.Hide();
		day.Set("nightCanvas", nightCanvas.GetComponent<Canvas>()).Set("nightEventScript", night);

		// The global icons: 0 bag, 1 shop, 2 map, 3 characters, 4 options; their new marks and the +10 magical clocks notice.
		GameObject icons = Node(null, "ViewObserver_GlobalIcon", typeof(Canvas), typeof(GlobalViewObserver));
		GlobalViewObserver glob = icons.GetComponent<GlobalViewObserver>();
		icons.GetComponent<Canvas>().sortingOrder = 2;
		string[] iconNames = { "bag", "shop", "map", "character", "option" };
		string[] iconTexts = { "かばん", "ショップ", "マップ", "キャラ", "オプション" };
		for (int i = 0; i < 5; i++)
		{
			Button b = Btn(icons, "DocumentRoot/BUTTON_" + iconNames[i], -300 + i * 150, -600, 130, 110);
			b.image.sprite = Asset<Sprite>("globalIcon_" + iconNames[i]);
			glob.normalImage[i] = b.image.sprite;
			glob.textList[i] = Txt(b.gameObject, "TEXT_name", iconTexts[i]).gameObject.Box(0, 30, 0, 0);
			glob.iconList[i].refIcon = b;
		}
		glob.Set("pressedImage", Asset<Sprite>("globalIcon_back"))
			.Set("collectionNew", Img(glob.iconList[0].refIcon.gameObject, "IMAGE_cmn_new", "cmn_new")).Set("shopNew", Img(glob.iconList[1].refIcon.gameObject, "IMAGE_cmn_new", "cmn_new"))
			.Set("mapNew", Img(glob.iconList[2].refIcon.gameObject, "IMAGE_cmn_new", "cmn_new")).Set("characterNew", Img(glob.iconList[3].refIcon.gameObject, "IMAGE_cmn_new", "cmn_new"));
		GameObject clockAdd = Node(icons, "SECTION_magicalClockAdd");
		Cover(clockAdd, "IMAGE_bg");
		Txt(clockAdd, "TEXT_message", "魔法の時計が10個増えました");
		glob.Set("magicalClockAdd", clockAdd.Hide());

		// The back-to-title window (back key).
		GameObject back = Node(null, "Canvas-backTitle", typeof(Canvas));
		back.GetComponent<Canvas>().sortingOrder = 30;
		Cover(back, "DocumentRoot/IMAGE_bg");
		Txt(back, "DocumentRoot/TEXT_message", "タイトルに戻りますか？");
		Btn(back, "DocumentRoot/BUTTON_close", 0, -250).onClick.AddListener(() => back.SetActive(false));
		Btn(back, "DocumentRoot/BUTTON_title", 0, -100).onClick.AddListener(gm.BackTitle);
		gm.Set("viewObserverTop", bar).Set("globalViewScript", glob).Set("backTitle", back.Hide().GetComponent<Canvas>());
	}

	static Sprite[] Frames(string name, int count) => Enumerable.Range(1, count).Select(i => Asset<Sprite>(name + i.ToString("D2"))).ToArray();

	static partial void WireCore()
	{
		GameManager gm = Get<GameManager>();
		gm.execManagerScript = UnityEngine.Object.FindObjectsOfType<ExecManager>(true).OrderBy(e => e.name, StringComparer.Ordinal).ToArray();
		gm.Uncle_AuntScript = Get<Uncle_Aunt>();
		gm.boxGachaScript = Get<BoxGacha>();

		DayManager day = Get<DayManager>();
		day.informationCanvasObj = Get<ViewObserver_Information>().transform.parent.gameObject;
		day.tutorialManagerObj = Get<TutorialManager>().gameObject;
		day.nightEventScript.storyScript = Get<StoryManager>().storyScript;
		Get<OdekakeResultManager>().nightEventScript = day.nightEventScript;
		Get<TutorialManager>().globalScript = gm.globalViewScript;

		GlobalViewObserver glob = gm.globalViewScript;
		Component[] views = { Get<ViewObserver_Bag>(), Get<ViewObserver_ItemShop>(), Get<ViewObserver_Map>(), Get<ViewObserver_Character>(), Get<OptionViewObserver>() };
		for (int i = 0; i < views.Length; i++) glob.iconList[i].activateCanvas = glob.checkCanvasList[i] = views[i].GetComponentInParent<Canvas>(true);

		PlaceManager place = Get<PlaceManager>();
		place.placeOdekakeEventCount = new int[place.workParamList.param.Count];
	}
}
