/*
 * Runs a cutscene driven by the Animation on the same object, swapping out the player's camera and
 * controls while it plays and restoring them afterwards. PlayCutscene and StopCutscene are the
 * paired entry and exit points. Both read the same flags, so what one hides the other restores.
 * Player references come from LevelControl through FindPlayerAndCamera, which must run before
 * either. A shared black-screen GUITexture is faded using from, to, fadeTime and fadeTimer, with
 * Update stepping FadingScreen while updateFading is set; on stopping, a registered
 * cutsceneStarter receives a CutsceneEnded message.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class CutsceneManager : MonoBehaviour {
	public bool playOnStart ;
	public bool hidePlayer ;
	public bool disableControls ;
	public bool allowSkip ;
	public bool destroyAtTheEnd ;
	public Camera[] cutsceneCameras;
	[NonSerialized]
	public Camera playerCamera;
	[NonSerialized]
	public PlayerStateMachine playerStateMachine;
	[NonSerialized]
	public Animation thisAnimation;
	[NonSerialized]
	public GUITexture blackScreen;
	[NonSerialized]
	public Timer fadeTimer;
	[NonSerialized]
	public bool updateFading ;
	[NonSerialized]
	public float from ;
	[NonSerialized]
	public float to ;
	[NonSerialized]
	public int lastCameraIndex ;
	[NonSerialized]
	public float fadeTime ;
	public GameObject cutsceneStarter;
	public AudioSource audioSrc;
	public bool disablePause ;
	public bool fakeCutsceneEnd ;
	public bool stopMusicDuringPlay ;
	public CutsceneManager () {
		allowSkip = true;
		destroyAtTheEnd = true;
		fadeTime = 2f;
		disablePause = true;
		stopMusicDuringPlay = true;
	}
	public virtual void Awake () {
		thisAnimation = ((Animation) ((Component)this).GetComponent(typeof(Animation)));
		// Needs a _global object with a BlackScreen child carrying a GUITexture; without it, Awake
		// fails.
		blackScreen = ((GUITexture) ((Component)GameObject.Find("_global").transform.Find("BlackScreen")).GetComponent(typeof(GUITexture)));
		fadeTimer = new Timer();
		audioSrc = ((AudioSource) ((Component)this).GetComponent(typeof(AudioSource)));
	}
	public virtual void Start () {
		FindPlayerAndCamera();
		if (playOnStart) {
			PlayCutscene();
		}
	}
	public virtual void Update () {
		// Fades advance only while the first cutscene camera is assigned and not destroyed, so
		// index 0 must exist in the array.
		if (updateFading && cutsceneCameras[0]) {
			FadingScreen();
		}
	}
	public virtual void PlayCutscene () {
		if (disablePause) {
			LevelControl.allowPause = false;
		}
		if (audioSrc) {
			audioSrc.Play();
		}
		if (stopMusicDuringPlay) {
			LevelControl.musicPlayer.StopMusic(2.0f);
		}
		Cursor.visible = true;
		if (allowSkip) {
			LevelControl.gameGui.SetSkipCutsceneButton(((Component)this).gameObject.GetComponent(typeof(CutsceneManager)) as CutsceneManager);
		}
		// The screen starts fully black and stays that way until a fade or StopCutscene lowers its
		// alpha.
		if (cutsceneCameras[0]) {
			Color col = blackScreen.color;
			col.a = 1f;
			blackScreen.color = col;
			TurnCamera(true);
		}
		thisAnimation.Play();
		if (hidePlayer) {
			HidePlayer();
		}
		if (disableControls) {
			DisableControls();
			HidePlayerGui();
		}
	}
	public virtual void HidePlayerGui () {
		((Component)LevelControl.guiHolder).gameObject.SetActive(false);
	}
	public virtual void HidePlayer () {
		if (playerStateMachine) {
			playerStateMachine.DisablePlayerAndCameraControl();
		}
		((Component)LevelControl.playerStateMachine).gameObject.SetActive(false);
	}
	public virtual void DisableControls () {
		if (playerStateMachine) {
			playerStateMachine.DisablePlayerAndCameraControl();
		}
	}
	public virtual void ScreenFadeIn (float time) {
		// A zero time falls back to one second, which also keeps FadingScreen from dividing by
		// zero. Fading in starts from the current alpha, so it continues from wherever an earlier
		// fade stopped.
		if (time == 0f) {
			fadeTime = 1f;
		}
		else {
			fadeTime = time;
		}
		fadeTimer.Reset();
		from = blackScreen.color.a;
		to = 1f;
		updateFading = true;
	}
	public virtual void ScreenFadeOut (float time) {
		if (time == 0f) {
			fadeTime = 1f;
		}
		else {
			fadeTime = time;
		}
		fadeTimer.Reset();
		// Fading out always starts from full black, whatever the current alpha is.
		from = 1f;
		to = 0f;
		updateFading = true;
	}
	public virtual void TurnCamera (bool onOff) {
		((Component)LevelControl.playerCamera).gameObject.SetActive(!onOff);
		((Component)cutsceneCameras[0]).gameObject.SetActive(onOff);
	}
	public virtual void SwitchCamera () {
		// Toggles between the first two cameras only; the array needs at least two entries, and
		// any others are left off.
		for (int i = 0; i < cutsceneCameras.Length; i++) {
			((Component)cutsceneCameras[i]).gameObject.SetActive(false);
		}
		if (lastCameraIndex == 0) {
			((Component)cutsceneCameras[1]).gameObject.SetActive(true);
			lastCameraIndex = 1;
		}
		else {
			((Component)cutsceneCameras[0]).gameObject.SetActive(true);
			lastCameraIndex = 0;
		}
	}
	public virtual void FadingScreen () {
		if (fadeTimer.Seconds() < fadeTime) {
			// Example: fading out over 2 s, at 0.5 s elapsed the alpha is Lerp(1, 0, 0.25) = 0.75.
			float alpha = Mathf.Lerp(from, to, fadeTimer.Seconds() / fadeTime);
			Color col = blackScreen.color;
			col.a = alpha;
			blackScreen.color = col;
		}
		else {
			// Once time is up, the alpha is set exactly to the target and the fade stops, so a
			// late frame never leaves it short.
			blackScreen.color = new Color(blackScreen.color.r, blackScreen.color.g, blackScreen.color.b, to);
			updateFading = false;
		}
	}
	public virtual void FindPlayerAndCamera () {
		playerCamera = LevelControl.playerCamera;
		playerStateMachine = LevelControl.playerStateMachine;
	}
	public virtual void StopCutscene () {
		if (disablePause) {
			LevelControl.allowPause = true;
		}
		if (audioSrc) {
			audioSrc.Stop();
		}
		if (hidePlayer) {
			if (playerStateMachine) {
				playerStateMachine.EnablePlayerAndCameraControl();
			}
			((Component)playerStateMachine).gameObject.SetActive(true);
		}
		if (disableControls) {
			playerStateMachine.EnablePlayerAndCameraControl();
			((Component)LevelControl.guiHolder).gameObject.SetActive(true);
		}
		if (allowSkip) {
			((Component)LevelControl.gameGui.skipButton).gameObject.SetActive(false);
		}
		// With fakeCutsceneEnd, the flag-driven restores above still run, but the cursor, cutscene
		// camera, black screen, music and this object stay as they are; the starter is still
		// warned.
		if (!fakeCutsceneEnd) {
			Cursor.visible = false;
			if (cutsceneCameras[0]) {
				TurnCamera(false);
			}
			Color col = blackScreen.color;
			col.a = 0f;
			blackScreen.color = col;
			LevelControl.musicPlayer.ResumeMusic(2.0f);
			if (destroyAtTheEnd) {
				UnityEngine.Object.Destroy(((Component)this).gameObject);
			}
			else {
				((Component)this).gameObject.SetActive(false);
			}
		}
		WarnCutsceneStarter();
	}
	public virtual void WarnCutsceneStarter () {
		if (cutsceneStarter) {
			// DontRequireReceiver lets a starter with no CutsceneEnded method ignore the message;
			// CutsceneStartTrigger provides one.
			cutsceneStarter.SendMessage("CutsceneEnded", SendMessageOptions.DontRequireReceiver);
		}
	}
	public virtual void Main () {
	}
}
