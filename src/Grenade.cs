/*
 * Runs a thrown grenade. Throw starts a fuse of 1.5 s and warns nearby enemies after 1 s. Explode
 * plays the sound, flashes the light briefly, alerts enemies within twice the blast radius, spawns
 * particles that last 2 s, and sends GetDamage to colliders in range, with force and damage
 * falling with distance. The grenade is then hidden rather than destroyed, and MakeActive shows it
 * again for reuse.
 */
using System;
using UnityEngine;

[Serializable]
public class Grenade : MonoBehaviour
{
	public Rigidbody thisRigidbody;

	public float explosionRadius = 5f;

	public GameObject explosionParticles;

	public Transform lightObj;

	public MeshRenderer grenadeRenderer;

	public Transform grenadeSpot;

	[NonSerialized]
	public float explosionFalloff = 1.5f;

	[NonSerialized]
	public int layer = 6400;

	public AudioSource audSrc;

	public virtual void Awake()
	{
		lightObj = base.transform.Find("Light");
		grenadeRenderer = GetComponent<MeshRenderer>();
		grenadeSpot = base.transform.Find("Spotter");
		explosionParticles = (GameObject)Resources.Load("Prefabs/Particles/GrenadeExplosion");
		thisRigidbody = GetComponent<Rigidbody>();
		audSrc = GetComponent<AudioSource>();
	}

	public virtual void Start()
	{
		grenadeRenderer = GetComponent<MeshRenderer>();
	}

	public virtual void Update()
	{
	}

	public virtual void Throw(Vector3 dir)
	{
		// Cancelling first means a re-throw restarts the fuse instead of scheduling a second
		// explosion.
		CancelInvoke();
		// Zeroing the velocity makes the impulse alone set the launch speed, whatever motion came
		// before.
		thisRigidbody.velocity = Vector3.zero;
		thisRigidbody.AddForce(dir, ForceMode.Impulse);
		thisRigidbody.AddTorque(base.transform.forward * (float)(-180));
		Invoke("WarnSphere", (float)1);
		Invoke("Explode", 1.5f);
	}

	public virtual void Explode()
	{
		audSrc.Play();
		lightObj.gameObject.SetActive(true);
		Invoke("LightOff", 0.1f);
		LoudSphere();
		GameObject particles = UnityEngine.Object.Instantiate(explosionParticles, base.transform.position, Quaternion.identity);
		UnityEngine.Object.Destroy(particles, (float)2);
		// The fixed layer value decides which colliders can be damaged.
		Collider[] hits = Physics.OverlapSphere(base.transform.position, explosionRadius, layer);
		for (int i = 0; hits.Length > i; i++) {
			float distance = Vector3.Distance(hits[i].transform.position, base.transform.position);
			// Push and damage drop with distance: at 2 units, force 5 and damage 150/(2*1.5) = 50.
			// A collider centred exactly on the grenade gives distance 0, so both divide by zero.
			hits[i].SendMessage("GetDamage", new DamageParams(base.transform, hits[i].transform.position, (float)10 / distance, 150f / (distance * explosionFalloff)), SendMessageOptions.DontRequireReceiver);
		}
		// Only the spotter and the renderer are hidden; the rigidbody and collider are left as
		// they are.
		MakeFullyInactive();
	}

	public virtual void LightOff()
	{
		lightObj.gameObject.SetActive(false);
	}

	public virtual void MakeFullyInactive()
	{
		grenadeSpot.gameObject.SetActive(false);
		grenadeRenderer.enabled = false;
	}

	public virtual void MakeActive()
	{
		grenadeSpot.gameObject.SetActive(true);
		grenadeRenderer.enabled = true;
	}

	public virtual void Renew()
	{
	}

	public virtual void LoudSphere()
	{
		SoundParemeters soundParemeters = new SoundParemeters(base.transform, 20);
		int enemyMask = 1 << 13;
		// Hearing reaches twice the blast radius, 10 units with the default value of 5.
		Collider[] hearers = Physics.OverlapSphere(base.transform.position, explosionRadius * 2, enemyMask);
		for (int i = 0; hearers.Length > i; i++) {
			hearers[i].SendMessage("HearSound", soundParemeters, SendMessageOptions.DontRequireReceiver);
		}
	}

	public virtual void WarnSphere()
	{
		int enemyMask = 1 << 13;
		Collider[] nearby = Physics.OverlapSphere(base.transform.position, explosionRadius, enemyMask);
		for (int i = 0; nearby.Length > i; i++) {
			// Only colliders tagged Swat inside the blast radius are told to flee, half a second
			// before the explosion.
			if (nearby[i].tag == "Swat") {
				nearby[i].SendMessage("RunFromGrenade", base.transform, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	public virtual void Main()
	{
	}
}
