// The game's start code, scene "main": stories (StoryManager and the conversation window), the character book (global icon 3) and its pages, the endings.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Build;

public static partial class MainScene
{
	/// <summary>
	/// Builds the conversation window first because its ViewObserver_Story is handed on to
	/// StoryManager, the character page and the ending. The help and screenshot canvases follow,
	/// then the book and the ending, which are built from that same view.
	/// </summary>
	static partial void BuildStoriesCharacters()
	{
		// The conversation window: its parent is the window root; a tap anywhere on it goes on, the close button shows at the end.
		GameObject storyCanvas = Node(null, "Canvas-story", typeof(Canvas));
		// Order 12 draws the conversation above the character book (5) and below the ending (20)
		// and the help (25).
		storyCanvas.GetComponent<Canvas>().sortingOrder = 12;
		GameObject sdoc = Node(storyCanvas, "DocumentRoot");
		Cover(storyCanvas, "DocumentRoot/image_bg");
		// Each Set returns the same ViewObserver_Story, so the chain ends in the component itself.
		// That reference is what later parts receive as storyScript. The next arrow starts hidden.
		var story = Node<ViewObserver_Story>(storyCanvas, "ViewObserver_Story").Set("faceImage", Img(sdoc, "image_face").gameObject.Box(0, 150, 300, 300).GetComponent<Image>())
			.Set("talkerText", Txt(sdoc, "SECTION_window/TEXT_talker").gameObject.Box(-200, -250, 300, 50).GetComponent<Text>()).Set("messageText", Txt(sdoc, "SECTION_window/TEXT_message").gameObject.Box(0, -350, 650, 150).GetComponent<Text>())
			.Set("nextArrowObj", Img(sdoc, "image_nextArrow", "story_nextArrow").gameObject.Box(300, -450, 40, 40).Hide()).Set("closeButton", Btn(sdoc, "BUTTON_close", 0, -540, 200, 70));
		// Hidden only after all its children and the view's references exist.
		storyCanvas.Hide();

		// The help shown on a fresh save (StoryManager.Load) and the canvas shown while a screenshot is taken.
		GameObject help = Node(null, "Canvas-help", typeof(Canvas)).Hide();
		help.GetComponent<Canvas>().sortingOrder = 25;
		// Instantiate adds "(Clone)" to the copy's name, so it is renamed to plain "help". The
		// copy stays inactive and reaches StoryManager as helpManagerObj.
		GameObject helpPages = Object.Instantiate(Engine.BuildPrefab("help"), help.transform);
		helpPages.name = "help";
		helpPages.SetActive(false);
		Image helpTop = Cover(help, "IMAGE_top");
		// With raycastTarget off, the top image never catches a tap, so it can lie over the help
		// pages without blocking them.
		helpTop.raycastTarget = false;
		helpTop.gameObject.Hide();
		// SetActive(true) leaves the canvas object active after the Hide call at its creation.
		// What is seen is left to the pages and the top image, both switched off above.
		help.SetActive(true);
		Canvas shot = Node<Canvas>(null, "Canvas-storyScreenShot");
		shot.gameObject.Hide();

		// StoryManager gets its three data tables through Asset, plus every view the help and
		// story flow use. The screenshot canvas goes in as the Canvas component, not as its
		// object.
		Node<StoryManager>(null, "StoryManager").Set("storyDataParamList", Asset<Entity_StoryData>("Entity_StoryData"))
			.Set("storyEventParamList", Asset<Entity_StoryEventParam>("Entity_StoryEventParam")).Set("storyTitleTable", Asset<Entity_StoryTitleTable>("Entity_StoryTitleTable"))
			.Set("storyScript", story).Set("helpManagerObj", helpPages).Set("helpTopImage", helpTop).Set("screenShotCanvas", shot);

		// The character canvas is returned so that the ending can be given it as chracterCanvas.
		GameObject charaCanvas = BuildCharacters(story);
		BuildEnding(story, charaCanvas);
	}

	// The character book: one node per character (children in the order ViewObserver_Character reads them), and a character's page.
	static GameObject BuildCharacters(ViewObserver_Story story)
	{
		GameObject canvas = Node(null, "Canvas-character", typeof(Canvas));
		// Order 5 is the same as the map, shop and bag windows.
		canvas.GetComponent<Canvas>().sortingOrder = 5;
		GameObject doc = Node(canvas, "DocumentRoot");
		Cover(canvas, "DocumentRoot/image_bg").gameObject.Box(0, 60, 2000, 1200);
		Btn(doc, "BUTTON_close", 300, 560, 100, 60);
		GameObject list = Node(doc, "SECTION_list");
		// The node's 130x170 box matches cellSize, so each copied node fills one cell exactly.
		GridLayoutGroup grid = Node<GridLayoutGroup>(list, "ScrollView/Viewport/Content");
		grid.gameObject.Box(-240, 400, 640, 0);
		grid.cellSize = new Vector2(130, 170);
		grid.constraintCount = 4;
		// The template sits under the grid's Content and is given to the view as copyNodeObj.
		GameObject node = Node(grid.gameObject, "node").Box(0, 0, 130, 170);
		Img(node, "SECTION_chara/image_chara");
		Img(node, "SECTION_frame/image_frame", "chara_frame");
		Txt(node, "SECTION_name/TEXT_name");
		Img(node, "SECTION_base/image_base", "chara_base");
		Img(node, "SECTION_rate/image_rate", "chara_rate");
		Img(node, "IMAGE_complete", "chara_complete");
		Txt(node, "SECTION_rateText/TEXT_rate");
		// The detail button spans the whole 130x170 node, so a tap anywhere on a character goes to
		// it.
		Btn(node, "BUTTON_detail", 0, 0, 130, 170);
		Img(node, "IMAGE_cmn_new", "cmn_new").gameObject.Box(50, 70, 0, 0);
		// The two arrows are mirrored at x -345 and 345, and both get the same chara_arrow image.
		GameObject[] arrows = { Btn(doc, "BUTTON_arrowLeft", -345, 100, 50, 100).gameObject, Btn(doc, "BUTTON_arrowRight", 345, 100, 50, 100).gameObject };
		foreach (GameObject a in arrows) Img(a, "image_arrow", "chara_arrow");
		// MenuViewUtility sits on the same object as the view. The list section is the single
		// object in popupHideObj.
		var chara = Node(canvas, "ViewObserver_Character", typeof(MenuViewUtility), typeof(ViewObserver_Character)).GetComponent<ViewObserver_Character>()
			.Set("layoutGrp", grid).Set("copyNodeObj", node).Set("popupHideObj", new[] { list })
			.Set("arrowButtonObj", arrows).Set("scrollRect", Node<ScrollRect>(list, "ScrollView"));

		// A character's page: picture, name, description, its stories (children: the story button with its title, the lock, the place icon), the boy's ending buttons.
		GameObject popup = Node(canvas, "SECTION_popup");
		// The page has its own DocumentRoot and cover, separate from the book's.
		GameObject pdoc = Node(popup, "DocumentRoot");
		Cover(popup, "DocumentRoot/image_bg").gameObject.Box(0, 60, 2000, 1200);
		GameObject close = Btn(pdoc, "BUTTON_close", 300, 560, 100, 60).gameObject;
		GridLayoutGroup sgrid = Node<GridLayoutGroup>(pdoc, "ScrollView/Viewport/Content");
		sgrid.gameObject.Box(-230, 80, 690, 0);
		sgrid.cellSize = new Vector2(220, 90);
		sgrid.spacing = new Vector2(10, 10);
		// This is the story node template; it is hidden at the end of the block so that only its
		// copies show.
		GameObject snode = Node(sgrid.gameObject, "node").Box(0, 0, 220, 90);
		GameObject sbutton = Btn(snode, "BUTTON_story", 0, 0, 220, 90).gameObject;
		Img(sbutton, "image_story", "story_node");
		Txt(sbutton, "TEXT_title");
		Img(snode, "image_lock", "story_lock");
		Img(snode, "SECTION_place/image_place");
		snode.Hide();
		// The three ending buttons sit in one row at x -220, 0 and 220. The Set calls below read
		// them by index: 0 good, 1 goodVer2, 2 normal.
		Button[] ends = { Btn(pdoc, "BUTTON_goodEnd", -220, 220, 200, 70), Btn(pdoc, "BUTTON_goodVer2End", 0, 220, 200, 70), Btn(pdoc, "BUTTON_normalEnd", 220, 220, 200, 70) };
		// For each ending the page gets a hidden sprite and a shown sprite. charaScript links the
		// page back to the book view.
		Node(popup, "ViewObserver_CharacterPopup", typeof(MenuViewUtility), typeof(ViewObserver_CharacterPopup)).GetComponent<ViewObserver_CharacterPopup>()
			.Set("copyObj", snode).Set("charaImage", Img(pdoc, "image_chara").gameObject.Box(-180, 400, 200, 200).GetComponent<Image>())
			.Set("nameText", Txt(pdoc, "TEXT_name").gameObject.Box(100, 460, 300, 50).GetComponent<Text>()).Set("storyNumText", Txt(pdoc, "TEXT_storyNum").gameObject.Box(100, 410, 300, 40).GetComponent<Text>())
			.Set("charExplain", Txt(pdoc, "TEXT_explain").gameObject.Box(100, 340, 350, 80).GetComponent<Text>()).Set("gridLayoutGroup", sgrid).Set("storyScript", story).Set("charaScript", chara)
			.Set("cloaseButtonObj", close).Set("scrollRect", Node<ScrollRect>(pdoc, "ScrollView")).Set("goodEndButton", ends[0]).Set("goodVer2EndButton", ends[1]).Set("normalEndButton", ends[2])
			.Set("hideGoodSprite", Asset<Sprite>("end_good_hide")).Set("hideGoodVer2Sprite", Asset<Sprite>("end_goodVer2_hide")).Set("hideNormalSprite", Asset<Sprite>("end_normal_hide"))
			.Set("goodSprite", Asset<Sprite>("end_good")).Set("goodVer2Sprite", Asset<Sprite>("end_goodVer2")).Set("normalSprite", Asset<Sprite>("end_normal"));
		// The book view gets the page view. The true argument lets GetComponentInChildren find it
		// on inactive objects too.
		chara.Set("charaPopupScript", popup.GetComponentInChildren<ViewObserver_CharacterPopup>(true));
		popup.Hide();
		// The page is hidden before the canvas, and the canvas is returned hidden.
		canvas.Hide();
		return canvas;
	}

	// The ending: "years later", the letter (scrolling, its button), the photos, the picture and "congratulations", the closing words.
	static void BuildEnding(ViewObserver_Story story, GameObject charaCanvas)
	{
		GameObject canvas = Node(null, "Canvas-ending", typeof(Canvas));
		// Order 20 puts the ending over the conversation window (12) and the character book (5).
		canvas.GetComponent<Canvas>().sortingOrder = 20;
		Image later = Cover(canvas, "IMAGE_yearsLater");
		// A black cover carries the single line of text and is hidden until the ending uses it.
		later.color = Color.black;
		Text laterText = Txt(later.gameObject, "TEXT_yearsLater", "それから、何年もたって――");
		later.gameObject.Hide();
		GameObject end = Node(canvas, "SECTION_ending");
		Image bg = Cover(end, "IMAGE_bg");
		// Content is 650x1000. The 600x800 letter sits at y 100 and its button below it at y -450,
		// all inside the scroll view.
		GameObject content = Node(end, "ScrollView/Viewport/Content").Box(0, 0, 650, 1000);
		Text letter = Txt(content, "SECTION_letter/TEXT_letter");
		letter.gameObject.Box(0, 100, 600, 800);
		Button letterButton = Btn(content, "BUTTON_letter", 0, -450, 200, 100);
		Image cover = Img(end, "IMAGE_goodEndCover", "goodEndCover");
		cover.gameObject.Box(0, 0, 750, 1334).Hide();
		GameObject photos = Node(end, "SECTION_photoGrp").Hide();
		// Ten photos are laid out four to a row, in column i%4 and row i/4. For i = 5: x =
		// -225+150 = -75 and y = 400-200 = 200. Object names count from 00 but sprite names from
		// 01, so IMAGE_photo05 shows endPhoto06.
		GameObject[] photo = Enumerable.Range(0, 10).Select(i => Img(photos, "IMAGE_photo" + i.ToString("D2"), "endPhoto" + (i + 1).ToString("D2")).gameObject.Box(-225 + 150 * (i % 4), 400 - 200 * (i / 4), 140, 180)).ToArray();
		Image flash = Cover(canvas, "IMAGE_flashCover");
		flash.gameObject.Hide();
		GameObject textWindow = Node(canvas, "SECTION_textWindow");
		Cover(textWindow, "image_bg");
		// The close button's listener only deactivates the text window object itself.
		Btn(textWindow, "BUTTON_close", 0, -450, 200, 70).onClick.AddListener(() => textWindow.SetActive(false));
		// Both closing texts are one-line lists. section13Text is the text window's own message.
		Node<EndingStoryManager>(canvas, "EndingStoryManager").Set("endingObj", end).Set("text", letter).Set("storyCloseButton", letterButton).Set("scrollRect", Node<ScrollRect>(end, "ScrollView"))
			.Set("countentRectTransform", (RectTransform)content.transform).Set("photoImage", Img(end, "IMAGE_photo").gameObject.Box(0, 100, 500, 400).Hide().GetComponent<Image>())
			.Set("storyScript", story).Set("bgImage", bg).Set("congratulationsTextImage", Img(end, "IMAGE_congratulations").gameObject.Box(0, 450, 600, 150).Hide().GetComponent<Image>())
			.Set("endingEffectImage", Img(end, "IMAGE_effect", "endingEffect").gameObject.Box(0, 100, 700, 700).Hide().GetComponent<Image>()).Set("endingYearsLaterBgImage", later).Set("endingYearsLaterBg_Text", laterText)
			.Set("endingFlashCoverImage", flash).Set("goodEndCoverImage", cover).Set("textWindowGrpObj", textWindow)
			.Set("endText_normal", new List<string> { "そしてまた、8月1日がやってくる。" }).Set("endText_good", new List<string> { "あの夏のことは、ずっと忘れない。" })
			.Set("section13Text", Txt(textWindow, "TEXT_message")).Set("photoGrpObj", photos).Set("photoGrpImage", photo).Set("chracterCanvas", charaCanvas);
		// These are hidden only after EndingStoryManager holds its references to them.
		textWindow.Hide();
		end.Hide();
	}

	/// <summary>
	/// Uses Get to reach components that other Build methods create (the slide land, lottery and
	/// top bar views), so it must run after all of them.
	/// </summary>
	static partial void WireStoriesCharacters()
	{
		Get<ViewObserver_Character>().slideLandScript = Get<ViewObserver_SlideLand>();
		// Copies the lottery view's confetti reference as it stands at this moment.
		Get<EndingStoryManager>().CreateConfettiPrefab = Get<ViewObserver_Kuji>().CreateConfettiPrefab;
		// The magical clock: pressing the count on the top bar uses one (ViewObserver_Top.UseMagicalClock); the top right corner while the count has no place.
		ViewObserver_Top top = Get<ViewObserver_Top>();
		// The use button goes on the count's parent, so it lies in the count's section.
		Transform count = top.magicalClockText.transform;
		Button use = Btn(count.parent.gameObject, "BUTTON_use", 0, 0, 120, 60);
		// The world position is compared, and only an exact Vector3.zero counts as having no
		// place. In that case the button is set to (250, 610, 0).
		use.transform.position = count.position != Vector3.zero ? count.position : new Vector3(250, 610, 0);
		use.onClick.AddListener(top.UseMagicalClock);
	}
}
