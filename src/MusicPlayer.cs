/*
 * Plays background music through one AudioSource shared in a static field and fades its volume up
 * or down over a set time. Awake creates the timer and loads the saved volume. StopMusic and
 * ResumeMusic record the starting volume, reset the timer and swap currentAction. Update calls
 * currentAction every frame, so a fade advances one step per frame until its duration passes and
 * the delegate returns to the empty Wait. SetNewVolume changes both the live volume and the stored
 * preference.
 */
using System;
using UnityEngine;

[Serializable]
public class MusicPlayer : MonoBehaviour
{
	[NonSerialized]
	public static AudioSource aud;

	public float maximumVolume;

	public float currentVolume;

	public Timer volumePanTimer;

	public float volumePanTime;

	public Action currentAction;

	public MusicPlayer()
	{
		// Starts on the empty Wait so Update always has a delegate to call before any fade begins.
		this.currentAction = MusicPlayer.Wait;
	}

	public virtual void Awake()
	{
		this.volumePanTimer = new Timer();
		this.LoadPlayerData();
	}

	public virtual void Start()
	{
	}

	public virtual void Update()
	{
		this.currentAction();
	}

    public static void Wait()
    {
    }

    public virtual void LoadPlayerData()
    {
        // The AudioSource is static, so the last MusicPlayer to run Awake owns it, and static
        // PlayMusic works only after this has run.
        MusicPlayer.aud = base.GetComponent<AudioSource>();
        if (!PlayerPrefs.HasKey("MusicVolume"))
        {
            // Used when no "MusicVolume" preference has been saved yet.
            this.maximumVolume = 0.3f;
        }
        else
        {
            this.maximumVolume = PlayerPrefs.GetFloat("MusicVolume");
        }
        MusicPlayer.aud.volume = this.maximumVolume;
    }

    public static void PlayMusic(AudioClip clip)
    {
        MusicPlayer.aud.clip = clip;
        MusicPlayer.aud.Play();
    }

    public virtual void StopMusic(float sec)
    {
        this.volumePanTime = sec;
        this.volumePanTimer.Reset();
        // Fading starts from the current volume rather than the maximum, so a fade that interrupts
        // another continues from where that one left off.
        this.currentVolume = MusicPlayer.aud.volume;
        this.currentAction = this.PanVolumeDown;
    }

    public virtual void PanVolumeDown()
    {
        if (this.volumePanTimer.Seconds() < this.volumePanTime)
        {
            // For example, starting at 0.3 with sec 2, after 1 second t is 0.5 and the volume
            // becomes 0.15.
            MusicPlayer.aud.volume = Mathf.Lerp(this.currentVolume, 0, this.volumePanTimer.Seconds() / this.volumePanTime);
        }
        else
        {
            this.currentAction = MusicPlayer.Wait;
        }
    }

    public virtual void ResumeMusic(float sec)
    {
        this.volumePanTime = sec;
        this.volumePanTimer.Reset();
        this.currentVolume = MusicPlayer.aud.volume;
        this.currentAction = this.PanVolumeUp;
    }

    public virtual void PanVolumeUp()
    {
        if (this.volumePanTimer.Seconds() < this.volumePanTime)
        {
            // Rises toward maximumVolume, so a call to SetNewVolume changes the level that later
            // fades return to.
            MusicPlayer.aud.volume = Mathf.Lerp(this.currentVolume, this.maximumVolume, this.volumePanTimer.Seconds() / this.volumePanTime);
        }
        else
        {
            this.currentAction = MusicPlayer.Wait;
        }
    }

    public virtual void SetNewVolume(float vol)
    {
        MusicPlayer.aud.volume = vol;
        // Also kept as the fade-up target for ResumeMusic.
        this.maximumVolume = vol;
        PlayerPrefs.SetFloat("MusicVolume", vol);
    }
}
