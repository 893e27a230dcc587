/*
 * Runs the game as a line-driven console program. Main prints what Boot produced, then reads
 * commands until end of input or quit, echoing each with "> " and printing what Run captured.
 * Execute drives EngineLoop and Input, then compares the visible labels before and after: "+"
 * marks a new or changed text and "-" marks one that vanished. Visible decides what is on screen,
 * and Buttons decides which controls help lists and click may use.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>The start: registers the scenes and prefabs, loads MainMenu, then runs typed commands (one a line).</summary>
public static class HostProgram
{
	const string Commands = "commands: wait SECONDS | click NAME [VALUE] | key NAME | touch X Y | release | show | help | quit";

	public static bool Quit { get; private set; }

	public static void Main(string[] args)
	{
		Console.Write(Boot());
		string line;
		// Input ends at end of stream, where ReadLine returns null, or once Quit is set.
		while (!Quit && (line = Console.ReadLine()) != null)
		{
			if (line.Trim() == "") continue;
			Console.WriteLine("> " + line.Trim());
			Console.Write(Run(line));
		}
	}

	/// <summary>Registers scenes and prefabs, loads MainMenu and runs one frame; returns what that printed.</summary>
	public static string Boot()
	{
		// Scene builders must be registered before LoadLevel("MainMenu") can build the menu.
		// Prefabs.Register also clears the clip cache, so each boot starts with fresh clips.
		return Capture(() =>
		{
			Quit = false;
			EngineLoop.RegisterScene("MainMenu", MainMenuScene.Build);
			EngineLoop.RegisterScene("gameScene", GameScene.Build);
			Prefabs.Register();
			EngineLoop.LoadLevel("MainMenu");
			EngineLoop.Step();
			Console.WriteLine("scene " + Application.loadedLevelName + " (type help)");
		});
	}

	/// <summary>Runs one command line and returns what it printed and caused.</summary>
	public static string Run(string line) { return Capture(() => Execute(line.Trim())); }

	/// <summary>
	/// Console output is redirected into a StringWriter for the action's duration. An exception
	/// becomes an "error: message" line inside the captured text, for example when "wait" has no
	/// argument and p[1] is out of range. The finally block restores the previous writer even when
	/// the action throws.
	/// </summary>
	static string Capture(Action a)
	{
		TextWriter old = Console.Out;
		var w = new StringWriter();
		Console.SetOut(w);
		try { a(); }
		catch (Exception e) { Console.WriteLine("error: " + e.Message); }
		finally { Console.SetOut(old); }
		return w.ToString();
	}

	static void Execute(string line)
	{
		// A null separator splits on any whitespace, and empty entries are dropped, so extra
		// spaces between words do not matter.
		string[] p = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (p.Length == 0) return;
		string scene = Application.loadedLevelName;
		Dictionary<UILabel, string> before = Labels();
		switch (p[0])
		{
			// "wait" runs the engine for the given seconds; each input command instead steps a
			// single frame.
			case "wait": EngineLoop.Run(F(p[1])); break;
			case "click": Click(p[1], p.Length > 2 ? string.Join(" ", p, 2, p.Length - 2) : null); EngineLoop.Step(); break;
			case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), p[1], true)); EngineLoop.Step(); break;
			case "touch": Input.TouchDown(0, new Vector2(F(p[1]), F(p[2]))); EngineLoop.Step(); break;
			case "release": Input.TouchUp(0); EngineLoop.Step(); break;
			// These commands return early, so no label diff is printed.
			case "show": Show(); return;
			case "help": Help(); return;
			case "quit": Quit = true; return;
			default: Console.WriteLine("unknown command: " + p[0] + "\n" + Commands); return;
		}
		// After a scene change the old snapshot is cleared, so every visible label of the new
		// scene prints as "+" and none prints as "-".
		if (Application.loadedLevelName != scene) { Console.WriteLine("scene " + Application.loadedLevelName); before.Clear(); }
		Dictionary<UILabel, string> after = Labels();
		foreach (var kv in after)
			if (!before.TryGetValue(kv.Key, out string t) || t != kv.Value) Console.WriteLine("+ " + Name(kv.Key, after) + ": " + kv.Value);
		foreach (var kv in before)
			if (!after.ContainsKey(kv.Key)) Console.WriteLine("- " + Name(kv.Key, before));
		if (EngineLoop.QuitRequested) Quit = true;
	}

	static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	// ---- what is on screen: active, not transparent, inside the 960x640 screen around its root (the UI root)

	public static bool Visible(GameObject g)
	{
		// Walks from the object up to its root. Each level's position relative to the root must
		// lie within half the screen's width and height. An enabled UIRect with alpha at most 0.01
		// hides the object if it is a UIPanel anywhere on the chain, or if it is any widget on the
		// object itself.
		if (g == null || !g.activeInHierarchy) return false;
		for (Transform t = g.transform; t != null; t = t.parent)
		{
			Vector3 p = t.position - g.transform.root.position;
			if (Mathf.Abs(p.x) > Screen.width / 2 || Mathf.Abs(p.y) > Screen.height / 2) return false;
			foreach (UIRect r in t.GetComponents<UIRect>()) if (r.enabled && r.alpha <= 0.01f && (r is UIPanel || t == g.transform)) return false;
		}
		return true;
	}

	static Dictionary<UILabel, string> Labels()
	{
		var d = new Dictionary<UILabel, string>();
		// Only enabled labels with text are kept, and newlines become " / " so each label prints
		// on a single line.
		foreach (UILabel l in Object.FindObjectsOfType(typeof(UILabel)))
			if (l.enabled && !string.IsNullOrEmpty(l.text) && Visible(l.gameObject)) d[l] = l.text.Replace("\n", " / ");
		return d;
	}

	// the label's name, with its parent's when another label has the same name
	static string Name(UILabel l, Dictionary<UILabel, string> d)
	{
		foreach (UILabel o in d.Keys) if (o != l && o.name == l.name && l.transform.parent != null) return l.transform.parent.name + "/" + l.name;
		return l.name;
	}

	static void Show()
	{
		Console.WriteLine("scene " + Application.loadedLevelName);
		Dictionary<UILabel, string> d = Labels();
		foreach (var kv in d) Console.WriteLine("  " + Name(kv.Key, d) + ": " + kv.Value);
		GameScene.ShowHud();
	}

	// ---- buttons: the visible objects carrying a button, toggle, slider or popup

	static readonly Type[] Controls = { typeof(UIButton), typeof(UIButtons), typeof(UIToggle), typeof(UISlider), typeof(UIPopupList) };

	/// <summary>
	/// When several controls share one GameObject, only the first one found is listed, following
	/// the order of Controls. A control must be enabled, wired and visible to count.
	/// </summary>
	public static List<MonoBehaviour> Buttons()
	{
		var l = new List<MonoBehaviour>();
		foreach (Type t in Controls)
			foreach (MonoBehaviour c in Object.FindObjectsOfType(t))
				if (c.enabled && Wired(c) && Visible(c.gameObject) && !l.Exists(o => o.gameObject == c.gameObject)) l.Add(c);
		return l;
	}

	// a control counts when a handler is wired to it (a life bar is a slider nobody drags)
	static bool Wired(MonoBehaviour c)
	{
		// Reads the onClick list, or onChange when the type has no onClick; an empty list means
		// nothing handles the control.
		var f = c.GetType().GetField("onClick") ?? c.GetType().GetField("onChange");
		return ((List<EventDelegate>)f.GetValue(c)).Count > 0;
	}

	static string Describe(MonoBehaviour c)
	{
		if (c is UIToggle t) return c.name + " (toggle " + (t.value ? "on" : "off") + ")";
		if (c is UISlider s) return c.name + " (slider " + s.value.ToString("0.##", CultureInfo.InvariantCulture) + ", click NAME 0..1)";
		if (c is UIPopupList p) return c.name + " (list: " + string.Join(" | ", p.items) + ")";
		return c.name;
	}

	static void Help()
	{
		Console.WriteLine(Commands);
		Console.WriteLine("buttons in " + Application.loadedLevelName + ": " + string.Join(", ", Buttons().ConvertAll(Describe)));
	}

	static void Click(string name, string value)
	{
		MonoBehaviour c = Buttons().Find(b => b.name == name);
		if (c == null) { Console.WriteLine("no active button " + name); return; }
		// A slider's value is parsed with the invariant culture. With no value given, it is set to
		// its own current value.
		if (c is UISlider s) s.value = F(value ?? s.value.ToString(CultureInfo.InvariantCulture));
		else if (c is UIPopupList p)
		{
			// Popup items match by case-insensitive prefix, and the first match wins. For example,
			// "click AntiAliasList 4" picks "4" from 0, 2, 4, 8.
			string item = value == null ? null : p.items.Find(i => i.StartsWith(value, StringComparison.OrdinalIgnoreCase));
			if (item == null) Console.WriteLine("choose one: " + string.Join(" | ", p.items));
			else p.value = item;
		}
		else UICamera.Click(c.gameObject);
	}
}
