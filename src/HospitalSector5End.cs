/*
 * Ends the level. The post-boss call fades the screen and clears enemies, then after four seconds
 * starts a cutscene. When that cutscene ends, a PlayerPrefs flag is set and the next level is
 * loaded.
 */
using System;
using UnityEngine;

[Serializable]
public class HospitalSector5End : MonoBehaviour
{
	public LevelControl levelControl;
	public GameObject cutscene;
	
	public virtual void Start()
	{
		levelControl = GameObject.Find("_global").GetComponent<LevelControl>();
	}
	
	public virtual void Update()
	{
	}
	
	public virtual void StartPostBossSequence()
	{
		LevelControl.gameGui.ScreenFadeIn( 4F );
		levelControl.DestroyAllEnemies();
		// The delay matches the 4-second fade.
		Invoke( "StartCutscene", 4F );
	}
	
	public virtual void StartCutscene()
	{
		cutscene.SetActive( true );
		cutscene.SendMessage( "PlayCutscene" );
		cutscene.SendMessage( "FindPlayerAndCamera" );
	}
	
	public virtual void CutsceneEnded()
	{
		PlayerPrefs.SetInt( "DryStart", 1 );
		LevelControl.gameGui.LoadNextLevel( 2 );
	}
}
