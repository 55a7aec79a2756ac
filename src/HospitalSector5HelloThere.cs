/*
 * Stages a boss encounter. Entering the trigger hides the door, plays the cutscene and disables
 * the collider. When the cutscene ends, the door comes back and the boss is spawned at bossSpawn.
 */
using System;
using UnityEngine;

[Serializable]
public class HospitalSector5HelloThere : MonoBehaviour
{
	public GameObject cutscene;
	public LevelControl levelControl;
	public bool cutsceneWasPlayed;
	public GameObject boss;
	public Transform bossSpawn;
	public GameObject door;
	public GameObject postBossObj;
	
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
		door.SetActive( false );
		cutscene.SetActive( true );
		cutscene.SendMessage( "PlayCutscene" );
		cutscene.SendMessage( "FindPlayerAndCamera" );
		gameObject.GetComponent<Collider>().enabled = false;
	}
	
	public virtual void CutsceneEnded()
	{
		door.SetActive( true );
		GameObject bossGO = (GameObject) Instantiate( boss, bossSpawn.position, bossSpawn.rotation );
		// The new boss gets postBossObj through its BossSettings component, which must be on the
		// prefab.
		bossGO.GetComponent<BossSettings>().postbossObj = postBossObj;
	}
}
