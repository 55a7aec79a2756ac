// A stand-in for the Unity engine (not the engine): Debug writes to Engine.Log.
namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) { Engine.Log.Add(message == null ? "Null" : message.ToString()); }
		public static void LogWarning(object message) { Engine.Log.Add("Warning: " + message); }
		public static void LogError(object message) { Engine.Log.Add("Error: " + message); }

		/// <summary>A line seen only in the editor's scene view: nothing to show here.</summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}
}
