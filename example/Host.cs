/*
 * Drives the game from text commands. Do splits each line into a command word and the rest, finds
 * objects by name among all scene objects, and passes pointer, click, scroll and frame requests to
 * EngineHost; what the player would see is written to the console. Start must run first: it resets
 * the engine with the seed, empties the hover table, registers the scenes and loads Main. While
 * they are built, scenes fill the hover table through Hover. Enter and Leave then run an element's
 * enter and exit actions, so at most one element counts as hovered at a time.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

/// <summary>
/// Plays the engine's part for the player: reads one command a line and passes it on to the
/// stand-in engine (clicks, the pointer, frames), and prints what the player would see.
/// </summary>
public static class Host
{
	const string Help = @"Commands:
  click <name>        click a button, or a world object, by name
  point <name>        move the pointer over a button or a world object
  move <x> <y>        move the pointer over a point of the world
  press               press and release the pointer where it is
  scroll <amount>     turn the mouse wheel
  type <name> <text>  type text into a field
  frames <n>          run n frames (50 a second)
  seconds <s>         run s seconds
  print <name>        print a named object's text and state (name#2: the second of that name)
  list [part]         list the objects whose name holds part
  load <scene>        load a scene
  join                let a second player join the running host
  quit";

	/// <summary>
	/// Maps each UI element to its enter action at index 0 and its exit action at index 1; a second
	/// Hover for the same element replaces the pair.
	/// </summary>
	static readonly Dictionary<GameObject, Action[]> hovers = new Dictionary<GameObject, Action[]>();
	/// <summary>
	/// The element last entered through Enter, or null; Leave runs its exit action before clearing
	/// it.
	/// </summary>
	static GameObject hovered;

	public static void Start(int seed)
	{
		EngineHost.Reset(seed);
		// The hover pairs and the hovered object belong to the scenes of the previous run, so they
		// are dropped before Main is built again.
		hovers.Clear();
		hovered = null;
		Scenes.Register();
		Application.LoadLevel("Main");
		EngineHost.Frame();
	}

	/// <summary>The scene's pointer-enter and pointer-exit wiring of a UI element.</summary>
	public static void Hover(GameObject element, Action enter, Action exit)
	{
		hovers[element] = new[] { enter, exit };
	}

	public static bool Do(string line)
	{
		// Splits once at most, so "type Field hello world" gives "type" and "Field hello world"
		// and the typed text keeps its spaces. A blank line gives no words and does nothing.
		string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		if(words.Length == 0) return true;
		string arg = words.Length > 1 ? words[1].Trim() : string.Empty;
		switch(words[0])
		{
			case "help": Console.WriteLine(Help); break;
			case "click": Click(arg); break;
			case "point": Point(arg); break;
			case "move":
				// Expects x and y separated by one space, as in "move 3.5 -2".
				string[] xy = arg.Split(' ');
				// The pointer leaves any hovered element first, so that element's exit action runs
				// before the pointer goes to the world point.
				Leave();
				EngineHost.PointAtWorld(new Vector3(Number(xy[0]), Number(xy[1]), 0));
				EngineHost.Frame();
				break;
			case "press": EngineHost.Press(); break;
			case "scroll": EngineHost.Scroll(Number(arg)); break;
			case "type": Type(arg); break;
			// The cast truncates, so "frames 2.9" runs 2 frames.
			case "frames": EngineHost.Frames((int)Number(arg)); break;
			// At 50 frames a second, "seconds 2" runs 100 frames. "seconds 0.25" gives 12.5, which
			// Math.Round takes to the even 12.
			case "seconds": EngineHost.Frames((int)Math.Round(Number(arg) * 50)); break;
			case "print": Print(arg); break;
			case "list": List(arg); break;
			case "load": Application.LoadLevel(arg); EngineHost.Frame(); break;
			// The message is printed only when a player joined, but a frame runs either way.
			case "join": if(NetworkServer.JoinSecondPlayer()) Console.WriteLine("A second player joined."); EngineHost.Frame(); break;
			// The only false result; it tells the caller to stop reading commands.
			case "quit": return false;
			default: Console.WriteLine("Unknown command '" + words[0] + "'. Type 'help'."); break;
		}
		return true;
	}

	/// <summary>
	/// With the invariant culture, '.' is always the decimal point, whatever the machine's settings
	/// are.
	/// </summary>
	static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	// "name#2" is the second object of that name, as 'list' shows them.
	static GameObject Named(string name)
	{
		string[] parts = name.Split('#');
		// Counts down at each match, so "Button#2" returns the second object named Button in
		// FindObjectsOfType order, the order List numbers them in. "#0" or a negative count never
		// reaches zero, so that object is reported as not seen.
		int wanted = parts.Length > 1 ? int.Parse(parts[1]) : 1;
		foreach(GameObject go in (GameObject[])UnityEngine.Object.FindObjectsOfType(typeof(GameObject)))
			if(go.name == parts[0] && --wanted == 0) return go;
		Console.WriteLine("There is no " + name + " to be seen.");
		return null;
	}

	// Where the player sees an object, in screen pixels: a screen-space UI element stands at its
	// position, anything else where the camera shows it (at the middle of its collider).
	static Vector3 OnScreenAt(GameObject go)
	{
		Vector3 p = Aim(go);
		Camera cam = Camera.main;
		// With no main camera, a world position is taken as screen pixels as it stands.
		return go.transform.root is RectTransform || cam == null ? p : cam.WorldToScreenPoint(p);
	}

	static Vector3 Aim(GameObject go)
	{
		BoxCollider2D box = go.GetComponent<BoxCollider2D>();
		if(box == null) return go.transform.position;
		Vector3 s = go.transform.localScale;
		// The offset is scaled by the local scale, so an offset of (0, 1) with a scale of (2, 3)
		// aims 3 units above the position.
		return go.transform.position + new Vector3(box.offset.x * s.x, box.offset.y * s.y, 0);
	}

	// Off the screen's edges, or put behind the camera (z -1000), an object can't be seen.
	static bool OnScreen(GameObject go)
	{
		Vector3 p = OnScreenAt(go);
		// The screen is a fixed 1280 by 720 pixels, so a point at x 1300 is off it. The depth test
		// uses the world z, not the screen point.
		return p.x >= 0 && p.x <= 1280 && p.y >= 0 && p.y <= 720 && go.transform.position.z > -500;
	}

	static bool IsUI(GameObject go) { return go.GetComponent<Graphic>() != null || go.GetComponent<Button>() != null; }

	static void Leave()
	{
		// Only elements registered through Hover have an exit action to run.
		if(hovered != null && hovers.ContainsKey(hovered)) hovers[hovered][1]();
		hovered = null;
	}

	static void Enter(GameObject go)
	{
		// Pointing again at the element already hovered runs no second enter action.
		if(go == hovered) return;
		Leave();
		hovered = go;
		if(hovers.ContainsKey(go)) hovers[go][0]();
	}

	static void Point(string name)
	{
		GameObject go = Named(name);
		if(go == null) return;
		if(!OnScreen(go)) { Console.WriteLine(name + " is not on the screen."); return; }
		Enter(go);
		// A UI element is pointed at as an element; a world object at its collider's middle.
		if(IsUI(go)) EngineHost.PointAtUI(go);
		else EngineHost.PointAtWorld(Aim(go));
		EngineHost.Frame();
	}

	static void Click(string name)
	{
		GameObject go = Named(name);
		if(go == null) return;
		if(!OnScreen(go)) { Console.WriteLine(name + " is not on the screen."); return; }
		Button button = go.GetComponent<Button>();
		// This is only a warning: the click still goes on, and EngineHost decides what a button
		// that can't be clicked does.
		if(button != null && !button.interactable) Console.WriteLine(name + " can't be clicked now.");
		Enter(go);
		// Unlike Point, Click runs no frame of its own here.
		if(IsUI(go)) EngineHost.ClickUI(go);
		else
		{
			EngineHost.PointAtWorld(Aim(go));
			EngineHost.Press();
		}
	}

	static void Type(string arg)
	{
		string[] parts = arg.Split(new[] { ' ' }, 2);
		GameObject go = Named(parts[0]);
		if(go == null) return;
		// An input field keeps its text in a child named Text; without such a child, the object's
		// own Text is set. With no text after the name, the field is emptied.
		Transform field = go.transform.FindChild("Text");
		Text text = (field != null ? field.gameObject : go).GetComponent<Text>();
		text.text = parts.Length > 1 ? parts[1] : string.Empty;
	}

	static void List(string part)
	{
		Dictionary<string, int> seen = new Dictionary<string, int>();
		foreach(GameObject go in (GameObject[])UnityEngine.Object.FindObjectsOfType(typeof(GameObject)))
		{
			// An empty part matches every name, because every string contains "".
			if(!go.name.Contains(part)) continue;
			// Counts each name as it is met, so the second Button is printed as "Button#2", the
			// form Named accepts.
			seen[go.name] = seen.TryGetValue(go.name, out int n) ? n + 1 : 1;
			Console.WriteLine("  " + go.name + (seen[go.name] > 1 ? "#" + seen[go.name] : "") + " at " + go.transform.position);
		}
	}

	public static void Print(string name)
	{
		GameObject go = Named(name);
		if(go == null) return;
		StringBuilder sb = new StringBuilder(go.name + " at " + go.transform.position);
		sb.Append(OnScreen(go) ? ", on screen" : ", off screen");
		foreach(Component c in go.GetComponentsInChildren<Component>())
		{
			// Every component of the object itself is described, but of its children only the Text
			// and Image components.
			if(c.gameObject != go && !(c is Text) && !(c is Image)) continue;
			string what = Describe(c);
			if(what != null) sb.Append("\n  " + (c.gameObject != go ? c.gameObject.name + ": " : "") + what);
		}
		Console.WriteLine(sb.ToString());
	}

	static string Describe(Component c)
	{
		// A disabled Behaviour is marked "(hidden)". A Button reports whether it can be clicked
		// instead.
		string state = c is Behaviour b && !b.enabled ? " (hidden)" : "";
		if(c is Text t) return "text \"" + t.text + "\"" + state;
		if(c is Image i) return "image " + i.color + state;
		if(c is Button btn) return btn.interactable ? "button" : "button (can't be clicked)";
		if(c is SpriteRenderer sr) return "sprite " + sr.color + (sr.enabled ? "" : " (hidden)");
		// A component from any assembly other than Host's or GameObject's is described by its
		// public fields. Other types not matched above give null and are left out of Print.
		if(c.GetType().Assembly != typeof(Host).Assembly && c.GetType().Assembly != typeof(GameObject).Assembly)
		{
			StringBuilder sb = new StringBuilder(c.GetType().Name + state);
			foreach(FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
				if(f.FieldType.IsPrimitive || f.FieldType == typeof(string)) sb.Append(" " + f.Name + "=" + f.GetValue(c));
			return sb.ToString();
		}
		return null;
	}
}
