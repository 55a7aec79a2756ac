/*
 * Runs a one-time interaction that plays a cutscene and reshapes the area around it. StartAction
 * calls ShowCutscene only while cutsceneWasPlayed is false. ShowCutscene hides the light, disables
 * this object's collider, starts the cutscene, sends OpenDoor to each door in doorsToOpen and
 * clears enemies through LevelControl. When CutsceneEnded is called, the listed objects are
 * switched off and on, the switch object gets TurnPowerOff, and each door in doorsToClose gets
 * CloseDoor.
 */
using System;
using UnityEngine;

[Serializable]
public class HospitalSector4BatteryShutDown : MonoBehaviour
{
	public GameObject cutscene;
	public GameObject objLight;
	public GameObject[] objectsToActivate;
	public GameObject[] objectsToDeactivate;
	public AnimationClip actionAnimation;
	public bool cutsceneWasPlayed;
	public GameObject switchObject;
	public LevelControl levelControl;
	public GameObject[] doorsToOpen;
	public GameObject[] doorsToClose;
	
	public virtual void Start()
	{
		// Start must run before ShowCutscene, because ShowCutscene calls DestroyAllEnemies on this
		// reference.
		levelControl = GameObject.Find("_global").GetComponent<LevelControl>();
	}
	
	public virtual void Update()
	{
	}
	
	public virtual void StartAction( Transform owner )
	{
		if ( !cutsceneWasPlayed )
			ShowCutscene();
	}
	
	public virtual void ShowCutscene()
	{
		// The flag is set first, so any later StartAction call skips the whole sequence.
		cutsceneWasPlayed = true;
		objLight.SetActive( false );
		GetComponent<Collider>().enabled = false;
		cutscene.SetActive( true );
		cutscene.SendMessage( "FindPlayerAndCamera" );
		cutscene.SendMessage( "PlayCutscene" );
		OpenAllDoors();
		levelControl.DestroyAllEnemies();
	}
	
	public virtual void CutsceneEnded()
	{
		DeativatePreCutsceneObjects();
		ActivatePostCutsceneObjects();
		CloseAllDoors();
	}
	
	public virtual void DeativatePreCutsceneObjects()
	{
		foreach ( GameObject objectToDeactivate in objectsToDeactivate )
		{
			objectToDeactivate.SetActive( false );
		}
	}
	
	public virtual void ActivatePostCutsceneObjects()
	{
		foreach ( GameObject objectToActivate in objectsToActivate )
		{
			objectToActivate.SetActive( true );
		}
		switchObject.SendMessage( "TurnPowerOff" );
	}
	
	public virtual void OpenAllDoors()
	{
		foreach ( GameObject doorToOpen in doorsToOpen )
		{
			doorToOpen.SendMessage( "OpenDoor" );
		}
	}
	
	public virtual void CloseAllDoors()
	{
		foreach ( GameObject doorToClose in doorsToClose )
		{
			doorToClose.SendMessage( "CloseDoor" );
		}
	}
	
	public virtual void EndAction()
	{
		LevelControl.playerStateMachine.EndExternalAction( true );
	}
	
	public HospitalSector4BatteryShutDown()
	{
	}
}
