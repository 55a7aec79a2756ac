// A stand-in for the Unity engine's audio (not the engine): no sound; a source records the clips it played.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool isPlaying;
		/// <summary>Every clip played, by Play or PlayOneShot, in order.</summary>
		internal readonly List<AudioClip> played = new List<AudioClip>();

		public void Play() { isPlaying = true; if (clip != null) played.Add(clip); }
		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip clip, float volumeScale = 1) { if (clip != null) played.Add(clip); }
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1;
	}
}
