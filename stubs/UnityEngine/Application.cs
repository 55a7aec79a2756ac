// A stand-in for the Unity engine (not the engine): Application, Screen, Cursor, QualitySettings and
// Handheld, the player's settings and platform as the scripts read them.
namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }

	public static class Application
	{
		public static int loadedLevel { get; internal set; }
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static bool isEditor { get { return false; } }
		public static int targetFrameRate { get; set; } = -1;
		public static string version { get { return "1.0"; } }

		/// <summary>At the end of this frame the scene is cleared and scene index is built.</summary>
		public static void LoadLevel(int index) { Engine.RequestLevel(index); }
	}

	/// <summary>A fixed 1366x768 screen.</summary>
	public static class Screen
	{
		public static int width { get { return 1366; } }
		public static int height { get { return 768; } }
	}

	public enum CursorLockMode { None = 0, Locked = 1, Confined = 2 }

	public static class Cursor
	{
		public static bool visible { get; set; } = true;
		public static CursorLockMode lockState { get; set; }
	}

	public static class QualitySettings
	{
		internal static int level = 1;

		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { level = index; }
	}

	public enum FullScreenMovieControlMode { Full = 0, Minimal = 1, CancelOnInput = 2, Hidden = 3 }

	public enum FullScreenMovieScalingMode { None = 0, AspectFit = 1, AspectFill = 2, Fill = 3 }

	public static class Handheld
	{
		/// <summary>Plays a movie over the game on a handheld; here there is no film to show, only the record of the call.</summary>
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
		{
			Debug.Log("Movie: " + path);
			return true;
		}
	}
}
