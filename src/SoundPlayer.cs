/*
 * Plays the assigned audio source whenever PlaySound is called.
 */
using System;
using UnityEngine;

[Serializable]
public class SoundPlayer : MonoBehaviour
{
	public AudioSource ssrc;

	public virtual void PlaySound()
	{
		ssrc.Play();
	}
}
