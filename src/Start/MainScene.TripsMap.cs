// The game's start code, scene "main": trips and their results (OdekakeManager, OdekakeResultManager and the result windows), places, collections, the map and the tutorial.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Build;

public static partial class MainScene
{
	// A hidden window of this part: the canvas, a background that catches the pointer (above the global icons when leaveIcons), and its DocumentRoot holding the view.
	static GameObject TripWindow(string name, int order, out GameObject doc, bool leaveIcons, params System.Type[] views)
	{
		// Creates the canvas first, then the cover at DocumentRoot/image_bg, then DocumentRoot
		// with the view types. Callers fill doc while the canvas is already hidden.
		GameObject canvas = Node(null, name, typeof(Canvas));
		canvas.GetComponent<Canvas>().sortingOrder = order;
		Image bg = Cover(canvas, "DocumentRoot/image_bg");
		// Only Canvas-map passes true. The other windows keep Cover's own size.
		if (leaveIcons) bg.gameObject.Box(0, 60, 2000, 1200);
		doc = Node(canvas, "DocumentRoot", views);
		canvas.Hide();
		return canvas;
	}

	/// <summary>
	/// Calls GetComponent on the DocumentRoot. Each type asked for here is one that was passed to
	/// TripWindow, so every lookup finds its view.
	/// </summary>
	static T View<T>(GameObject doc) where T : Component => doc.GetComponent<T>();

	static partial void BuildTripsMap()
	{
		// Loaded once: PlaceManager gets the table, and BuildMap reads it to pick and name the map
		// icons.
		Entity_PlaceParam places = Asset<Entity_PlaceParam>("Entity_PlaceParam");
		Node<PlaceManager>(null, "PlaceManager").Set("workParamList", places);
		Node<CollectionManager>(null, "CollectionManager").Set("collectionParamList", Asset<Entity_CollectionParam>("Entity_CollectionParam"));

		// The result windows, in the order the result chain opens them.
		TripWindow("Canvas-information", 11, out GameObject doc, false, typeof(ViewObserver_Information));
		// Each Set gets the text's parent section, not the text, so the view holds the whole
		// section.
		var info = View<ViewObserver_Information>(doc).Set("wentOutObj", Txt(doc, "SECTION_wentOut/TEXT_info", "そーすけはおでかけしました（タップ）").transform.parent.gameObject)
			.Set("comeBackObj", Txt(doc, "SECTION_comeBack/TEXT_info", "そーすけがおでかけから帰ってきました（タップ）").transform.parent.gameObject);

		// The canvas is kept so that its cover image can be found again below.
		GameObject canvas = TripWindow("Canvas-informationMemory", 12, out doc, false, typeof(ViewObserver_informationMemory));
		GameObject comment = Img(doc, "SECTION_comment/image_comment", "image_bubble").transform.parent.gameObject.Box(0, 200, 0, 0);
		// imageColorObj is found by path: it is the image_bg that TripWindow put under
		// DocumentRoot, wrapped in a one-entry array.
		var infoMemory = View<ViewObserver_informationMemory>(doc).Set("commentObj", comment).Set("commentText", Txt(comment, "TEXT_comment", "なにか思い出ができたみたい（タップ）"))
			.Set("placeIconImage", Img(doc, "image_placeIcon")).Set("placeIconBgObj", Img(doc, "SECTION_placeIconBg/image_placeIconBg", "image_placeIconBg").transform.parent.gameObject)
			.Set("placeText", Txt(doc, "TEXT_place")).Set("imageColorObj", new[] { canvas.transform.Find("DocumentRoot/image_bg").GetComponent<Image>() })
			.Set("textColorObj", new[] { Txt(doc, "TEXT_title", "おでかけの思い出") });

		// The memory canvas is kept for the tutorial. closeButtonOverride is turned off on its
		// MenuViewUtility before the view is wired.
		GameObject memoryCanvas = TripWindow("Canvas-memory", 13, out doc, false, typeof(MenuViewUtility), typeof(ViewObserver_Memory));
		View<MenuViewUtility>(doc).closeButtonOverride = false;
		var memory = View<ViewObserver_Memory>(doc).Set("collectionImage", Img(doc, "image_collection")).Set("omideImage", Img(doc, "image_memory"))
			.Set("placeText", Txt(doc, "SECTION_place/TEXT_place")).Set("placeIconImage", Img(doc, "SECTION_place/image_placeIcon")).Set("titleText", Txt(doc, "TEXT_title"))
			.Set("explainText", Txt(doc, "TEXT_explain")).Set("closeButton", Btn(doc, "BUTTON_close", 200, -450, 160, 70));
		Btn(doc, "BUTTON_sns", -200, -450, 160, 70);

		// Orders repeat here: the collection slide and the reward share 14, and the item popup and
		// the put-back share 15.
		TripWindow("Canvas-slideCollection", 14, out doc, false, typeof(ViewObserver_SlideCollection));
		var slideCollection = View<ViewObserver_SlideCollection>(doc).Set("effectImage", Img(doc, "image_effect", "image_effect").gameObject).Set("collectionImage", Img(doc, "image_collection"))
			.Set("kirakiraImage", Img(doc, "image_kirakira", "image_kirakira")).Set("text", Txt(doc, "TEXT_get"));

		TripWindow("Canvas-itemPopup", 15, out doc, false, typeof(MenuViewUtility), typeof(ViewObserver_ItemPopup));
		var itemPopup = View<ViewObserver_ItemPopup>(doc).Set("itemImage", Img(doc, "image_item")).Set("itemNameText", Txt(doc, "TEXT_name")).Set("closeButton", Btn(doc, "BUTTON_close", 0, -300, 160, 70));

		TripWindow("Canvas-reward", 14, out doc, false, typeof(ViewObserver_Reward));
		// For i = 0 to 2 it makes SECTION_crown{i} with the image reward_crown{i} and returns only
		// that section's count text. crowns therefore holds three Texts in crown order.
		Text[] crowns = Enumerable.Range(0, 3).Select(i => { Img(doc, "SECTION_crown" + i + "/image_crown", "reward_crown" + i); return Txt(doc, "SECTION_crown" + i + "/TEXT_num"); }).ToArray();
		Img(doc, "SECTION_ticket/image_ticket", "image_kuji");
		var reward = View<ViewObserver_Reward>(doc).Set("clownNumText", crowns).Set("counNumText", Txt(doc, "SECTION_coin/TEXT_totalCoin")).Set("ticketNumText", Txt(doc, "SECTION_ticket/TEXT_num"))
			.Set("emoticonObj", Img(doc, "image_emoticon", "reward_emoticon").gameObject);

		canvas = TripWindow("Canvas-putBackItem", 15, out doc, false, typeof(ViewObserver_PutBackItem));
		// The sections are made in this order, so move[0] to move[3] are the boy, balloon, item
		// and text sections that the Set calls below fill.
		GameObject[] move = new[] { "SECTION_sousuke", "SECTION_balloon", "SECTION_item", "SECTION_text" }.Select(n => Node(doc, n)).ToArray();
		var putBack = View<ViewObserver_PutBackItem>(doc).Set("sousukeImage", Img(move[0], "image_sousuke", "putBack_sousuke")).Set("balloonImage", Img(move[1], "image_balloon", "image_balloon"))
			.Set("itemImage", Img(move[2], "image_item")).Set("infoText", Txt(move[3], "TEXT_info")).Set("moveObj", move).Set("bgImage", canvas.transform.Find("DocumentRoot/image_bg").GetComponent<Image>());

		// The result manager holds all seven result views built above.
		Node<OdekakeResultManager>(null, "OdekakeResultManager").Set("memoryScript", memory).Set("slideCollectionScript", slideCollection).Set("rewardScript", reward)
			.Set("itemPopupScript", itemPopup).Set("infoScript", info).Set("infomationMemoryScript", infoMemory).Set("putBackScript", putBack);

		// The trip timer: OdekakeManager starts it for the trip's minutes; when it ends the boy is back and his result waits (OdekakeFinish).
		ExecManager timer = Node<ExecManager>(null, "ExecManager_Odekake");
		// The events are set first so that the listener below goes on the instance the timer
		// keeps, not on one that a later Set would replace.
		timer.Set("exec", new UnityEvent()).Set("execFromLoad", new UnityEvent()).Set("execFinish", new UnityEvent());
		OdekakeManager odekake = Node<OdekakeManager>(null, "OdekakeManager").Set("odekakeEventParamList", Asset<Entity_OdekakeEventParam>("Entity_OdekakeEventParam"))
			.Set("nightEventParamList", Asset<Entity_NightEventParam>("Entity_NightEventParam")).Set("execManagerScript", timer).Set("infoScript", info);
		timer.execFinish.AddListener(odekake.OdekakeFinish);
		// The stop toggle's parent object is active only when Debug.isDebugBuild is true.
		GameObject disable = Node(null, "Canvas-odekakeDebug/OdekakeDisable", typeof(Image), typeof(Toggle)).Box(-330, 620, 60, 40);
		Txt(disable, "Label", "おでかけ停止");
		disable.transform.parent.gameObject.SetActive(Debug.isDebugBuild);

		// The map gets the table and the memory view built above. The tutorial gets the trip
		// timer, the reward view and the memory canvas.
		BuildMap(places, memory);
		BuildTutorial(timer, reward, memoryCanvas);
	}

	// The map (global icon 2): an icon per place it shows, the boy's marker, the place popup with its memories carousel, and the new-place slide.
	static void BuildMap(Entity_PlaceParam places, ViewObserver_Memory memory)
	{
		GameObject popupCanvas = Node(null, "Canvas-mapPopup", typeof(Canvas));
		// Order 6 puts the place popup directly above the map canvas (5).
		popupCanvas.GetComponent<Canvas>().sortingOrder = 6;
		GameObject doc = Node(popupCanvas, "DocumentRoot");
		// Box(0,-1000,2000,3200) makes a tap field far larger than the 680x980 panel. It is passed
		// on as closeTapFieldObj.
		GameObject closeField = Node(doc, "image_closeTapField", typeof(Image)).Box(0, -1000, 2000, 3200);
		Node<Image>(doc, "image_panel").gameObject.Box(0, 70, 680, 980);
		GameObject chara = Node(doc, "SECTION_character").Box(0, 160, 0, 0);
		GameObject collection = Node(doc, "SECTION_collection").Box(0, 40, 0, 0);
		GameObject mask = Node(doc, "SECTION_memory/mask").Box(0, -200, 560, 220);
		// Both arrays have five slots, but the loop fills only 1 to 3, so entries 0 and 4 stay
		// null. For i = 1, 2, 3, x = -180, 0, 180, so the 320-wide frames overlap their
		// neighbours.
		GameObject[] buttons = new GameObject[5], frames = new GameObject[5];
		for (int i = 1; i < 4; i++)
		{
			frames[i] = Img(mask, "memoryBg" + i, "mapPopup_memoryFrame").gameObject.Box(180 * (i - 2), 0, 320, 220);
			buttons[i] = Node(mask, "memory" + i).Box(180 * (i - 2), 0, 0, 0);
			Node<Image>(buttons[i], "image_memory").gameObject.Box(0, 0, 300, 200);
		}
		// The popup view goes on DocumentRoot itself. It gets the four sprites map_rank0 to
		// map_rank3, six character icons and six collection icons.
		var popup = doc.AddComponent<ViewObserver_MapPopup>().Set("pageText", Txt(doc, "TEXT_page")).Set("mapIconImage", Img(doc, "image_icon")).Set("mapIconBgImage", Img(doc, "image_iconBg"))
			.Set("bgRankSprite", Enumerable.Range(0, 4).Select(r => Asset<Sprite>("map_rank" + r)).ToArray()).Set("placeNameText", Txt(doc, "TEXT_placeName"))
			.Set("placeDescriptionText", Txt(doc, "TEXT_description")).Set("appearCharacterInfoText", Txt(doc, "TEXT_appearCharacter")).Set("oddSectionObj", chara)
			.Set("oddCharaIconImage", Enumerable.Range(0, 6).Select(i => Img(chara, "image_chara" + i)).ToArray()).Set("apperInfo", Txt(doc, "TEXT_notMet", "まだ誰にも会っていません").gameObject)
			.Set("collectionIconImage", Enumerable.Range(0, 6).Select(i => Img(collection, "image_collection" + i)).ToArray()).Set("omoideNameText", Txt(doc, "TEXT_memoryName"))
			.Set("maskRectObj", mask).Set("scrollOmoideButton", buttons).Set("scrollOmoideButtonBg", frames)
			.Set("sideShadowObj", new[] { Img(mask, "image_shadowL", "mapPopup_shadow").gameObject, Img(mask, "image_shadowR", "mapPopup_shadow").gameObject })
			.Set("leftArrowButton", Btn(doc, "BUTTON_left", -300, -283, 60, 80)).Set("rightArrowButton", Btn(doc, "BUTTON_right", 300, -283, 60, 80))
			.Set("closeTapFieldObj", closeField).Set("memoryScript", memory).Set("unknownImage", Asset<Sprite>("memory_unknown"));
		popupCanvas.Hide();

		// Row 0 always comes first. Rows 1 to Count-1 follow unless IS_HOME is set or WEIGHT is
		// -1. With four rows where row 2 is home, mapIds = {0, 1, 3}. One row gives {0}. Zero rows
		// make Enumerable.Range throw ArgumentOutOfRangeException.
		int[] mapIds = new[] { 0 }.Concat(Enumerable.Range(1, places.param.Count - 1).Where(i => !places.param[i].IS_HOME && places.param[i].WEIGHT != -1)).ToArray();
		GameObject mapCanvas = TripWindow("Canvas-map", 5, out doc, true, typeof(MenuViewUtility), typeof(ViewObserver_Map));
		// Every array below has one entry per map icon at index i, while mapIds[i] is that icon's
		// row in places.param.
		int n = mapIds.Length;
		Image[] icon = new Image[n], iconBg = new Image[n];
		GameObject[] name = new GameObject[n], complete = new GameObject[n], mago = new GameObject[n];
		for (int i = 0; i < n; i++)
		{
			// Icons are laid out four to a row, in column i%4 and row i/4. For i = 5: x = -240+160
			// = -80 and y = 420-210 = 210, and the node is named place05.
			GameObject p = Node(doc, "SECTION_place/place" + i.ToString("D2"), typeof(Button)).Box(-240 + 160 * (i % 4), 420 - 210 * (i / 4), 0, 0);
			iconBg[i] = Img(p, "image_bg");
			icon[i] = Img(p, "image_icon");
			// The icon becomes a raycast target and the Button's targetGraphic, so taps on it
			// reach the button.
			icon[i].raycastTarget = true;
			icon[i].gameObject.Box(0, 0, 120, 120);
			p.GetComponent<Button>().targetGraphic = icon[i];
			name[i] = Img(p, "image_name", "map_namePlate").gameObject.Box(0, -75, 140, 30);
			// The name comes from table row mapIds[i], not from i.
			Txt(name[i], "TEXT_name", places.param[mapIds[i]].PLACE);
			complete[i] = Img(p, "image_complete", "map_complete").gameObject;
			mago[i] = Img(p, "image_mago", "map_mago").gameObject.Box(40, 50, 0, 0);
		}

		TripWindow("Canvas-slideLand", 7, out GameObject slide, false, typeof(ViewObserver_SlideLand));
		GameObject normal = Node(slide, "SECTION_normal"), all = Node(slide, "SECTION_complete");
		// The normal and complete groups share one window. The tap block starts hidden, and the
		// map canvas is passed in.
		var slideLand = View<ViewObserver_SlideLand>(slide).Set("normalGrpObj", normal).Set("complateGrpObj", all).Set("tapBlocObj", Cover(slide, "image_tapBlock").gameObject.Hide()).Set("mapCanvas", mapCanvas)
			.Set("normalGrpObj_effectImage", Img(normal, "image_effect", "image_effect").gameObject).Set("normalGrpObj_collectionImage", Img(normal, "image_icon"))
			.Set("normalGrpObj_kirakiraImage", Img(normal, "image_kirakira", "image_kirakira")).Set("normalGrpObj_text", Txt(normal, "TEXT_get"))
			.Set("complateGrpObj_effectImage", Img(all, "image_effect", "image_effect").gameObject).Set("complateGrpObj_collectionImage", Img(all, "image_icon", "image_allPlaces"))
			.Set("complateGrpObj_kirakiraImage", Img(all, "image_kirakira", "image_kirakira")).Set("complateGrpObj_text", Txt(all, "TEXT_get", "すべての場所に行けるようになりました！"));

		// The map view gets its own array of the same four rank sprites, loaded again by name.
		var map = View<ViewObserver_Map>(doc).Set("iconImage", icon).Set("iconBgImage", iconBg).Set("placeNameObj", name).Set("completeObj", complete).Set("magoObj", mago)
			.Set("bgRankSprite", Enumerable.Range(0, 4).Select(r => Asset<Sprite>("map_rank" + r)).ToArray()).Set("mapPopupScript", popup).Set("slideLandScript", slideLand)
			.Set("sample_magoObj", Img(doc, "sample_mago").gameObject).Set("sample_mapBgicon", Img(doc, "sample_mapBgicon").gameObject);
		// This is set only now because the map view needed slideLand first; after this line the
		// two views reference each other.
		slideLand.Set("mapScript", map);
	}

	// The tutorial (TutorialManager): thirteen sections over everything, shown one after another, and the tap guide that does each step.
	static void BuildTutorial(ExecManager timer, ViewObserver_Reward reward, GameObject memoryCanvas)
	{
		// There is one text per section, index for index. The thirteenth text is empty, and that
		// section's text object is handed to TutorialManager as section13Text.
		string[] texts = {
			"ようこそ！（タップで進む）", "そーすけはときどき、ひとりでおでかけします（タップ）", "かばんを開いてみましょう", "かばんにアイテムを入れると、おでかけしやすくなります（タップ）",
			"たべものの枠をタップしましょう", "もっていくアイテムをえらびましょう", "かばんを閉じましょう", "これでおでかけの準備ができました（タップ）",
			"そーすけがおでかけしました（タップ）", "帰ってきました！思い出を見てみましょう", "思い出を閉じましょう", "あとは自由に遊んでみましょう！（タップ）", "" };
		GameObject tut = Node(null, "Canvas-tutorial", typeof(Canvas));
		tut.GetComponent<Canvas>().sortingOrder = 25;
		GameObject[] sections = new GameObject[13], lines = new GameObject[5];
		// Names run from SECTION_01 to SECTION_13, so sections[i] is SECTION_{i+1}.
		for (int i = 0; i < 13; i++) sections[i] = Node(tut, "SECTION_" + (i + 1).ToString("D2"));
		// Each section but the one that points at the memory window's close button keeps the pointer off the game under it.
		for (int i = 0; i < 13; i++) if (i != 10) Cover(sections[i], "image_cover").color = new Color(0f, 0f, 0f, 0.3f);
		// The hand at (200,-380) sits just above the lit button at (200,-450). That button has the
		// same place and 160x70 size as the memory window's close button.
		Img(sections[10], "image_hand", "tutorial_hand").gameObject.Box(200, -380, 0, 0);
		Node<Image>(sections[10], "SECTION_button/image_button").sprite = Asset<Sprite>("tutorial_buttonLight");
		sections[10].transform.Find("SECTION_button/image_button").gameObject.Box(200, -450, 160, 70);
		// These are the sections that get a light line. lines[0] goes into sections[2]
		// (SECTION_03) and lines[4] into sections[10].
		int[] lineSection = { 2, 4, 5, 6, 10 };
		// lines[i] is the lightLine node, which is the image's parent.
		for (int i = 0; i < 5; i++) lines[i] = Img(Node(sections[lineSection[i]], "lightLine" + i), "image_line", "tutorial_lightLine").transform.parent.gameObject;
		for (int i = 0; i < 13; i++) Txt(sections[i], "TEXT_message", texts[i]).gameObject.Box(0, 300, 600, 100);
		// The third tapImagePos entry below, (-300,-600,0), is this button's own position.
		Button tap = Btn(tut, "BUTTON_tap", -300, -600, 130, 110);
		tap.GetComponent<Image>().sprite = Asset<Sprite>("tutorial_tap");
		foreach (GameObject s in sections) s.Hide();
		// TutorialManager sits on the tutorial canvas itself. section13Text is found by the path
		// of the TEXT_message made for SECTION_13.
		tut.AddComponent<TutorialManager>().Set("odekakeExecManagerScript", timer).Set("sectionObj", sections).Set("tapButton", tap).Set("rewardScript", reward)
			.Set("tapImagePos", new[] { new Vector3(-120, -60, 0), new Vector3(260, 300, 0), new Vector3(-300, -600, 0) }).Set("tapImageScale", new[] { Vector3.one, Vector3.one, Vector3.one })
			.Set("lightLineObj", lines).Set("memoryCanvasObj", memoryCanvas).Set("endText", new List<string> { "TUTORIAL_END_TEXT01", "TUTORIAL_END_TEXT02" })
			.Set("section13Text", sections[12].transform.Find("TEXT_message").GetComponent<Text>());
		tap.gameObject.Hide();
		// Everything ends hidden, and TutorialManager decides when the sections and the tap button
		// show.
		tut.Hide();
	}

	/// <summary>
	/// Wires in components that Build methods of other parts create (the bag views, the ad window,
	/// the lottery view, the character canvas), so it must run after all of them.
	/// </summary>
	static partial void WireTripsMap()
	{
		// canvasList holds the Canvas above each of the two views. It is found with
		// includeInactive true, since both windows start hidden.
		Get<OdekakeManager>().Set("adViewObserver", Get<windowAd_ViewObserver>())
			.Set("canvasList", new Component[] { Get<ViewObserver_Bag>(), Get<ViewObserver_Story>() }.Select(v => v.GetComponentInParent<Canvas>(true)).ToArray());
		// Reads the view that StoryManager was given in BuildStoriesCharacters, so that build must
		// have run first.
		Get<OdekakeResultManager>().Set("storyScript", Get<StoryManager>().storyScript);
		Get<TutorialManager>().Set("bagScript", Get<ViewObserver_Bag>()).Set("bagPopupScript", Get<ViewObserver_BagPopup>());
		// A single confetti prefab is shared by both slides.
		GameObject confetti = Get<ViewObserver_Kuji>().CreateConfettiPrefab;
		Get<ViewObserver_SlideCollection>().Set("confettiPrefab", confetti);
		Get<ViewObserver_SlideLand>().Set("confettiPrefab", confetti).Set("charaCanvas", Get<ViewObserver_Character>().GetComponentInParent<Canvas>(true).gameObject);
	}
}
