// The game's start code, scene "main": the lottery (the stall Uncle_Aunt, KujiManager, BoxGacha, the lottery window, prize popup and obtain window, confetti).
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Build;

public static partial class MainScene
{
	static GameObject KujiWindow(string name, int order)
	{
		GameObject canvas = Node(null, name, typeof(Canvas));
		canvas.GetComponent<Canvas>().sortingOrder = order;
		Cover(canvas, "DocumentRoot/image_bg");
		return canvas;
	}

	static partial void BuildKuji()
	{
		GameObject help = KujiWindow("Canvas-kujiHelp", 8);
		Img(help, "DocumentRoot/image_help", "kuji_help");
		Btn(help, "DocumentRoot/BUTTON_close", 0, -500).onClick.AddListener(() => help.SetActive(false));
		help.Hide();

		GameObject obtainCanvas = KujiWindow("Canvas-kujiObtain", 7);
		GameObject obtainRoot = Node(obtainCanvas, "DocumentRoot");
		var obtain = obtainRoot.AddComponent<ViewObserver_KujiObtain>().Set("nameText", Txt(obtainRoot, "TEXT_name")).Set("itemImage", Img(obtainRoot, "image_item"));
		obtainCanvas.Hide();

		GameObject popupCanvas = KujiWindow("Canvas-kujiPopup", 6);
		GameObject popupRoot = Node(popupCanvas, "DocumentRoot", typeof(MenuViewUtility));
		Txt(popupRoot, "TEXT_comment");
		Img(popupRoot, "image_rank1", "kuji_rank1");
		Img(popupRoot, "image_rank2345", "kuji_rank2345");
		Node(popupRoot, "SECTION_list/Content", typeof(VerticalLayoutGroup)).Box(-100, 300, 600, 0).GetComponent<VerticalLayoutGroup>().spacing = 10;
		GameObject node = Node(popupRoot, "SECTION_list/Content/node").Box(0, 0, 600, 120);
		Img(node, "image_bg");
		Img(node, "SECTION_item/image_item");
		Txt(node, "SECTION_description/TEXT_description");
		Txt(node, "SECTION_name/TEXT_name");
		Txt(node, "SECTION_num/TEXT_num");
		Img(node, "image_frame");
		Btn(node, "BUTTON_select", 320, 0, 120, 80);
		node.Hide();
		var popup = popupRoot.AddComponent<ViewObserver_KujiPopup>().Set("copyObj", node)
			.Set("kujiObtainScript", obtain).Set("commentText", popupRoot.transform.Find("TEXT_comment").GetComponent<Text>())
			.Set("rank1ImageObj", popupRoot.transform.Find("image_rank1").gameObject).Set("rank2345ImageObj", popupRoot.transform.Find("image_rank2345").gameObject);
		obtain.Set("kujiPopupScript", popup);
		popupCanvas.Hide();

		GameObject confetti = Prefab("Confetti", () => Root("Confetti", typeof(SpriteRenderer), typeof(Confetti))
			.GetComponent<Confetti>().Set("colorSprite", new[] { "red", "yellow", "blue", "green" }.Select(c => Asset<Sprite>("confetti_" + c)).ToArray()).gameObject);

		GameObject kujiCanvas = KujiWindow("Canvas-kuji", 5);
		GameObject root = Node(kujiCanvas, "DocumentRoot", typeof(MenuViewUtility));
		GameObject[] stick = new GameObject[5], color = new GameObject[5], afterStick = new GameObject[5], afterColor = new GameObject[5];
		Button[] select = new Button[5];
		GameObject bgStick = Img(root, "image_bgStick", "kuji_box").gameObject.Box(0, 50, 700, 300);
		for (int i = 0; i < 5; i++)
		{
			float x = -240 + 120 * i;
			string n = (i + 1).ToString();
			stick[i] = Node(root, "SECTION_stick/stick" + n).Box(x, 100, 0, 0);
			Img(stick[i], "image_stick" + n, "kuji_stick").gameObject.Box(0, 0, 40, 300).layer = 5;
			color[i] = Node(root, "SECTION_color/color" + n).Box(x, 100, 0, 0);
			Img(color[i], "image_color" + n, "kuji_stickColor").gameObject.Box(0, 130, 40, 40);
			afterStick[i] = Img(root, "SECTION_after/stick" + n, "kuji_stick").gameObject.Box(x, 500, 40, 300);
			afterColor[i] = Img(root, "SECTION_after/color" + n, "kuji_stickColor").gameObject.Box(x, 630, 40, 40);
			select[i] = Btn(root, "BUTTON_select" + n, x, 320, 80, 60);
		}
		var kuji = root.AddComponent<ViewObserver_Kuji>().Set("help", help.GetComponent<Canvas>())
			.Set("ticketNumText", Txt(root, "TEXT_ticketNum")).Set("talkText", Txt(root, "TEXT_talk"))
			.Set("lotteryButton", Btn(root, "BUTTON_lottery", 0, -400, 200, 80).gameObject).Set("cancelButton", Btn(root, "BUTTON_cancel", -200, -550).gameObject)
			.Set("closeButton", Btn(root, "BUTTON_close", 200, -550).gameObject)
			.Set("beforeStick", stick).Set("beforeColor", color).Set("afterStick", afterStick).Set("afterColor", afterColor).Set("bgStick", bgStick)
			.Set("lotterySelectButton", select).Set("initLotteryRotation", new[] { 12f, 6f, 0f, -6f, -12f }.Select(z => new Vector3(0, 0, z)).ToArray())
			.Set("stickColor", new[] { new Color(1f, 0.8f, 0f), Color.red, Color.blue, Color.green, Color.white }).Set("prizeRate", new[] { 1, 2, 3, 4, 5 })
			.Set("boxGachaScript", Node<BoxGacha>(null, "BoxGacha")).Set("kujiPopupScript", popup)
			.Set("spotlightBgImage", Img(root, "image_spotlight", "kuji_spotlight")).Set("rankImage", Img(root, "image_rank"))
			.Set("rankImageSprite", Enumerable.Range(1, 5).Select(r => Asset<Sprite>("kuji_rank" + r)).ToArray())
			.Set("CreateConfettiPrefab", Prefab("CreateConfetti", () => Root("CreateConfetti", typeof(CreateConfetti)).GetComponent<CreateConfetti>().Set("confettiObj", confetti).gameObject))
			.Set("coverGrayObj", Img(root, "image_coverGray", "kuji_coverGray").gameObject);
		kujiCanvas.Hide();

		Node<KujiManager>(null, "KujiManager").Set("kujiPrizeParamList", Asset<Entity_KujiPrizeParam>("Entity_KujiPrizeParam")).Set("kujiScript", kuji);

		GameObject uncle = Node(null, "Uncle_Aunt", typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(SpriteAnimation)).Box(280, 420, 0, 0);
		uncle.GetComponent<BoxCollider2D>().size = new Vector2(100, 140);
		Button commentButton = Btn(uncle, "SECTION_comment/BUTTON_comment", 0, 1, 180, 50);
		uncle.transform.Find("SECTION_comment").localPosition = new Vector3(0, 110, 0);
		uncle.AddComponent<Uncle_Aunt>().Set("kujiScript", kuji).Set("commentButton", commentButton)
			.Set("commentSprite", Asset<Sprite>("comment_uncle")).Set("text", Txt(commentButton.gameObject, "TEXT_comment"));
	}

	// The stall's comment is the visitors' comment prefab with the stall's own picture.
	static partial void WireKuji()
	{
		Get<Uncle_Aunt>().commentPrefab = Get<CharacterManager>().createCharaPrefab.GetComponent<Chara>().commentPrefab;
	}
}
