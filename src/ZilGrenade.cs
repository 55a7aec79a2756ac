/*
 * Thrown grenade with a timed fuse. Throw clears the rigidbody's velocity, applies an impulse and
 * spin, and schedules Explode after explosionTime seconds. Explode plays its sound, flashes a
 * light for 0.1 s, spawns particles and damages every collider found in the blast sphere. It then
 * hides the grenade and destroys it two seconds later. MakeActive shows the mesh and spotter
 * again.
 */
using UnityEngine;

public class ZilGrenade :MonoBehaviour{
	public	Rigidbody		thisRigidbody;
	public	float			explosionRadius					= 3.5f;
	[System.NonSerialized]
	public float explosionFalloff = .5f;
	[System.NonSerialized]
	public int layer = 6400;
	public	int				explosionTime					= 1;

	
	public	GameObject		explosionParticles;
	
	public	Transform		lightObj;
	
	public	MeshRenderer	grenadeRenderer;
	
	public	Transform		grenadeSpot;
	
	public AudioSource audSrc;
	
	public virtual	void Awake () {
		
		lightObj = transform.Find("Light");
		grenadeRenderer = GetComponent<MeshRenderer>();
		grenadeSpot = transform.Find("Spotter");
		explosionParticles = Resources.Load("Prefabs/Particles/GrenadeExplosion") as GameObject;
		thisRigidbody = GetComponent<Rigidbody>();
		audSrc = GetComponent<AudioSource>();
	}
	
	public virtual	void Start () {
		grenadeRenderer = GetComponent<MeshRenderer>();
	}
	
	public virtual  void Update () {

	}
	
	public virtual  void Throw (Vector3 dir) {
		// Cancels an earlier fuse, so throwing again restarts the countdown from zero.
		CancelInvoke();
		thisRigidbody.velocity = Vector3.zero;
		thisRigidbody.AddForce(dir, ForceMode.Impulse);
		thisRigidbody.AddTorque(transform.forward * -180);
		Invoke("Explode", explosionTime);
	}
	
	public virtual  void Explode () {
		audSrc.Play();
		lightObj.gameObject.SetActive(true);
			
		Invoke("LightOff", .1f);
		GameObject instantiateParticles;
		instantiateParticles = Instantiate(explosionParticles, transform.position, Quaternion.identity);
		Destroy(instantiateParticles, 2);
		Collider[] hit = Physics.OverlapSphere(transform.position, explosionRadius, layer);
		for (int i = 0; i < hit.Length; i++) {
			float distance = Vector3.Distance(hit[i].transform.position, transform.position);
			// Damage 120/(distance × 0.5) rises steeply close in: at 2 m it is 120 and the third
			// argument is 5; at 4 m, 60 and 2.5.
			hit[i].SendMessage("GetDamage", new DamageParams(transform, hit[i].transform.position, 10/distance, 120/(distance * explosionFalloff)), SendMessageOptions.DontRequireReceiver) ;
		}
		MakeFullyInactive();				
	}
	public virtual  void LightOff () {
		lightObj.gameObject.SetActive(false);
	}
	
	public virtual  void MakeFullyInactive () {
		grenadeSpot.gameObject.SetActive(false);
		grenadeRenderer.enabled = false;
		// The two-second delay lets the pending LightOff at 0.1 s run before the object is
		// removed.
		Destroy(this.gameObject,2);
	}
	
	public virtual  void MakeActive () {
		grenadeSpot.gameObject.SetActive(true);
		grenadeRenderer.enabled = true;
	}
}
