// The game's start code: scene "top", the title (TitleManager), as its scene file would hold it.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Pririmex;
using static Build;

public static class TitleScene
{
	public static void Build()
	{
		Node(null, "UICamera", typeof(Camera));
		Node(null, "EventSystem", typeof(EventSystem));
		Node(null, "Yinsi", typeof(Yinsi));
		// Node<TitleManager> hands back the component itself: the tap area below needs its
		// handlers, and the last step fills its fields with the windows built in between.
		TitleManager title = Node<TitleManager>(null, "TitleManager");

		GameObject canvas = Node(null, "Canvas-title", typeof(Canvas));
		Img(canvas, "DocumentRoot/image_title", "image_title");
		// The tap area sends click and drag start and end to the title manager through its
		// EventTrigger; the Box call takes the 750 and 1334 sizes.
		Node(canvas, "DocumentRoot/TapArea", typeof(Image), typeof(EventTrigger)).Box(0, 0, 750, 1334).GetComponent<EventTrigger>()
			.On(EventTriggerType.PointerClick, title.Clicked).On(EventTriggerType.BeginDrag, title.BeginDrag).On(EventTriggerType.EndDrag, title.EndDrag);
		Btn(canvas, "DocumentRoot/BUTTON_recommend", -200, -600);
		Btn(canvas, "DocumentRoot/BUTTON_option", 200, -600);

		GameObject quit = Node(null, "Canvas-windowQuitGame", typeof(Canvas));
		// Sort order 10 draws the quit window over the title canvas, which keeps the default
		// order.
		quit.GetComponent<Canvas>().sortingOrder = 10;
		Cover(quit, "DocumentRoot/image_bg");
		Txt(quit, "DocumentRoot/TEXT_message", "ゲームを終了しますか？");
		// The close button only hides the window again; nothing here quits the game.
		Btn(quit, "DocumentRoot/BUTTON_close", 0, -200).onClick.AddListener(() => quit.SetActive(false));
		quit.Hide();

		GameObject update = Node(null, "Canvas-update", typeof(Canvas));
		update.GetComponent<Canvas>().sortingOrder = 10;
		Cover(update, "DocumentRoot/image_bg");
		Btn(update, "DocumentRoot/BUTTON_close", 0, -200).onClick.AddListener(() => update.SetActive(false));
		update.Hide();

		// The option window is the same one the game scene uses; it starts hidden until the title
		// opens it.
		GameObject option = Prefabs.OptionCanvas(null);
		option.Hide();

		// Sort order 20 puts the ATT dialog above the quit, update and option windows, which all
		// use 10.
		GameObject att = Node(null, "Canvas-ATTDialog", typeof(Canvas), typeof(ATTDialogManager));
		att.GetComponent<Canvas>().sortingOrder = 20;
		GameObject dialog = Node(att, "Dialog");
		Cover(att, "Dialog/image_bg");
		att.GetComponent<ATTDialogManager>().Set("_dialog", dialog);
		att.Hide();

		// The quit, option and update windows go in as Canvas components, and the ATT dialog as
		// its GameObject.
		title.Set("_aTTDialogCanvas", att).Set("refQuitWindow", quit.GetComponent<Canvas>()).Set("refOption", option.GetComponent<Canvas>()).Set("refUpdate", update.GetComponent<Canvas>());
	}
}
