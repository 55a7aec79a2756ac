/*
 * A breakable lock. Each GetDamage call spawns sparks that last one second and lowers health. Once
 * health drops below zero, KillTheLock spawns break particles, unlocks the first two doors and
 * deactivates the lock.
 */
using System;
using UnityEngine;

[Serializable]
public class PistolLockTutorial : MonoBehaviour
{
    [NonSerialized]
    public int health = 2;

    public GameObject breakParticles;

    public GameObject sparks;

    public GenericDoor[] doors;

    public virtual void GetDamage( DamageParams damage )
            {

                GameObject sparksInstance = GameObject.Instantiate( sparks, transform.position, Quaternion.identity );
                GameObject.Destroy( sparksInstance, 1 );

                health--;

                // Starting at health 2, the third hit breaks the lock: 2 to 1, 1 to 0, then 0 to
                // -1.
                if ( health < 0 )
                {
                 KillTheLock();
                }
            }

    public virtual void KillTheLock()
            {

                        GameObject parts = GameObject.Instantiate( breakParticles, transform.position, Quaternion.identity );
                        GameObject.Destroy( parts, 2 );
                        // doors must hold at least two entries.
                        doors[0].UnlockDoor();
                        doors[1].UnlockDoor();
                        gameObject.SetActive( false );
            }

    public virtual void Main()
    {
    }
}
