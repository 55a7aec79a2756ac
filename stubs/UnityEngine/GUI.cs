// A stand-in for the Unity engine's legacy GUI (not the engine): the elements hold their values, and
// GUI.Label records the texts drawn in the last frame for the host to print.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class GUIElement : Behaviour { }

	public class GUITexture : GUIElement
	{
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Rect pixelInset;
		public Texture texture;
	}

	public class GUIText : GUIElement
	{
		public Color color = Color.white;
		public string text = "";
		public Vector2 pixelOffset;
		public int fontSize;
	}

	public class GUIStyleState
	{
		public Color textColor = Color.black;
	}

	public class GUIStyle
	{
		public TextAnchor alignment;
		public Font font;
		public int fontSize;
		public GUIStyleState normal = new GUIStyleState();
	}

	public static class GUI
	{
		/// <summary>The texts GUI.Label drew in the last frame's OnGUI pass (the frame loop empties it first).</summary>
		internal static readonly List<string> labels = new List<string>();

		public static void Label(Rect position, string text, GUIStyle style) { labels.Add(text); }
	}
}
