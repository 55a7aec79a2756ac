/*
 * Swings a door open around its local Y axis, either when OpenDoor is received or after the
 * player's interaction animation ends. Start records the closed angle and turns limitAngle into an
 * absolute target. Update then moves the door toward that target each frame while openingDoor is
 * set.
 */
using System;
using UnityEngine;

[Serializable]
public class RemoteDoorControl : MonoBehaviour
{
	public bool openingDoor;
	[NonSerialized]
	public float limitAngle;
	[NonSerialized]
	public WeaponController weaponController;
	public AnimationClip actionAnimation;
	public Transform doorTransform;
	public float openDirection;
	[HideInInspector]
	public Timer closeTimer;
	[NonSerialized]
	public float startAngle;
	
	public RemoteDoorControl()
	{
		limitAngle = 110F;
		openDirection = 1F;
	}
	
	public virtual void Start()
	{
		closeTimer = new Timer();
		startAngle = doorTransform.localRotation.eulerAngles.y;
		// Example: with a start angle of 90 and a direction of -1, the target is 90 + (-110) =
		// -20.
		limitAngle *= openDirection;
		limitAngle += startAngle;
	}
	
	public virtual void Update()
	{
		if ( openingDoor )
			AutoOpen();
	}
	
	public virtual void OpenDoor()
	{
		closeTimer.Reset();
		openingDoor = true;
	}
	
	public virtual void AutoOpen()
	{
		// Timer seconds times 2 reaches 1 at 0.5 s, so the swing takes half a second. Mathf.Lerp
		// clamps t, so the door holds at the limit after that.
		float angle = Mathf.Lerp( startAngle, limitAngle, closeTimer.Seconds() * 2 );
		Quaternion doorRotation = doorTransform.localRotation;
		Vector3 doorAngles = doorRotation.eulerAngles;
		doorAngles.y = angle;
		doorRotation.eulerAngles = doorAngles;
		doorTransform.localRotation = doorRotation;
		if ( closeTimer.Seconds() <= 0.5F )
			return;
		openingDoor = false;
	}
	
	public virtual void StartAction( Transform owner )
	{
		weaponController = (WeaponController) owner.GetComponent( "WeaponController" );
		weaponController.state.ExternalAction( actionAnimation, actionAnimation.length, 0.1f, gameObject, true );
		weaponController.state.RotateToOverTime( Quaternion.LookRotation( transform.position - owner.position ), 0.3f );
	}
	
	public virtual void EndAction()
	{
		weaponController.state.EndExternalAction( true );
		OpenDoor();
		GetComponent<Collider>().enabled = false;
	}
}
