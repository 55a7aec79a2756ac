// A stand-in for the Unity engine (not the engine): Time. Every frame is a fixed step of 0.02 s of
// real time, scaled by timeScale for game time.
namespace UnityEngine
{
	public static class Time
	{
		internal const float Step = 0.02f;

		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		internal static int frameCount { get; private set; }
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = Step;

		internal static void Advance()
		{
			frameCount++;
			deltaTime = Step * timeScale;
			time += deltaTime;
			realtimeSinceStartup += Step;
		}
	}
}
