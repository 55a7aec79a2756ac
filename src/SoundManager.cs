/*
 * Plays player sounds through one AudioSource: random footsteps on a timer while autoplaySteps is
 * set, and random knife, hurt and death clips on request. Start creates the timers, so it must run
 * before PlayerHitSound is called.
 */
using UnityEngine;

[System.Serializable]
public class SoundManager : MonoBehaviour
{
	public AudioSource audioSrc;
	
	[System.NonSerialized]
	public bool autoplaySteps;
	public AudioClip[] steps;
	public AudioClip[] knifeSounds;
	
	
	public AudioClip[] playerHurtSounds;
	public AudioClip[] playerDeathSounds;
	
	[System.NonSerialized]
	public Timer stepTimer;
	[System.NonSerialized]
	public float stepDelay;
	public float stepVolume;
	public float volumeChange;
	public float stepVolumeBoost;
	
	[System.NonSerialized]
	public Timer lastHitSound;
	
	public SoundManager ()
	{
		stepDelay = 1.0f;
		stepVolume = 0.2f;
		volumeChange = 1;
		stepVolumeBoost = 1;
	}
	
	public virtual void Start ()
	{
		audioSrc = gameObject.GetComponent<AudioSource> ();
		stepTimer = new Timer ();
		lastHitSound = new Timer ();
	}
	
	public virtual void Update (){
		
		if (autoplaySteps)
			AutoplaySteps ();
		
	}
	
	public  void AutoplaySteps ()
	{
		
		// If the timer is missing, this call only creates it, and steps begin on a later frame.
		if (stepTimer == null) {
			stepTimer = new Timer ();
		}
		
		else {
			if (stepTimer.Seconds () > stepDelay) {
				stepTimer.Reset ();
				PlayRandomStep ();
			}
		}		
	}

	
	public virtual void PlayRandomStep (){
		// Volume is the product of three factors; with the defaults, 0.2 * 1 * 1 = 0.2.
		audioSrc.PlayOneShot (steps [Random.Range (0, steps.Length)], 
		                     stepVolume * volumeChange * stepVolumeBoost);
	}
	
	public  void PlayRandomKnifeSound (){
		audioSrc.PlayOneShot (knifeSounds [Random.Range (0, knifeSounds.Length)]);
	}
	
	public  void PlayerHitSound (){
		int hitSoundId = Random.Range (0, playerHurtSounds.Length);
		
		// Hurt clips play at most once per second, and an empty array plays nothing.
		if (playerHurtSounds.Length > 0)
		if (lastHitSound.Seconds () > 1) {
			audioSrc.PlayOneShot (playerHurtSounds [hitSoundId]);
			lastHitSound.Reset ();
		}
	}
	
	public  void PlayerDeathSound (){
		int deathSoundId = Random.Range (0, playerDeathSounds.Length);
		
		if (playerDeathSounds.Length > 0) {
			audioSrc.Stop ();
			audioSrc.PlayOneShot (playerDeathSounds [deathSoundId]);
		}
	}
}
