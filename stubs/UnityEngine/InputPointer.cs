// A stand-in for the Unity engine (not the engine): the mouse buttons and the touches of Input. The
// mouse buttons are the keys "mouse 0" (left) and "mouse 1" (right) and the mouse movement the axes
// "Mouse X" and "Mouse Y", all fed like other keys and axes; the host puts fingers on the screen with
// Engine.Touch and lifts them with Engine.Lift, taking effect at the next frame as keys do.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public struct Touch
	{
		public float deltaTime { get; set; }
		public Vector2 deltaPosition { get; set; }
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static partial class Input
	{
		// A finger: where it is and was, and the frames it went down, last moved and went up (0: still down).
		sealed class Finger { public int id, down, moved, up; public Vector2 at, before; }

		static readonly List<Finger> fingers = new List<Finger>();

		public static bool GetMouseButton(int button) { return GetKey("mouse " + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown("mouse " + button); }

		static List<Finger> Current()
		{
			int frame = Time.frameCount;
			fingers.RemoveAll(f => f.up != 0 && f.up < frame);
			return fingers.FindAll(f => f.down <= frame);
		}

		public static int touchCount { get { return Current().Count; } }

		public static Touch GetTouch(int index)
		{
			Finger f = Current()[index];
			int frame = Time.frameCount;
			TouchPhase phase = f.up == frame ? TouchPhase.Ended : f.down == frame ? TouchPhase.Began : f.moved == frame ? TouchPhase.Moved : TouchPhase.Stationary;
			Vector2 delta = phase == TouchPhase.Moved ? new Vector2(f.at.x - f.before.x, f.at.y - f.before.y) : new Vector2(0, 0);
			return new Touch { fingerId = f.id, position = f.at, phase = phase, deltaPosition = delta, deltaTime = phase == TouchPhase.Moved ? Time.deltaTime : 0 };
		}

		internal static void PutFinger(int id, Vector2 position)
		{
			int next = Time.frameCount + 1;
			Finger f = fingers.Find(x => x.id == id && x.up == 0);
			if (f == null) fingers.Add(new Finger { id = id, down = next, at = position, before = position });
			else { f.before = f.at; f.at = position; f.moved = next; }
		}

		internal static void LiftFinger(int id)
		{
			Finger f = fingers.Find(x => x.id == id && x.up == 0);
			if (f != null) f.up = System.Math.Max(Time.frameCount + 1, f.down + 1);
		}
	}

	public static partial class Engine
	{
		/// <summary>Puts finger id on the screen at (x, y) pixels from the lower left, or moves it there.</summary>
		public static void Touch(int id, float x, float y) { Input.PutFinger(id, new Vector2(x, y)); }

		/// <summary>Lifts finger id from the screen.</summary>
		public static void Lift(int id) { Input.LiftFinger(id); }
	}
}
