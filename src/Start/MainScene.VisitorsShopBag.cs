// The game's start code, scene "main": the visitors at the shop, the coins, the item shop and the bag, with their prefabs.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Build;

public static partial class MainScene
{
	/// <summary>
	/// Builds the shop front, the visitor timer, coins, slide window and managers, then the shop
	/// and the bag. CharacterManager comes after its points and prefabs so that one Set chain can
	/// hand it all of them.
	/// </summary>
	static partial void BuildVisitorsShopBag()
	{
		// The shop front: twelve points where visitors stand (two rows), the boy, and the root the visitors and their comments go under.
		GameObject bg = Node(null, "Canvas-BG_Char", typeof(Canvas));
		// Root is the node the visitors and their comments go under.
		Node(bg, "Root");
		var points = new CharacterManager.CreateCharaList[12];
		for (int i = 0; i < points.Length; i++)
		{
			// Points are laid out six to a row, in column i%6 and row i/6. For i = 7: x = -300+120
			// = -180 and y = -80-160 = -240. point11 ends at (300,-240).
			GameObject p = Node(bg, "CharaPoint/point" + i.ToString("D2"), typeof(CharPositionParam)).Box(-300 + 120 * (i % 6), -80 - 160 * (i / 6), 0, 0);
			// Only points 10 and 11 are scaled, by 100.
			if (i >= 10) p.transform.localScale = new Vector3(100, 100, 100);
			// Even points face front and odd points face back. orderInLayer runs from 10 to 21 by
			// index, and isFlip is set on points 1, 5 and 9.
			p.GetComponent<CharPositionParam>().Set("Direction", i % 2 == 0 ? CharPositionParam.DIRECTION.FRONT : CharPositionParam.DIRECTION.BACK).Set("orderInLayer", 10 + i).Set("isFlip", i % 4 == 1);
			// Every point starts with charaID -1, and createCharaList gets all twelve.
			points[i] = new CharacterManager.CreateCharaList { charaCreatePoint = p, charaID = -1 };
		}
		GameObject mago = Img(bg, "Mago", "main01Character01").gameObject.Box(0, 150, 120, 160);
		// Comments go on their own canvas at order 3.
		Node(null, "CharaCommentRoot", typeof(Canvas)).GetComponent<Canvas>().sortingOrder = 3;

		GameObject comment = Prefab("CharaComment", () =>
		{
			GameObject g = Root("CharaComment", typeof(Image), typeof(CharaComment));
			// raycastTarget is off so that a comment never takes a tap.
			g.GetComponent<Image>().raycastTarget = false;
			Txt(g, "TEXT_comment");
			return g;
		});
		GameObject chara = Prefab("Chara", () =>
		{
			// A plain GameObject is built rather than a UI node: sprite, 2D collider and
			// animation. Setting the tag needs "Char" to be defined in the project's tags, or
			// Unity throws.
			var g = new GameObject("Chara", typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(SpriteAnimation), typeof(Chara)) { tag = "Char" };
			// Each Chara holds the comment prefab built just above.
			g.GetComponent<Chara>().Set("commentPrefab", comment).Set("spriteRebderer", g.GetComponent<SpriteRenderer>());
			return g;
		});
		CharacterManager cm = Node<CharacterManager>(null, "CharacterManager").Set("createCharaList", points).Set("charaParamList", Asset<Entity_CharaParam>("Entity_CharaParam"))
			.Set("createCharaPrefab", chara).Set("magoObj", mago);

		// The visitor timer: a visitor may come every 15 seconds, all day, looping; while the game was closed, the visits it missed come at load.
		ExecManager timer = Node<ExecManager>(null, "ExecManager_Visitor");
		// A single Param entry: duration Hour 2, activation every 15 seconds, looping.
		timer.paramList = new[] { new ExecManager.Param { durationTime = new ExecManager.TIME { Hour = 2 }, activateTime = new ExecManager.TIME { Sec = 15 }, isLoop = true } };
		timer.Set("exec", new UnityEvent()).Set("execFromLoad", new UnityEvent()).Set("execFinish", new UnityEvent());
		// A live tick creates a visitor with false, and a catch-up after load creates one with
		// true. Both listeners are attached before Init, so whatever Init fires already reaches
		// CharacterManager.
		timer.exec.AddListener(() => cm.CreateChara(false));
		timer.execFromLoad.AddListener(() => cm.CreateChara(true));
		// Nothing in the code calls Init for this timer (only a saved one starts in Load), so it starts here as the scene opens.
		timer.Init(0);

		// Dropped coins and lottery tickets fly to the top bar over everything.
		Canvas coinCanvas = Node<Canvas>(null, "Canvas-coin");
		// Order 9 puts coins above the slide window (8) and below the conversation window (12).
		coinCanvas.sortingOrder = 9;
		// Both prefabs come from CoinPrefab and differ only in the ticket flag.
		Node<coinManager>(null, "coinManager").Set("rootCanvas", coinCanvas).Set("coinObj", Prefab("coin", () => CoinPrefab("coin", false))).Set("kujiObj", Prefab("kuji", () => CoinPrefab("kuji", true)));

		// New characters and places slide in.
		GameObject slide = Node(null, "Canvas-slideWindow", typeof(Canvas));
		// Order 8 puts the slide window just above the help-free windows at 5 to 7.
		slide.GetComponent<Canvas>().sortingOrder = 8;
		Img(slide, "DocumentRoot/image_window", "image_slideWindow");
		Node<ViewObserver_SlideWindow>(slide, "ViewObserver_SlideWindow").Set("refInfo", Txt(slide, "DocumentRoot/TEXT_info")).Set("refImage", Img(slide, "DocumentRoot/image_icon"));
		slide.Hide();
		// The manager gets the Canvas component, not its object.
		Node<SlideWindowManager>(null, "SlideWindowManager").Set("slideWindow", slide.GetComponent<Canvas>());

		Node<ItemManager>(null, "ItemManager").Set("itemParamList", Asset<Entity_ItemParam>("Entity_ItemParam"));
		Node(null, "PaidItemManager", typeof(PaidItemManager));
		Node(null, "BagManager", typeof(BagManager));
		// The shop is built before the bag, and each hides its own canvases.
		BuildItemShop();
		BuildBag();
	}

	/// <summary>
	/// ticket true picks image_kuji and sets isLotteryTicket; false gives image_coin. The prefab is
	/// 30x30 with raycastTarget off, so taps pass through.
	/// </summary>
	static GameObject CoinPrefab(string name, bool ticket)
	{
		GameObject g = Root(name, typeof(Image), typeof(CoinMove)).Box(0, 0, 30, 30);
		g.GetComponent<Image>().raycastTarget = false;
		g.GetComponent<Image>().sprite = Asset<Sprite>(ticket ? "image_kuji" : "image_coin");
		g.GetComponent<CoinMove>().isLotteryTicket = ticket;
		return g;
	}

	// A window of the shop or bag: the canvas, its DocumentRoot on a cover that leaves the global icons free, and a close button.
	static GameObject ShopBagWindow(string name, int order, out GameObject doc)
	{
		// Unlike TripWindow, the canvas is left shown, and callers hide it after filling it. The
		// close button at (300,520) is the one BuildBag later finds by name.
		GameObject canvas = Node(null, name, typeof(Canvas));
		canvas.GetComponent<Canvas>().sortingOrder = order;
		doc = Node(canvas, "DocumentRoot");
		Cover(canvas, "DocumentRoot/image_bg").gameObject.Box(0, 60, 2000, 1200);
		Btn(doc, "BUTTON_close", 300, 520, 100, 60);
		return canvas;
	}

	static void BuildItemShop()
	{
		GameObject shopCanvas = ShopBagWindow("Canvas-itemShop", 5, out GameObject doc);
		var tabs = new Button[3];
		string[] tabNames = { "FOOD", "TOOL", "SECRET" };
		// Tabs sit at x -220, 0 and 220 in FOOD, TOOL, SECRET order, which is the order tabButton
		// gets them.
		for (int i = 0; i < 3; i++)
		{
			tabs[i] = Btn(doc, "BUTTON_tab" + tabNames[i], -220 + 220 * i, 440, 200, 60);
			Img(tabs[i].gameObject, "image_tab");
			Txt(tabs[i].gameObject, "TEXT_tab", tabNames[i]).gameObject.AddComponent<CircleOutline>();
		}
		// Only TOOL and SECRET get a new mark, found by path under the tab buttons made above, so
		// newObjList has two entries.
		GameObject[] news = { Img(doc, "BUTTON_tabTOOL/image_new", "image_new").gameObject, Img(doc, "BUTTON_tabSECRET/image_new", "image_new").gameObject };
		GameObject content = Node(doc, "ScrollView/Viewport/Content", typeof(VerticalLayoutGroup)).Box(0, 370, 700, 0);
		// Children 0-10 as ViewObserver_ItemShop reads them: picture, description, name, count, (unused count), price, buy button, the covers.
		GameObject node = Node(content, "node").Box(0, 0, 700, 64);
		// Each call adds the next child in the row template, so reordering these lines changes
		// what the view reads.
		Img(node, "image_bg");
		Img(node, "item/image_item");
		Txt(node, "description/TEXT_description");
		Txt(node, "name/TEXT_name");
		Txt(node, "num/TEXT_num");
		Txt(node, "itemNum/TEXT_itemNum");
		Txt(node, "price/TEXT_price");
		Img(Btn(node, "BUTTON_buy", 260, 0, 140, 56).gameObject, "image_buy", "button_buy");
		// Both covers sit on the buy button's exact box. As later siblings with raycastTarget on,
		// they take the tap while shown.
		Img(node, "cover_noMoney", "image_noMoney").gameObject.Box(260, 0, 140, 56).GetComponent<Image>().raycastTarget = true;
		Img(node, "cover_sold", "image_sold").gameObject.Box(260, 0, 140, 56).GetComponent<Image>().raycastTarget = true;
		Txt(node, "TEXT_sold", "購入済み");
		GameObject buyText = Prefab("BuyText", () =>
		{
			GameObject g = Root("BuyText", typeof(Text), typeof(BuyText));
			g.GetComponent<Text>().raycastTarget = false;
			g.GetComponent<BuyText>().Set("rect", g.transform).Set("text", g.GetComponent<Text>());
			return g;
		});
		// nodeInfoList starts empty, and copyObj is the row template.
		Node(shopCanvas, "ViewObserver_ItemShop", typeof(MenuViewUtility), typeof(ViewObserver_ItemShop)).GetComponent<ViewObserver_ItemShop>()
			.Set("alphaEffectMaterial", Asset<Material>("alphaEffect")).Set("nowCoinText", Txt(doc, "TEXT_coin").gameObject.Box(-200, 520, 200, 50).GetComponent<Text>())
			.Set("tabButton", tabs).Set("selectedImage", Asset<Sprite>("tab_selected")).Set("unselectedImage", Asset<Sprite>("tab_unselected"))
			.Set("scrollRect", Node<ScrollRect>(doc, "ScrollView")).Set("nodeInfoList", new List<ViewObserver_ItemShop.NodeInfo>())
			.Set("copyObj", node).Set("buyTextPrefab", buyText).Set("newObjList", news);
		shopCanvas.Hide();
	}

	static void BuildBag()
	{
		// This notice prefab goes to the bag view as informationTextCreatePrefab.
		GameObject info = Prefab("Infomation", () =>
		{
			GameObject g = Root("Infomation", typeof(Infomation)).Box(0, -420, 0, 0);
			g.GetComponent<Infomation>().Set("text", Txt(g, "TEXT_info"));
			return g;
		});

		// Orders 7, 6 and 5 put the remove window over the popup and the popup over the bag.
		GameObject bagRemoveCanvas = ShopBagWindow("Canvas-bagRemove", 7, out GameObject rdoc);
		// closeButton is the one ShopBagWindow made, found by its name under DocumentRoot.
		var remove = Node(bagRemoveCanvas, "ViewObserver_BagRemove", typeof(MenuViewUtility), typeof(ViewObserver_BagRemove)).GetComponent<ViewObserver_BagRemove>()
			.Set("itemImage", Img(rdoc, "image_item")).Set("itemNameText", Txt(rdoc, "TEXT_name")).Set("removButton", Btn(rdoc, "BUTTON_remove", 0, -150, 200, 70))
			.Set("closeButton", rdoc.transform.Find("BUTTON_close").GetComponent<Button>());

		GameObject bagPopupCanvas = ShopBagWindow("Canvas-bagPopup", 6, out GameObject pdoc);
		GameObject pcontent = Node(pdoc, "ScrollView/Viewport/Content", typeof(VerticalLayoutGroup)).Box(0, 370, 700, 0);
		// Children in BagPopupEquipButtonNodeNumber's order.
		GameObject pnode = Node(pcontent, "node").Box(0, 0, 700, 64);
		// Each call adds the next child in the row template, so reordering these lines changes
		// what the view reads.
		Txt(pnode, "description/TEXT_description");
		Txt(pnode, "name/TEXT_name");
		Txt(pnode, "num/TEXT_num");
		Btn(pnode, "BUTTON_equip", 260, 0, 140, 56);
		Img(pnode, "item/image_item");
		var popup = Node(bagPopupCanvas, "ViewObserver_BagPopup", typeof(MenuViewUtility), typeof(ViewObserver_BagPopup)).GetComponent<ViewObserver_BagPopup>()
			.Set("copyObj", pnode).Set("popupWidowInfoText", Txt(pdoc, "TEXT_info").gameObject.Box(0, 440, 600, 50).GetComponent<Text>())
			.Set("nodeInfoList", new List<ViewObserver_BagPopup.NodeInfo>()).Set("closeButtonObj", pdoc.transform.Find("BUTTON_close").gameObject);

		GameObject bagCanvas = ShopBagWindow("Canvas-bag", 5, out GameObject doc);
		// There is one slot per BagManager.SLOT_MAX. typeNames has six entries, so SLOT_MAX must
		// not exceed 6 or typeNames[i] throws.
		var slots = new ViewObserver_Bag.EquipButtonInfo[BagManager.SLOT_MAX];
		string[] typeNames = { "たべもの", "たべもの", "どうぐ", "どうぐ", "ひみつ", "ひみつ" };
		for (int i = 0; i < BagManager.SLOT_MAX; i++)
		{
			// Slots are laid out two to a row, in column i%2 and row i/2. For i = 3: x = 120 and y
			// = -210. i = 5 gives (120, -360).
			GameObject b = Btn(doc, "BUTTON_item" + i, -120 + 240 * (i % 2), -60 - 150 * (i / 2), 200, 130).gameObject;
			RawImage item = Node<RawImage>(b, "image_item");
			// raycastTarget is off so that taps on the picture reach the slot button.
			item.raycastTarget = false;
			item.texture = Asset<Texture>("bag_item_empty");
			slots[i] = new ViewObserver_Bag.EquipButtonInfo { equipButton = b.GetComponent<Button>(), itemImage = item, typeText = Txt(b, "TEXT_type", typeNames[i]), lockObj = Img(b, "image_lock", "image_lock").gameObject.Hide() };
		}
		// The boy (at home) or his bag (while he is out), each with its monologue bubble of two lines.
		GameObject charaObj = Img(doc, "image_mago").gameObject.Box(-150, 250, 200, 220);
		// raycastTarget is turned on so that the boy and the bag pictures can themselves take
		// taps.
		charaObj.GetComponent<Image>().raycastTarget = true;
		GameObject bagObj = Img(doc, "image_bag").gameObject.Box(150, 250, 200, 220);
		bagObj.GetComponent<Image>().raycastTarget = true;
		Node(bagCanvas, "ViewObserver_Bag", typeof(MenuViewUtility), typeof(ViewObserver_Bag)).GetComponent<ViewObserver_Bag>()
			.Set("equipButtonInfo", slots).Set("bagPopUpScript", popup).Set("removeScript", remove).Set("informationTextCreatePrefab", info)
			.Set("forecastText1", Txt(doc, "line1/TEXT_forecast")).Set("forecastText2", Txt(doc, "line2/TEXT_forecast"))
			.Set("forecastText3", Txt(doc, "line3/TEXT_forecast")).Set("forecastText4", Txt(doc, "line4/TEXT_forecast"))
			.Set("forecastObj1", Img(doc, "bubble_mago", "image_bubble").gameObject).Set("forecastObj2", Img(doc, "bubble_bag", "image_bubble").gameObject)
			.Set("charaObj", charaObj).Set("bagObj", bagObj).Set("characterObj", Img(charaObj, "image_character", "bag_mago").gameObject).Set("boxObj", Img(bagObj, "image_box", "bag_box").gameObject);
		// The back-links are set once the bag view exists. The true argument finds the view on
		// inactive objects too.
		popup.Set("bagScript", bagCanvas.GetComponentInChildren<ViewObserver_Bag>(true)).Set("bagRemoveScript", remove);
		remove.Set("bagScript", bagCanvas.GetComponentInChildren<ViewObserver_Bag>(true));
		// All three bag windows are hidden only after the cross-links are in place.
		bagCanvas.Hide();
		bagPopupCanvas.Hide();
		bagRemoveCanvas.Hide();
	}

	/// <summary>
	/// Needs the uncle, information, night, story and option components from other parts' builds,
	/// so it runs after them.
	/// </summary>
	static partial void WireVisitorsShopBag()
	{
		CharacterManager cm = Get<CharacterManager>();
		// Stores the uncle's GameObject rather than its component.
		cm.uncle = Get<Uncle_Aunt>().gameObject;
		// Windows that no menu count covers: visitors under them take no taps (OnMouseOver passes through the UI).
		cm.openCheckCanvasObj = new[] { Get<ViewObserver_Information>().transform.parent.gameObject, Get<DayManager>().nightCanvas.gameObject,
			Get<ViewObserver_Story>().transform.parent.gameObject, Get<OptionViewObserver>().GetComponentInParent<Canvas>(true).gameObject };
	}
}
