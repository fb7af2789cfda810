// The start: a console program that does Unity's part for this project. It builds the scenes
// (Scenes.cs), runs frames, and turns typed commands into the player's taps and keys.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

public static class Program {
	public static void Main(string[] args) {
		Start();
		string line;
		while ((line = Console.ReadLine()) != null) {
			if (!Execute(line) || Engine.HasQuit) return;
		}
		Engine.Quit();
	}

	public static void Start() {
		Engine.SceneBuilder = Scenes.Build;
		Engine.LoadScene("splash");
	}

	/// <summary>
	/// Runs one typed command; false once the program has quit.
	/// </summary>
	public static bool Execute(string line) {
		line = line.Trim();
		int sp = line.IndexOf(' ');
		string cmd = sp < 0 ? line : line.Substring(0, sp);
		string arg = sp < 0 ? string.Empty : line.Substring(sp + 1).Trim();
		switch (cmd) {
		case "":
			break;
		case "wait":
			Engine.Run(float.Parse(arg, CultureInfo.InvariantCulture));
			break;
		case "tap": {
			GameObject go = Find(arg);
			if (go == null) Console.WriteLine("no object " + arg);
			else {
				UICamera.Tap(go);
				Engine.Frame();
			}
			break;
		}
		case "drag": {
			string[] names = arg.Split('>');
			GameObject go = Find(names[0].Trim());
			GameObject target = names.Length > 1 ? Find(names[1].Trim()) : null;
			if (go == null || target == null) Console.WriteLine("no object " + arg);
			else {
				Camera cam = NGUITools.FindCameraForLayer(go.layer);
				Vector3 delta = cam.WorldToScreenPoint(target.transform.position) - cam.WorldToScreenPoint(go.transform.position);
				UICamera.Drag(go, new Vector2(delta.x, delta.y));
				Engine.Frame();
			}
			break;
		}
		case "key": {
			KeyCode k;
			if (!Enum.TryParse(arg, true, out k)) Console.WriteLine("no key " + arg);
			else {
				Engine.PressKey(k);
				Engine.Frame();
			}
			break;
		}
		case "rotate":
			Rotate();
			break;
		case "pause":
			Engine.Pause(true);
			break;
		case "resume":
			Engine.Pause(false);
			Engine.Frame();
			break;
		case "show":
			Console.Write(Show());
			break;
		case "quit":
			Engine.Quit();
			return false;
		default:
			Console.WriteLine("unknown command " + cmd);
			break;
		}
		return true;
	}

	static void Rotate() {
		bool toPortrait = Screen.width > Screen.height;
		bool allowed = toPortrait ? Screen.autorotateToPortrait || Screen.autorotateToPortraitUpsideDown
			: Screen.autorotateToLandscapeLeft || Screen.autorotateToLandscapeRight;
		if (allowed) {
			Screen.SetResolution(Screen.height, Screen.width, true);
			Engine.Frame();
		}
		Console.WriteLine("screen " + Screen.width + "x" + Screen.height);
	}

	static readonly string[] values = {"A","2","3","4","5","6","7","8","9","10","J","Q","K"};
	static readonly string suits = "HDSC";

	/// <summary>
	/// A card as the player reads it: value and suit (AH, 10S), or ## face down.
	/// </summary>
	public static string CardText(CardScript c) {
		return c.isBack() ? "##" : values[c.v] + suits[c.color];
	}

	static IEnumerable<GameObject> Active() {
		return Engine.SceneObjects.Where(g => g != null && g.activeInHierarchy);
	}

	/// <summary>
	/// An object's name as the player reads it: trimmed, and a game of the list by the game's name.
	/// </summary>
	static string Name(GameObject g) {
		runGame r = g.GetComponent<runGame>();
		return r != null && r.repos != null ? r.repos.games[r.index].name : g.name.Trim();
	}

	/// <summary>
	/// The active object of that name, a child path a/b, or a face-up card by its text.
	/// </summary>
	public static GameObject Find(string name) {
		string[] path = name.Split('/');
		foreach (GameObject g in Active()) {
			if (Name(g) != path[path.Length - 1]) continue;
			Transform t = g.transform;
			int i = path.Length - 2;
			for (; i >= 0 && t.parent != null && Name(t.parent.gameObject) == path[i]; i--) t = t.parent;
			if (i < 0) return g;
		}
		foreach (GameObject g in Active()) {
			CardScript c = g.GetComponent<CardScript>();
			if (c != null && c.isFront() && CardText(c) == name) return g;
		}
		return null;
	}

	/// <summary>
	/// Where the player sees an object: its position on the screen through its camera.
	/// </summary>
	static Vector3 ScreenPosition(GameObject g) {
		Camera cam = NGUITools.FindCameraForLayer(g.layer);
		return cam != null ? cam.WorldToScreenPoint(g.transform.position) : g.transform.position;
	}

	/// <summary>
	/// The screen as text: the scene, the labels, the piles and what a tap reaches (face-up cards by
	/// their text); labels and taps top to bottom, then left to right.
	/// </summary>
	public static string Show() {
		StringBuilder sb = new StringBuilder();
		sb.Append("scene ").Append(Application.loadedLevelName).Append('\n');
		List<GameObject> active = Active().ToList();
		List<GameObject> onScreen = active.OrderByDescending(g => Math.Round(ScreenPosition(g).y)).ThenBy(g => ScreenPosition(g).x).ToList();
		foreach (GameObject g in onScreen) {
			UILabel l = g.GetComponent<UILabel>();
			if (l != null && l.enabled && !string.IsNullOrEmpty(l.text))
				sb.Append("label ").Append(g.name.Trim()).Append(": ").Append(l.text.Replace("\n", " / ")).Append('\n');
		}
		foreach (GameObject g in active) {
			DeckScript d = g.GetComponent<DeckScript>();
			if (d == null) continue;
			sb.Append("pile ").Append(g.name.Trim()).Append(':');
			foreach (CardScript c in d.cards) sb.Append(' ').Append(CardText(c));
			sb.Append('\n');
		}
		List<string> taps = new List<string>();
		foreach (GameObject g in onScreen) {
			if (!UICamera.Reaches(g)) continue;
			CardScript card = g.GetComponent<CardScript>();
			if (card != null) {
				if (card.isFront()) taps.Add(CardText(card));
				continue;
			}
			string name = g.transform.parent != null && g.transform.parent.GetComponent<runGame>() != null ? Name(g.transform.parent.gameObject) + "/" + Name(g) : Name(g);
			UIButtonMessage b = g.GetComponent<UIButtonMessage>();
			UICheckbox box = g.GetComponent<UICheckbox>();
			if (b != null && b.enabled) taps.Add(name);
			else if (box != null) taps.Add(name + (box.isChecked ? " [x]" : " [ ]"));
			else if (g.GetComponent<runGame>() != null || g.GetComponent<DeckScript>() != null) taps.Add(name);
		}
		sb.Append("tap: ").Append(string.Join(", ", taps)).Append('\n');
		return sb.ToString();
	}
}
