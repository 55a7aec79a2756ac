/*
 * A trigger that starts the tutorial when an object on layer 8 enters. It begins the first slide
 * and disables its own collider so it fires only once. It then hides the entering object's current
 * weapon and the weapon icon and sets its health to 75, so that object must carry both a
 * WeaponController and a PlayerDamageReciever.
 */
using System;
using UnityEngine;

[Serializable]
public class TutorialStart : MonoBehaviour
{
    public TutorialScript tutorial;

    public virtual void OnTriggerEnter( Collider col )
    {
        if ( col.gameObject.layer != 8 )
            return;

        tutorial.StartFirstSlide();

        ( (Collider) gameObject.GetComponent( typeof(Collider) ) ).enabled = false;

        WeaponController controller = (WeaponController) col.gameObject
            .GetComponent( typeof(WeaponController) );

        controller.weapons[controller.currentWeapon].gameObject.SetActive( false );
        LevelControl.gameGui.weaponIcon.gameObject.SetActive( false );

        ( (PlayerDamageReciever) col.gameObject.GetComponent( typeof(PlayerDamageReciever) ) ).health = 75;
    }

    public virtual void Main()
    {
    }
}
