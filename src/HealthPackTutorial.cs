/*
 * A trigger pickup: when an object on layer 8 with a WeaponController enters, it adds a health
 * pack, starts the health tutorial slide and deactivates itself so it works only once.
 */
using System;
using UnityEngine;

[Serializable]
public class HealthPackTutorial : MonoBehaviour
{
    public TutorialScript tutorial;

    public virtual void OnTriggerEnter( Collider col )
    {
        if ( col.gameObject.layer != 8 )
            return;

        WeaponController controller = (WeaponController) col.gameObject
            .GetComponent( typeof(WeaponController) );

        controller.AddHealthPack();
        tutorial.StartHealthSlide();
        gameObject.SetActive( false );
    }

    public virtual void Main()
    {
    }
}
