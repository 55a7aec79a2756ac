// A stand-in for the Unity engine (not the engine): MonoBehaviour, the base of the game scripts, and
// the yield instructions of its coroutines.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		/// <summary>Calls the named method of this script after time seconds of game time.</summary>
		public void Invoke(string methodName, float time) { Engine.invokes.Add(new Engine.Pending(this, methodName, Time.time + time)); }

		public void CancelInvoke() { Engine.invokes.RemoveAll(p => p.owner == this); }

		/// <summary>Runs the routine up to its first yield now, then on from frame to frame.</summary>
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }

		public static void print(object message) { Debug.Log(message); }
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		/// <summary>Resumes the coroutine after seconds of scaled game time.</summary>
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
}
