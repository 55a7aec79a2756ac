// A stand-in for the Unity engine (not the engine): Input, fed by the host through Engine.Press, Hold,
// Release and SetAxis. Keys are the engine's key names ("f", "left shift", "escape", "joystick button 1").
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace UnityEngine
{
	public static partial class Input
	{
		static readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>(), tapped = new HashSet<string>();
		static readonly HashSet<string> nextDown = new HashSet<string>(), nextUp = new HashSet<string>(), nextTapped = new HashSet<string>();
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		public static bool GetKey(string name) { return held.Contains(name); }
		public static bool GetKeyDown(string name) { return down.Contains(name); }
		public static bool GetKeyUp(string name) { return up.Contains(name); }
		public static bool GetKey(KeyCode key) { return GetKey(Name(key)); }
		public static bool GetKeyDown(KeyCode key) { return GetKeyDown(Name(key)); }
		public static bool GetKeyUp(KeyCode key) { return GetKeyUp(Name(key)); }

		/// <summary>The value the host set, else the keys of the engine's default axes (a/d, w/s and arrows).</summary>
		public static float GetAxis(string axisName)
		{
			if (axes.TryGetValue(axisName, out float v) && v != 0) return v;
			if (axisName == "Horizontal") return Keys("d", "right") - Keys("a", "left");
			if (axisName == "Vertical") return Keys("w", "up") - Keys("s", "down");
			return 0;
		}

		static float Keys(string a, string b) { return GetKey(a) || GetKey(b) ? 1 : 0; }

		/// <summary>KeyCode to key name: Escape "escape", LeftShift "left shift", Alpha1 "1", UpArrow "up", JoystickButton10 "joystick button 10".</summary>
		internal static string Name(KeyCode key)
		{
			string s = key.ToString();
			if (s.StartsWith("Alpha")) return s.Substring(5);
			if (s.EndsWith("Arrow")) return s.Substring(0, s.Length - 5).ToLowerInvariant();
			return Regex.Replace(s, "(?<=[a-z])(?=[A-Z0-9])", " ").ToLowerInvariant();
		}

		internal static void Press(string key) { nextDown.Add(key); nextTapped.Add(key); }
		internal static void Hold(string key) { nextDown.Add(key); nextTapped.Remove(key); tapped.Remove(key); }
		internal static void Release(string key) { if (held.Contains(key) || nextDown.Contains(key)) nextUp.Add(key); nextTapped.Remove(key); tapped.Remove(key); }

		// Key changes take effect at the next frame: down (and held) for one frame, up the frame after release.
		// A tap (tapped: down this frame by Press) goes up the next frame, before that frame's presses go down.
		/// <summary>For another part of Input (mouse, touch) to start its frame too.</summary>
		static partial void OnBeginFrame();

		internal static void BeginFrame()
		{
			OnBeginFrame();
			down.Clear(); up.Clear();
			foreach (string k in tapped) if (held.Remove(k)) up.Add(k);
			tapped.Clear();
			foreach (string k in nextDown) if (held.Add(k)) { down.Add(k); if (nextTapped.Contains(k)) tapped.Add(k); }
			foreach (string k in nextUp) if (held.Remove(k)) up.Add(k);
			nextDown.Clear(); nextUp.Clear(); nextTapped.Clear();
		}

		internal static void Clear()
		{
			foreach (var set in new[] { held, down, up, tapped, nextDown, nextUp, nextTapped }) set.Clear();
			axes.Clear();
		}
	}

	public static partial class Engine
	{
		/// <summary>The key is down for the next frame, then up.</summary>
		public static void Press(string key) { Input.Press(key); }

		/// <summary>The key goes down at the next frame and stays held until Release.</summary>
		public static void Hold(string key) { Input.Hold(key); }

		public static void Release(string key) { Input.Release(key); }

		/// <summary>Sets an input axis ("Horizontal", "Vertical", ...) until set again.</summary>
		public static void SetAxis(string axis, float value) { Input.axes[axis] = value; }

		/// <summary>Lets go of every key and axis.</summary>
		public static void ReleaseAll() { Input.Clear(); }
	}
}
