/*
 * On a trigger entry, starts the cutscene, places enemies at the spawners, deactivates itself and
 * adds a fixed note.
 */
using System;
using UnityEngine;

[Serializable]
public class HospitalSector4WalkIn : MonoBehaviour
{
	public Transform[] spawners;
	public GameObject cutscene;
	public LevelControl levelControl;
	public bool cutsceneWasPlayed;
	
	public virtual void Start()
	{
		levelControl = GameObject.Find("_global").GetComponent<LevelControl>();
	}
	
	public virtual void OnTriggerEnter( Collider col )
	{
		if ( !cutsceneWasPlayed )
			ShowCutscene();
	}
	
	public virtual void ShowCutscene()
	{
		cutscene.SetActive( true );
		cutscene.SendMessage( "PlayCutscene" );
		cutscene.SendMessage( "FindPlayerAndCamera" );
		levelControl.ManualPlaceEnemies( spawners );
		// Deactivating this object keeps it from receiving further trigger calls.
		gameObject.SetActive( false );
		NoteHelper.AddNote( "HARMLESS" );
	}
	
	public HospitalSector4WalkIn()
	{
	}
}
