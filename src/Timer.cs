/*
 * Measures seconds of game time since the last Reset; before any Reset, it counts from zero, the
 * game's start.
 */
using UnityEngine;
using System;

[Serializable]
public class Timer
{
	public float lastTimerReset ;
	public float time ;
	public float seconds ;
	public Timer () {
	}
	public virtual float Seconds () {
		seconds = Time.time - lastTimerReset;
		return seconds;
	}
	public virtual void Reset () {
		lastTimerReset = Time.time;
		time = 0f;
	}
	public virtual void Start () {
	}
	public virtual void Update () {
	}
	public virtual void Main () {
	}
}
