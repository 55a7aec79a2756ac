/*
 * Pairs a sound's source transform with a panic force value.
 */
using System;
using UnityEngine;

[Serializable]
public class SoundParemeters {
	public Transform source;
	public float panicForce;
	public SoundParemeters (Transform src, float pForce) {
		source = src;
		panicForce = pForce;
	}
}
