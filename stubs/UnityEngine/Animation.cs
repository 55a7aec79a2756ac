// A stand-in for the Unity engine's legacy animation (not the engine): states keep their time, weight
// and layer as the clips play; no pose is computed.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public enum AnimationBlendMode { Blend = 0, Additive = 1 }

	/// <summary>The host makes clips: new AnimationClip { name = "Walk", length = 1, wrapMode = WrapMode.Loop }.</summary>
	public class AnimationClip : Object
	{
		public float length;
		public WrapMode wrapMode;
	}

	public class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public float length, speed = 1, time, weight;
		public int layer;
		public bool enabled;
		public WrapMode wrapMode;
		public AnimationBlendMode blendMode;
		float targetWeight, fadeRate;
		bool stopWhenFaded;

		public float normalizedTime { get { return length > 0 ? time / length : 0; } set { time = value * length; } }

		/// <summary>Limits the state to a part of the body's pose: no pose is computed here.</summary>
		public void AddMixingTransform(Transform mix, bool recursive = true) { }

		internal void Stop() { enabled = false; time = 0; weight = 0; fadeRate = 0; }

		// Moves the weight to target over seconds; a state faded out to 0 by a cross-fade stops.
		internal void Fade(float target, float seconds, bool stop)
		{
			targetWeight = target;
			stopWhenFaded = stop;
			fadeRate = seconds > 0 ? Math.Abs(target - weight) / seconds : float.PositiveInfinity;
			Advance(0);
		}

		internal void Advance(float dt)
		{
			if (fadeRate > 0)
			{
				float step = fadeRate * dt;
				weight = Math.Abs(targetWeight - weight) <= step || float.IsInfinity(fadeRate) ? targetWeight : weight + Math.Sign(targetWeight - weight) * step;
				if (weight == targetWeight) fadeRate = 0;
				if (weight == 0 && fadeRate == 0 && stopWhenFaded) { Stop(); return; }
			}
			time += dt * speed;
			if (length <= 0 || time < length || wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong) return;
			if (wrapMode == WrapMode.ClampForever) time = length;
			else Stop();
		}
	}

	public class Animation : Behaviour
	{
		// Not readonly, so that Instantiate copies the states.
		List<AnimationState> states = new List<AnimationState>();
		AnimationClip defaultClip;

		/// <summary>The clip Play() plays; setting it adds its state.</summary>
		public AnimationClip clip
		{
			get { return defaultClip; }
			set { defaultClip = value; if (value != null && this[value.name] == null) AddClip(value, value.name); }
		}

		public AnimationState this[string name] { get { return states.Find(s => s.name == name); } }

		public void AddClip(AnimationClip clip, string newName)
		{
			AnimationState s = this[newName];
			if (s == null) states.Add(s = new AnimationState { name = newName });
			s.clip = clip;
			s.length = clip.length;
			s.wrapMode = clip.wrapMode;
		}

		public bool Play() { return defaultClip != null && Play(defaultClip.name); }

		/// <summary>Plays the state at full weight and stops the others of its layer; a playing state is not rewound.</summary>
		public bool Play(string animation)
		{
			AnimationState s = this[animation];
			if (s == null) return false;
			foreach (AnimationState o in states) if (o != s && o.layer == s.layer) o.Stop();
			s.enabled = true;
			s.Fade(1, 0, false);
			return true;
		}

		/// <summary>Fades the state in and the others of its layer out over fadeLength seconds.</summary>
		public void CrossFade(string animation, float fadeLength = 0.3f)
		{
			AnimationState s = this[animation];
			if (s == null) return;
			foreach (AnimationState o in states) if (o != s && o.layer == s.layer && o.enabled) o.Fade(0, fadeLength, true);
			s.enabled = true;
			s.Fade(1, fadeLength, false);
		}

		/// <summary>Fades the state's weight to targetWeight; the other states are left as they are.</summary>
		public void Blend(string animation, float targetWeight = 1, float fadeLength = 0.3f)
		{
			AnimationState s = this[animation];
			if (s == null || (!s.enabled && targetWeight <= 0)) return;
			s.enabled = true;
			s.Fade(targetWeight, fadeLength, false);
		}

		public void Stop() { foreach (AnimationState s in states) s.Stop(); }

		// Called each frame by the frame loop, like a script's Update.
		void Update()
		{
			foreach (AnimationState s in states) if (s.enabled) s.Advance(Time.deltaTime);
		}
	}

	public struct Keyframe
	{
		public float time, value;
		public Keyframe(float time, float value) { this.time = time; this.value = value; }
	}

	/// <summary>A curve through its keys, straight between them and flat beyond the ends.</summary>
	public class AnimationCurve
	{
		public Keyframe[] keys;

		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

		public float Evaluate(float t)
		{
			if (keys.Length == 0) return 0;
			if (t <= keys[0].time) return keys[0].value;
			for (int i = 1; i < keys.Length; i++)
				if (t < keys[i].time)
				{
					Keyframe a = keys[i - 1], b = keys[i];
					return a.value + (b.value - a.value) * (t - a.time) / (b.time - a.time);
				}
			return keys[keys.Length - 1].value;
		}
	}
}
