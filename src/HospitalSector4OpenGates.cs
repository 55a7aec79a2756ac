/*
 * Drives a panel whose behaviour depends on the power state. Each StartAction plays the player
 * animation and the cutscene. While powerIsOn is true nothing else happens; after TurnPowerOff it
 * also opens the sector door, places enemies at the spawns, sends OpenDoor to the cell door and
 * clears all notes. EndAction adds the code note once while power is on, or deactivates this
 * object once power is off.
 */
using System;
using UnityEngine;

[Serializable]
public class HospitalSector4OpenGates : MonoBehaviour
{
	public GameObject cutscene;
	public string code;
	public SectorDoor door;
	public AnimationClip actionAnimation;
	public bool messageWasSent;
	public Transform[] spawns;
	public LevelControl levelControl;
	public Transform cellDoor;
	public bool powerIsOn;
	
	public virtual void Start()
	{
		levelControl = GameObject.Find("_global").GetComponent<LevelControl>();
	}
	
	public virtual void Update()
	{
	}
	
	public virtual void StartAction( Transform owner )
	{
		StartPlayerAnimation( owner );
		if ( powerIsOn )
		{
			ShowCutscene();
			return;
		}
		OpenGates( owner );
		cellDoor.SendMessage( "OpenDoor" );
		NoteHelper.RemoveAllNotes();
		ShowCutscene();
	}
	
	public virtual void StartPlayerAnimation( Transform owner )
	{
		// The player animation targets this GameObject, and the player turns to face it over 0.3
		// seconds.
		LevelControl.playerStateMachine.ExternalAction( actionAnimation, actionAnimation.length, 0.1f, gameObject, true );
		LevelControl.playerStateMachine.RotateToOverTime( Quaternion.LookRotation( transform.position - owner.position ), 0.3f );
	}
	
	public virtual void ShowCutscene()
	{
		cutscene.SetActive( true );
		cutscene.SendMessage( "PlayCutscene" );
	}
	
	public virtual void CutsceneEnded()
	{
		NoteHelper.AddNote( code );
	}
	
	public virtual void OpenGates( Transform owner )
	{
		door.OpenSectorDoor();
		levelControl.ManualPlaceEnemies( spawns );
	}
	
	public virtual void EndAction()
	{
		LevelControl.playerStateMachine.EndExternalAction( true );
		if ( powerIsOn )
		{
			if ( !messageWasSent )
			{
				NoteHelper.AddNote( code );
				messageWasSent = true;
			}
		}
		else
		{
			gameObject.SetActive( false );
		}
	}
	
	public virtual void TurnPowerOff()
	{
		powerIsOn = false;
	}
	
	public HospitalSector4OpenGates()
	{
		// Power starts on, so uses before TurnPowerOff only play the cutscene.
		powerIsOn = true;
	}
}
