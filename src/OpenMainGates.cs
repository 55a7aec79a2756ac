/*
 * A one-use interaction: StartAction plays the player's animation facing this object, and
 * EndAction releases the player, sends OpenSectorDoor to the gates and deactivates this object.
 */
using System;
using UnityEngine;

[Serializable]
public class OpenMainGates : MonoBehaviour
{
	public AnimationClip actionAnimation;
	public GameObject gates;
	
	public virtual void StartAction( Transform owner )
	{
		LevelControl.playerStateMachine.ExternalAction( actionAnimation, actionAnimation.length, 0.1f, gameObject, true );
		LevelControl.playerStateMachine.RotateToOverTime( Quaternion.LookRotation( transform.position - owner.position ), 0.3f );
	}
	
	public virtual void EndAction()
	{
		LevelControl.playerStateMachine.EndExternalAction( true );
		gates.SendMessage( "OpenSectorDoor" );
		gameObject.SetActive( false );
	}
}
