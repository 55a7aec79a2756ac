/*
 * A thrown grenade. Throw launches the rigidbody and schedules Explode after explosionTime
 * seconds. Explode plays the sound, flashes the light, spawns particles and sends GetDamage to
 * every collider found within explosionRadius on the masked layers, then hides the grenade and
 * destroys it two seconds later. Awake must run before Throw or Explode, because it fills the
 * component and child references they use.
 */
using System;
using UnityEngine;

[Serializable]
public class ArenaZilGrenade : MonoBehaviour
{
    public Rigidbody thisRigidbody;

    [NonSerialized]
    public float explosionRadius = 4f;

    public GameObject explosionParticles;

    public Transform lightObj;

    public MeshRenderer grenadeRenderer;

    public Transform grenadeSpot;

    [NonSerialized]
    public float explosionFalloff = 0.5f;

    [NonSerialized]
    public int layer = 6400;

    public int explosionTime = 1;

    public AudioSource audSrc;

    public virtual void Awake()
    {
        lightObj = transform.Find( "Light" );
        grenadeRenderer = (MeshRenderer) GetComponent( typeof(MeshRenderer) );
        grenadeSpot = transform.Find( "Spotter" );
        explosionParticles =
            ( (GameObject) Resources.Load( "Prefabs/Particles/GrenadeExplosion" ) );

        thisRigidbody = (Rigidbody) GetComponent( typeof(Rigidbody) );
        audSrc = (AudioSource) GetComponent( typeof(AudioSource) );
    }

    public virtual void Start()
    {
        grenadeRenderer = (MeshRenderer) GetComponent( typeof(MeshRenderer) );
    }

    public virtual void Update()
    {
    }

    public virtual void Throw( Vector3 dir )
        {

            // This cancels any pending Explode or LightOff, so a second throw restarts the fuse
            // instead of queuing a second explosion.
            CancelInvoke();

            // Velocity is zeroed first so the impulse alone sets the launch speed, without adding
            // to leftover motion.
            thisRigidbody.velocity = Vector3.zero;
            thisRigidbody.AddForce( dir, ForceMode.Impulse );
            thisRigidbody.AddTorque( transform.forward * -180 );
            Invoke( "Explode", explosionTime );
        }

    public virtual void Explode()
        {

            audSrc.Play();

            lightObj.gameObject.SetActive( true );
                Invoke( "LightOff", 0.1f );

                GameObject blast =
                    GameObject.Instantiate( explosionParticles, transform.position, Quaternion.identity );

            GameObject.Destroy( blast, 2 );

          // OverlapSphere treats layer as a bit mask, so only colliders on layers whose bits are
          // set in 6400 are returned.
          Collider[] collsList = Physics.OverlapSphere( transform.position, explosionRadius, layer );

            foreach ( Collider coll in collsList )
                        {
                float distance = Vector3.Distance( coll.transform.position, transform.position );
                // Damage falls off inversely with distance. At distance 2 with falloff 0.5 it is
                // 20 / (2 * 0.5) = 20, and at distance 4 it is 10. The DamageParams argument 10 /
                // distance is 5 at distance 2.
                float damage = 20 / ( distance * explosionFalloff );
                // DontRequireReceiver lets colliders that have no GetDamage method be skipped
                // without an error.
                coll.SendMessage( "GetDamage", new DamageParams( transform, coll.transform.position, 10 / distance, damage ),
                    SendMessageOptions.DontRequireReceiver );
                        }

            MakeFullyInactive();
        }

    public virtual void LightOff()
    {
        lightObj.gameObject.SetActive( false );
    }

    public virtual void MakeFullyInactive()
        {
        grenadeSpot.gameObject.SetActive( false );
        grenadeRenderer.enabled = false;
                // The two second delay keeps the object alive long enough for the LightOff
                // scheduled 0.1 seconds earlier to run.
                GameObject.Destroy( gameObject, 2 );
        }

    public virtual void MakeActive()
        {
        grenadeSpot.gameObject.SetActive( true );
        grenadeRenderer.enabled = true;
        }

    public virtual void Main()
    {
    }
}
