/*
 * Starts a cutscene when an object on layer 8 enters its trigger collider (only if triggerMode is
 * set) or when StartAction is called, then disables its own collider so it fires once. Starting
 * toggles the configured objects, activates the cutscene object and plays its CutsceneManager. If
 * catchEndOfCutscene is set, the manager calls CutsceneEnded here when it stops. That call
 * repositions the player, toggles more objects, may add a note and may load the next level.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class CutsceneStartTrigger : MonoBehaviour {
	public bool destroyEnemies ;
	public bool catchEndOfCutscene ;
	public LevelControl levelControl;
	public CutsceneManager cutsceneManager;
	public GameObject cutscene;
	public Transform playerNewPosition;
	[Header("On Cutscene Start")]
	public Transform[] enableForCutscene;
	public Transform[] disableForCutscene;
	[Header("On Cutscene Ends")]
	public Transform[] enableAfterCutscene;
	public Transform[] disableAfterCutscene;
	public bool isLevelEnd ;
	public int nextLevel ;
	public string noteCode;
	public Sprite icon;
	public bool triggerMode ;
	public CutsceneStartTrigger () {
		triggerMode = true;
	}
	public virtual void StartAction (Transform owner) {
		StartCutsceneActions();
		gameObject.GetComponent<Collider>().enabled = false;
	}
	public virtual void OnTriggerEnter (Collider col) {
		if (!triggerMode) {
			return;
		}
		if (col.gameObject.layer != 8) {
			return;
		}
		StartCutsceneActions();
		gameObject.GetComponent<Collider>().enabled = false;
	}
	public virtual void StartCutsceneActions () {
		levelControl = CutsceneHelper.FindLevelControl();
		if (destroyEnemies) {
			levelControl.DestroyAllEnemies();
		}
		CutsceneHelper.SetActive(enableForCutscene, true);
		CutsceneHelper.SetActive(disableForCutscene, false);
		cutscene.SetActive(true);
		cutsceneManager = cutscene.GetComponent<CutsceneManager>();
		if (catchEndOfCutscene) {
			cutsceneManager.cutsceneStarter = gameObject;
		}
		// The cutscene object was only just activated, so its Start has not run yet; fetching the
		// player references here lets PlayCutscene use them at once.
		cutsceneManager.FindPlayerAndCamera();
		cutsceneManager.PlayCutscene();
	}
	public virtual void CutsceneEnded () {
		if (playerNewPosition != null) {
			Quaternion rot = playerNewPosition.rotation * Quaternion.Euler (90, 0, 0);
			LevelControl.player.transform.position = playerNewPosition.position;
			LevelControl.player.transform.rotation = rot;
		}
		CutsceneHelper.SetActive(enableAfterCutscene, true);
		CutsceneHelper.SetActive(disableAfterCutscene, false);
		// An empty noteCode adds no note; the field must not be null.
		if (0 < noteCode.Length) {
			if (icon) {
				NoteHelper.AddNote(noteCode, icon);
			}
			else {
				NoteHelper.AddNote(noteCode);
			}
		}
		if (isLevelEnd) {
			PlayerPrefs.SetInt("DryStart", 1);
			LevelControl.gameGui.LoadNextLevel(nextLevel);
		}
	}
	public virtual void Main () {
	}
}
