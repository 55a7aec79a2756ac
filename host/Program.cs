// The host: does the engine's part for the game scripts. It builds the objects a scene holds,
// runs the frames and feeds the input it reads from stdin, one command a line:
//   press KEY          the key is down for one frame, then up ("f", "escape", "left shift", "space", ...)
//   hold KEY           the key goes down and stays held
//   release KEY        lets go of a held key
//   axis NAME VALUE    sets an input axis ("Horizontal", "Vertical", ...) until set again
//   set OBJECT VALUE   changes the Slider (number), Toggle (1/0, on/off, true/false) or Dropdown (option
//                      index) of the active object named OBJECT; its handler runs as the scene wired it
//   click OBJECT       clicks the Button of the active object named OBJECT
//   touch ID X Y       puts finger ID on the screen at pixel (X, Y) from the lower left, or moves it there
//   lift ID            lifts finger ID (mouse: keys "mouse 0" and "mouse 1", axes "Mouse X" and "Mouse Y")
//   frames N           runs N frames (0.02 s of game time each, scaled by Time.timeScale)
// Every command but frames runs one frame after it. After each line, echoed as "> line", the host prints
// what the player would see that changed: texts, labels and control values ("Object/Path: value", a line
// break as \n, "(hidden)" once no longer shown) and new log lines.
// Usage: dotnet run --project host -- <scene>   (0 the main menu, 1 a story level, 2 an arena).
// PlayerPrefs are kept in PlayerPrefs.prefs in the working folder between runs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>Builds scene n into the empty scene: 0 the main menu, 1 a story level, 2 an arena.</summary>
	public static void Build(int n)
	{
		switch (n)
		{
			case 0: Menu(); break;
			case 1: Level(false); break;
			case 2: Level(true); break;
			default: throw new ArgumentException("the host does not build scene " + n);
		}
	}

	/// <summary>Starts the game at scene n: input let go, time at normal speed, the log emptied, scene n built.</summary>
	public static void Load(int n)
	{
		Engine.Builder = Build;
		Engine.ReleaseAll();
		Time.timeScale = 1;
		Engine.Log.Clear();
		Engine.LoadScene(n);
	}

	/// <summary>A new scene object under parent (kept at the parent's origin) on the given layer.</summary>
	public static GameObject Obj(string name, Transform parent = null, int layer = 0)
	{
		var go = new GameObject(name) { layer = layer };
		if (parent != null) go.transform.SetParent(parent, false);
		return go;
	}

	/// <summary>A new object under parent holding component T (UI objects get a RectTransform).</summary>
	public static T Obj<T>(string name, Transform parent = null, int layer = 0) where T : Component
	{
		GameObject go = Obj(name, parent, layer);
		if (typeof(T).Namespace == "UnityEngine.UI") go.AddComponent<RectTransform>();
		return go.AddComponent<T>();
	}
}

public static class Program
{
	static readonly Dictionary<string, string> shown = new Dictionary<string, string>();
	static int logShown, loadsShown;

	public static int Main(string[] args)
	{
		int scene = args.Length > 0 ? int.Parse(args[0]) : 0;
		Engine.PrefsFile = Path.Combine(Directory.GetCurrentDirectory(), "PlayerPrefs.prefs");
		Engine.LoadPrefs();
		try
		{
			Scenes.Load(scene);
			Engine.Frame();
			Show();
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				if (line.Trim().Length == 0) continue;
				Console.WriteLine("> " + line.Trim());
				Run(line.Trim().Split(' '));
				if (Engine.sceneLoads != loadsShown) Engine.Frame(); // a new scene gets its first frame too
				Engine.SavePrefs();
				Show();
			}
		}
		catch (ArgumentException e) when (e.Message.StartsWith("the host does not build"))
		{
			Console.WriteLine(e.Message);
			return 1;
		}
		finally { Engine.SavePrefs(); }
		return 0;
	}

	static void Run(string[] w)
	{
		string rest = string.Join(" ", w.Skip(1));
		switch (w[0])
		{
			case "frames": Engine.Frames(int.Parse(w[1])); return;
			case "press": Engine.Press(rest); break;
			case "hold": Engine.Hold(rest); break;
			case "release": Engine.Release(rest); break;
			case "axis": Engine.SetAxis(string.Join(" ", w.Skip(1).Take(w.Length - 2)), Number(w[w.Length - 1])); break;
			case "set": if (!Set(w[1], w[2])) return; break;
			case "touch": Engine.Touch(int.Parse(w[1]), Number(w[2]), Number(w[3])); break;
			case "lift": Engine.Lift(int.Parse(w[1])); break;
			case "click":
				Button b = Control<Button>(w[1]);
				if (b == null) return;
				b.onClick.Invoke();
				break;
			default: Console.WriteLine("? " + string.Join(" ", w)); return;
		}
		Engine.Frame();
	}

	static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	static T Control<T>(string name) where T : Component
	{
		GameObject go = GameObject.Find(name);
		T c = go == null ? null : go.GetComponent<T>();
		if (c == null) Console.WriteLine("? no active " + typeof(T).Name + " named " + name);
		return c;
	}

	static bool Set(string name, string value)
	{
		GameObject go = GameObject.Find(name);
		if (go != null && go.GetComponent<Slider>() is Slider s) s.value = Number(value);
		else if (go != null && go.GetComponent<Toggle>() is Toggle t) t.isOn = value == "1" || value == "on" || value == "true";
		else if (go != null && go.GetComponent<Dropdown>() is Dropdown d) d.value = int.Parse(value);
		else { Console.WriteLine("? no active Slider, Toggle or Dropdown named " + name); return false; }
		return true;
	}

	static string PathOf(Transform t) { return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name; }

	static string OneLine(string s) { return s.Replace("\n", "\\n"); }

	/// <summary>Prints the texts, labels and control values that changed since the last print ("(hidden)" for one no
	/// longer shown), and the new log lines (a line logged again in the same stretch once, with its count).</summary>
	static void Show()
	{
		if (Engine.sceneLoads != loadsShown)
		{
			shown.Clear();
			Console.WriteLine("-- scene " + Application.loadedLevel);
			loadsShown = Engine.sceneLoads;
		}
		var now = new Dictionary<string, string>();
		foreach (GameObject g in Engine.objects.Where(g => g.activeInHierarchy))
			foreach (Component c in g.components)
			{
				string v = c is Text x && x.enabled ? x.text : c is GUIText gt && gt.enabled ? gt.text : c is Slider s ? s.value.ToString("0.##", CultureInfo.InvariantCulture)
					: c is Toggle t ? (t.isOn ? "on" : "off") : c is Dropdown d ? (d.value < d.options.Count ? d.options[d.value].text : d.value.ToString()) : null;
				if (v == null) continue;
				now[PathOf(g.transform)] = OneLine(v);
			}
		for (int i = 0; i < GUI.labels.Count; i++) now["label " + i] = OneLine(GUI.labels[i]);
		foreach (var p in now)
			if (!shown.TryGetValue(p.Key, out string old) || old != p.Value) Console.WriteLine(p.Key + ": " + p.Value);
		foreach (string gone in shown.Keys.Where(k => !now.ContainsKey(k))) Console.WriteLine(gone + ": (hidden)");
		shown.Clear();
		foreach (var p in now) shown[p.Key] = p.Value;
		if (logShown > Engine.Log.Count) logShown = 0;
		foreach (var same in Engine.Log.Skip(logShown).GroupBy(l => l))
			Console.WriteLine("log: " + OneLine(same.Key) + (same.Count() > 1 ? " (x" + same.Count() + ")" : ""));
		logShown = Engine.Log.Count;
	}
}
