/*
 * Gives ammo through an interaction. StartAction plays the player animation and stores the owner's
 * WeaponController. EndAction adds ammoCount to mm42 unless mm42 is already at or above the pistol
 * maximum.
 */
using System;
using UnityEngine;

[Serializable]
public class TutorialPickAmmo : MonoBehaviour
{
	public AnimationClip actionAnimation;
	public WeaponController weaponController;
	public int ammoCount;
	
	public TutorialPickAmmo()
	{
		// Defaults to 15 per use.
		ammoCount = 15;
	}
	
	public virtual void StartAction( Transform owner )
	{
		weaponController = owner.GetComponent<WeaponController>();
		LevelControl.playerStateMachine.ExternalAction( actionAnimation, actionAnimation.length, 0.1f, gameObject, true );
		LevelControl.playerStateMachine.RotateToOverTime( Quaternion.LookRotation( transform.position - owner.position ), 0.3f );
	}
	
	public virtual void EndAction()
	{
		LevelControl.playerStateMachine.EndExternalAction( true );
		if ( weaponController.mm42 >= weaponController.maximumBullets.pistolBullets )
		{
			return;
		}
		weaponController.AddMm42( ammoCount );
	}
}
