/*
 * Cycles through a set of scene cameras, showing one at a time and skipping any whose root
 * object's MainDamageReciever reports dead. Update calls GetRandomCamera once the current camera
 * has been shown longer than cameraTime. That call picks the next index, activates it and draws a
 * fresh hold time. When all but one camera are found dead in a row, or SetTopCamera is called, it
 * shows topCamera and stops the timed cycle until GetRandomCamera runs again.
 */
using System;
using UnityEngine;
using Boo.Lang;
using UnityScript.Lang;

[Serializable]
public class AiBattleControl : MonoBehaviour {
	public MainDamageReciever damageRec;
	public GameObject[] camerasInScene;
	/// <summary>
	/// Index into camerasInScene of the camera last chosen; GetRandomCamera advances it by one and
	/// wraps to 0.
	/// </summary>
	public int lastCamera ;
	public float lastTimeCameraChanged ;
	public int cameraTime ;
	public int deadCameras ;
	public bool currentCamIsdead ;
	public GameObject topCamera;
	public bool changeCamera ;
	public bool autoChange ;
	public AiBattleControl () {
		cameraTime = 10;
		changeCamera = true;
		autoChange = true;
	}
	public virtual void Start () {
		lastTimeCameraChanged = Time.time;
	}
	/// <summary>
	/// GetRandomCamera had no caller, though its CancelInvoke and the hold time it draws mean a
	/// timed change: each camera is held for cameraTime seconds.
	/// </summary>
	public virtual void Update () {
		if (autoChange && changeCamera && Time.time - lastTimeCameraChanged > cameraTime) {
			GetRandomCamera();
		}
	}
	public virtual void SetAutoChange (bool on) {
		autoChange = on;
	}
	public virtual void RestartLevel () {
		Application.LoadLevel (Application.loadedLevel);
	}
	public virtual void SetTopCamera () {
		// Clearing changeCamera halts the timed cycle in Update; only GetRandomCamera sets it
		// back.
		changeCamera = false;
		CancelInvoke ();
		for (int i = 0; i < camerasInScene.Length; i++) {
			camerasInScene[i].SetActive(false);
		}
		topCamera.SetActive(true);
	}
	public virtual void GetRandomCamera () {
		changeCamera = true;
		CancelInvoke ();
		camerasInScene[lastCamera].SetActive(false);
		// Selection is sequential, not random: with 3 cameras, index 2 moves on to 0.
		int newCamera = lastCamera + 1;
		if (newCamera > camerasInScene.Length - 1) {
			newCamera = 0;
		}
		lastCamera = newCamera;
		if (!CameraIsDead(camerasInScene[newCamera])) {
			camerasInScene[newCamera].SetActive(true);
			deadCameras = 0;
			lastTimeCameraChanged = Time.time;
			// Integer Random.Range excludes its upper bound, so the next hold is 5 to 9 seconds.
			cameraTime = UnityEngine.Random.Range(5, 10);
		}
		else if (CameraIsDead(camerasInScene[newCamera])) {
			// Counts the dead cameras passed since the last live one.
			deadCameras++;
			// With 4 cameras, three dead in a row (deadCameras 3) show the top camera; fewer
			// recurse to try the following index.
			if (deadCameras >= camerasInScene.Length - 1) {
				SetTopCamera();
			}
			else {
				GetRandomCamera();
			}
		}
	}
	public virtual bool CameraIsDead (GameObject cam) {
		// Reads the damage receiver on the root of the camera's hierarchy, so a camera mounted on
		// a unit counts as dead along with that unit; the result is also cached in damageRec and
		// currentCamIsdead.
		damageRec = cam.transform.root.gameObject.GetComponent<MainDamageReciever>();
		currentCamIsdead = damageRec.dead;
		return damageRec.dead == true;
	}
	public virtual void Main () {
	}
}
