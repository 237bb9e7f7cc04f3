// The console host: plays Unity's part for the game. It loads scene "top", runs frames and turns typed commands into input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Host
{
	public const float FrameTime = 1f / 30f;
	HashSet<string> lastScreen = new HashSet<string>();

	public Host(bool debug = false)
	{
		Engine.debugBuild = debug;
		GameStart.Register();
		Engine.LoadNow("top");
		Frame();
	}

	public void Frame()
	{
		Engine.Frame(FrameTime);
		if (Engine.quitRequested) Quit();
	}

	public void Wait(float seconds)
	{
		int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
		for (int i = 0; i < frames && !Engine.quitRequested; i++) Frame();
	}

	// The point an object stands at: its position, or the centre of its rect.
	static Vector3 Center(GameObject g)
	{
		Vector3 p = g.transform.position;
		if (g.transform is RectTransform rt) p += Vector3.Scale(new Vector3(0.5f - rt.pivot.x, 0.5f - rt.pivot.y), Vector3.Scale(rt.sizeDelta, rt.lossyScale));
		return p;
	}

	static bool Covers(Graphic gr, Vector3 p)
	{
		if (!(gr.transform is RectTransform rt)) return false;
		Vector2 size = Vector2.Scale(rt.sizeDelta, rt.lossyScale);
		Vector3 c = Center(gr.gameObject);
		return Math.Abs(size.x) > 0 && Math.Abs(size.y) > 0 && Math.Abs(p.x - c.x) <= Math.Abs(size.x) / 2 && Math.Abs(p.y - c.y) <= Math.Abs(size.y) / 2;
	}

	static int SortingOrder(GameObject g)
	{
		Canvas c = g.GetComponentsInParent<Canvas>().FirstOrDefault(x => x.overrideSorting || x.isRootCanvas);
		return c != null ? c.sortingOrder : 0;
	}

	// As a GraphicRaycaster: the topmost active raycast-target Graphic under the point (later in the hierarchy is on top).
	public static GameObject Pick(Vector3 p)
	{
		var hits = Engine.AllObjects().Where(g => g.activeInHierarchy)
			.Where(g => g.GetComponentsInParent<CanvasGroup>().All(cg => cg.blocksRaycasts))
			.SelectMany(g => g.GetComponents<Graphic>()).Where(gr => gr.enabled && gr.raycastTarget && Covers(gr, p))
			.Select((gr, i) => (gr.gameObject, i)).ToList();
		return hits.OrderBy(h => SortingOrder(h.gameObject)).ThenBy(h => h.i).Select(h => h.gameObject).LastOrDefault();
	}

	PointerEventData Data(Vector3 p, GameObject target) => new PointerEventData(null) { position = p, pressPosition = p, pointerEnter = target, pointerPress = target, button = PointerEventData.InputButton.Left, clickCount = 1, eligibleForClick = true };

	// A press at a point: the UI target gets PointerDown, Up and Click; the collider under the point gets the OnMouse messages.
	void Press(Vector3 p, GameObject fallback, float holdSeconds)
	{
		GameObject target = Pick(p) ?? fallback;
		Collider2D col = Physics2D.OverlapPoint(p);
		PointerEventData data = Data(p, target);
		GameObject clickHandler = null;
		Input.PressMouse(p);
		Engine.earlyUpdate = () =>
		{
			if (target != null)
			{
				ExecuteEvents.Execute(ExecuteEvents.GetEventHandler<IPointerEnterHandler>(target), data, ExecuteEvents.pointerEnterHandler);
				ExecuteEvents.Execute(ExecuteEvents.GetEventHandler<IPointerDownHandler>(target), data, ExecuteEvents.pointerDownHandler);
				clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(target);
			}
			if (col != null) { col.gameObject.SendMessage("OnMouseDown", null, SendMessageOptions.DontRequireReceiver); col.gameObject.SendMessage("OnMouseOver", null, SendMessageOptions.DontRequireReceiver); }
		};
		Frame();
		if (holdSeconds > 0) Wait(holdSeconds);
		Input.ReleaseMouse();
		Engine.earlyUpdate = () =>
		{
			if (target != null)
			{
				ExecuteEvents.Execute(ExecuteEvents.GetEventHandler<IPointerUpHandler>(target), data, ExecuteEvents.pointerUpHandler);
				if (clickHandler != null && clickHandler.activeInHierarchy) ExecuteEvents.Execute(clickHandler, data, ExecuteEvents.pointerClickHandler);
				// A finger lifted from a touch screen leaves the object it was on.
				ExecuteEvents.Execute(ExecuteEvents.GetEventHandler<IPointerExitHandler>(target), data, ExecuteEvents.pointerExitHandler);
			}
			if (col != null && col)
			{
				col.gameObject.SendMessage("OnMouseOver", null, SendMessageOptions.DontRequireReceiver);
				col.gameObject.SendMessage("OnMouseUp", null, SendMessageOptions.DontRequireReceiver);
				if (Physics2D.OverlapPoint(p) == col) col.gameObject.SendMessage("OnMouseUpAsButton", null, SendMessageOptions.DontRequireReceiver);
			}
		};
		Frame();
	}

	// PATH#n is the n-th (from 1) of the active objects at PATH, for lists of nodes with one name.
	public static GameObject Find(string path)
	{
		int hash = path.LastIndexOf('#');
		if (hash < 0 || !int.TryParse(path.Substring(hash + 1), out int n)) return GameObject.Find(path);
		return Engine.FindAll(path.Substring(0, hash)).Skip(n - 1).FirstOrDefault();
	}

	public bool Click(string path)
	{
		GameObject g = Find(path);
		if (g == null) { Engine.Print("no active object at " + path); return false; }
		Press(Center(g), g, 0);
		return true;
	}

	public void Tap() => Press(Vector3.zero, null, 0);
	public void Hold(float seconds) => Press(Vector3.zero, null, seconds);

	public void Key(KeyCode key)
	{
		Input.PressKey(key); Frame();
		Input.ReleaseKey(key); Frame();
	}

	public void Quit()
	{
		Engine.SendToAll("OnApplicationQuit");
		PlayerPrefs.Save();
		Engine.quitRequested = true;
	}

	static string Describe(GameObject g)
	{
		var sb = new StringBuilder(g.name);
		float angle = g.transform.localEulerAngles.z;
		if (Math.Abs(angle) > 0.5f && Math.Abs(angle - 360f) > 0.5f) sb.Append(" (turned " + angle.ToString("0", CultureInfo.InvariantCulture) + "°)");
		foreach (Component c in g.GetComponents<Component>())
		{
			if (c is Text t && t.enabled && t.text != "") sb.Append(" \"" + t.text.Replace("\n", "\\n") + "\"");
			else if (c is Image im && im.enabled && im.sprite != null) sb.Append(" [" + im.sprite.name + "]");
			else if (c is RawImage ri && ri.enabled && ri.texture != null) sb.Append(" [" + ri.texture.name + "]");
			else if (c is SpriteRenderer sr && sr.enabled && sr.sprite != null) sb.Append(" [" + sr.sprite.name + "]");
			else if (c is Button b) sb.Append(b.interactable ? " (button)" : " (button, off)");
			else if (c is Toggle tg) sb.Append(tg.isOn ? " (on)" : " (off)");
		}
		return sb.ToString();
	}

	static void Tree(GameObject g, int depth, StringBuilder sb)
	{
		if (!g.activeInHierarchy) return;
		sb.Append(new string(' ', depth * 2)).Append(Describe(g)).Append('\n');
		foreach (Transform c in g.transform) Tree(c.gameObject, depth + 1, sb);
	}

	public static string Bgm()
	{
		var playing = Engine.AllObjects().SelectMany(g => g.GetComponents<AudioSource>()).Where(a => a.isPlaying && a.loop && a.clip != null).Select(a => a.clip.name).Distinct();
		return string.Join(", ", playing);
	}

	public string Show(string path = null)
	{
		var sb = new StringBuilder();
		if (path == null) foreach (GameObject r in Engine.Roots()) Tree(r, 0, sb);
		else { GameObject g = Find(path); if (g == null) return "no active object at " + path; Tree(g, 0, sb); }
		sb.Append("BGM: " + (Bgm() == "" ? "none" : Bgm()));
		return sb.ToString();
	}

	// The screen is 750 x 1334 around the origin; what stands outside it is not seen.
	static bool OnScreen(GameObject g) { Vector3 c = Center(g); return Math.Abs(c.x) <= Screen.width / 2 && Math.Abs(c.y) <= Screen.height / 2; }

	// What the screen shows: every visible text and picture, one a line, with the objects that hold them.
	public static List<string> ScreenLines()
	{
		return Engine.AllObjects().Where(g => g.activeInHierarchy && OnScreen(g)).Select(g => (g, d: Describe(g))).Where(x => x.d != x.g.name)
			.Select(x => x.d).ToList();
	}

	// After a command: the scene, the BGM, and what appeared (+) on or left (-) the screen.
	public string Changes()
	{
		var now = ScreenLines();
		var set = new HashSet<string>(now);
		var sb = new StringBuilder("-- scene " + Engine.activeSceneName + ", BGM " + (Bgm() == "" ? "none" : Bgm()) + "\n");
		foreach (string l in lastScreen.Where(l => !set.Contains(l)).Take(40)) sb.Append("  - " + l + "\n");
		foreach (string l in now.Where(l => !lastScreen.Contains(l)).Distinct().Take(60)) sb.Append("  + " + l + "\n");
		lastScreen = set;
		return sb.ToString().TrimEnd();
	}

	// One typed command; returns what it prints beside the log.
	public string Run(string line)
	{
		string[] w = line.Trim().Split(' ', 2);
		string arg = w.Length > 1 ? w[1].Trim() : null;
		switch (w[0])
		{
			case "": return null;
			case "click": if (arg == null) return "usage: click PATH"; Click(arg); return Changes();
			case "tap": Tap(); return Changes();
			case "hold": Hold(Num(arg, 3)); return Changes();
			case "key": if (!Enum.TryParse(arg, out KeyCode k)) return "unknown key " + arg; Key(k); return Changes();
			case "wait": Wait(Num(arg, 1)); return Changes();
			case "show": lastScreen = new HashSet<string>(ScreenLines()); return Show(arg);
			case "quit": Quit(); return "bye";
			default: return "commands: click PATH, tap, hold SECONDS, key Escape, wait SECONDS, show [PATH], quit";
		}
	}

	static float Num(string s, float fallback) => float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : fallback;
}
