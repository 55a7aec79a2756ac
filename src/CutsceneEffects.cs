/*
 * Shows short muzzle flashes and blood splashes for cutscene actors chosen by index. TurnLightOn
 * enables one actor's muzzle renderer and light, then schedules TurnLightOff, which hides
 * whichever actor lastActor records. GenerateBlood spawns the prefab loaded in Start at one of the
 * listed positions.
 */
using System;
using UnityEngine;

[Serializable]
public class ActorMuzzle {
	public MeshRenderer muzzleRenderer;
	public Light muzzleLight;
	public ActorMuzzle () {
	}
}

[Serializable]
public class CutsceneEffects : MonoBehaviour {
	public ActorMuzzle[] actorMuzzles;
	public int lastActor ;
	[NonSerialized]
	public GameObject bloodSplash;
	public Transform[] bloodPositions;
	public CutsceneEffects () {
	}
	public virtual void Start () {
		bloodSplash = ((GameObject)(object)Resources.Load("Prefabs/Particles/BloodOrigin"));
	}
	public virtual void Update () {
	}
	public virtual void TurnLightOn (int i) {
		// Cancels a pending hide, hiding that flash now, so a rapid second shot keeps its own 0.05 s
		// window.
		CancelInvoke ();
		TurnLightOff ();
		actorMuzzles[i].muzzleRenderer.enabled = true;
		actorMuzzles[i].muzzleLight.enabled = true;
		// The integer range gives a roll of 0 to 359 degrees about z, so repeated flashes look
		// different.
		int rnd = UnityEngine.Random.Range (0, 360);
		Vector3 angles = actorMuzzles[i].muzzleRenderer.transform.localEulerAngles;
		angles.z = (float) rnd;
		actorMuzzles[i].muzzleRenderer.transform.localEulerAngles = angles;
		lastActor = i;
		Invoke ("TurnLightOff", 0.05f);
	}
	public virtual void TurnLightOff () {
		actorMuzzles[lastActor].muzzleRenderer.enabled = false;
		actorMuzzles[lastActor].muzzleLight.enabled = false;
	}
	public virtual void GenerateBlood (int i) {
		GameObject bloodSplashClone;
		bloodSplashClone = (GameObject) UnityEngine.Object.Instantiate (bloodSplash, bloodPositions[i].position, Quaternion.identity);
		// Each splash clone removes itself one second after it is created.
		UnityEngine.Object.Destroy (bloodSplashClone, (float) 1);
	}
	public virtual void Main () {
	}
}
