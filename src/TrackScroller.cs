using System;
using UnityEngine;

/// <summary>
/// A moving track: publishes its speed for the TrackTriggers that carry objects along it.
/// </summary>
[Serializable]
public class TrackScroller : MonoBehaviour
{
	[NonSerialized]
	public static float currentSpeed;
	public float speed = 1f;

	public virtual void Update()
	{
		currentSpeed = speed;
	}
}
