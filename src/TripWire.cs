/*
 * Places a tripwire charge. StartAction plays the owner's placing animation through its state
 * machine, and EndAction spends one grenade from the owner's WeaponController, arms the charge and
 * fades that animation out. Once armed, a trigger contact from layer 11 detonates it: a light
 * flashes, particles spawn, listeners within twice the blast radius are alerted, and colliders in
 * range take damage that falls off with distance. Reset then disarms it, so it fires once per
 * arming.
 */
using UnityEngine;

public class TripWire : MonoBehaviour{
	public	MeshRenderer	thisRenderer;
	
	[HideInInspector]
	public int damage = 100;
	[HideInInspector]
	public int explosionRadius = 5;
	[System.NonSerialized]
	public float explosionFalloff = 1.5f;
	[System.NonSerialized]
	public int layer = 6400;
	

	[System.NonSerialized]
	public WeaponController	weaponController;
	
	public GameObject	explosionParticles;
	
	public	AnimationClip	actionAnimation;
	
	public bool		actionStarted;
	
	public	Transform	lightObj;
	public	bool		ready;
	
		
	public virtual	void Awake () {	
		lightObj = transform.Find("Light");
		explosionParticles = Resources.Load("Prefabs/Particles/GrenadeExplosion") as GameObject;
	}
	
	
	public virtual	void StartAction (Transform owner) {
		// Ignores calls while placing is in progress or once armed, so one grenade is spent per
		// arming.
		if(actionStarted || ready) {
			return;
		}
		
		weaponController = owner.GetComponent("WeaponController") as WeaponController;
		weaponController.state.ExternalAction(actionAnimation, actionAnimation.length, this.gameObject, true);
		actionStarted = true;
	}
	
	public virtual	void EndAction () {
		weaponController.grenades -= 1;
		weaponController.state.inGameGui.SetGrenadeGui(weaponController.grenades);
		weaponController.state.EndExternalAction(true);
		SetTripwire();
		actionStarted = false;
		ready = true;
		// Blending the action clip to weight 0 over 0.2 s fades the placing pose out.
		weaponController.state.aniCont.thisAnimation.Blend(actionAnimation.name, 0, .2f);
	}
	
	public virtual	void SetTripwire () {
		thisRenderer = GetComponent<MeshRenderer>();
		thisRenderer.enabled = true;
		ready = true;
		gameObject.layer = 19;
	}
	
	public virtual	void OnTriggerEnter (Collider obj) {
		if(ready && obj.gameObject.layer == 11) {
			Explode();	
		}
	}
	
	public virtual	void Explode () {
		thisRenderer.enabled = false;
		lightObj.gameObject.SetActive(true);
		Invoke("LightOff", .1f);
		LoudSphere();
		GameObject instantiateParticles;
		instantiateParticles = Instantiate(explosionParticles, transform.position, Quaternion.identity);
		Destroy(instantiateParticles, 2);
		Collider[] hit = Physics.OverlapSphere(transform.position, explosionRadius, layer);
		for (int i = 0; i < hit.Length; i++) {
			float distance = Vector3.Distance(hit[i].transform.position, transform.position);
			// Values fall with distance; at 2 m the third argument is 10/2 = 5 and damage is
			// 100/(2 × 1.5) ≈ 33.3.
			hit[i].SendMessage("GetDamage", new DamageParams(transform, hit[i].transform.position, 10/distance, damage/(distance * explosionFalloff)), SendMessageOptions.DontRequireReceiver) ;
		}
		Reset();				
	}
	
	public virtual	void LightOff () {
		lightObj.gameObject.SetActive(false);
	}
	
	public virtual	void LoudSphere () {
		SoundParemeters soundParam = new SoundParemeters(transform, 20);
		int mask = 8192;
		// Listener search covers twice the blast radius, 10 with the default of 5, using mask
		// 8192.
		Collider[] hit = Physics.OverlapSphere(transform.position, explosionRadius * 2,	mask);
		for (int i= 0; i < hit.Length; i++) {		
			hit[i].SendMessage("HearSound", soundParam, SendMessageOptions.DontRequireReceiver);
		}	
	}
	
	public virtual	void Reset () {
		// Disarms: OnTriggerEnter ignores contacts until SetTripwire sets ready again.
		gameObject.layer = 10;
		ready = false;
	}
}
