/*
 * Holds one scene's settings: name, sector modules, spawners, respawn rules, starting and maximum
 * ammo, and music. Awake publishes the arena flag statically, and for arena levels replaces ammo
 * limits with values from Exp. It also clears saved scene data when "DryStart" is 1, logs errors
 * for a missing name or sectors, records level progress for non-arena levels and applies the saved
 * global volume. Start hands levelMusic to MusicPlayer.
 */
using System;
using UnityEngine;

[Serializable]
public class SceneParams : MonoBehaviour
{
	public bool levelIsArena;

	[NonSerialized]
	public static bool arenaStatus;

	public string sceneName;

	public GameObject[] sectorModules;

	public Transform[] playerSpawners;

	public spawnTypes respawnType;

	public float respawnTime;

	public bool spawnByFurtherSpawner;

	public int givePrimaryWeapon;

	public int giveSecondaryWeapon;

	public int startshells;

	public int startmm42;

	public int startbullets;

	public int maxMm42;

	public int maxShells;

	public int maxBullets;

	public int maxGrenades;

	public Transform levelPatrolPoints;

	public AudioClip levelMusic;

	public SceneParams()
	{
		// These are constructor defaults; values serialized on the component replace them.
		this.respawnType = spawnTypes.random;
		this.respawnTime = 10f;
		this.spawnByFurtherSpawner = true;
		this.maxMm42 = 40;
		this.maxShells = 20;
		this.maxBullets = 50;
		this.maxGrenades = 2;
	}

	public virtual void Awake()
	{
		arenaStatus = this.levelIsArena;
		if (this.levelIsArena)
		{
			this.LoadArenaExp();
		}
		if (PlayerPrefs.HasKey("DryStart") && PlayerPrefs.GetInt("DryStart") == 1)
		{
			// Deleting DryStart afterwards means the saved-data wipe happens only on the next load
			// that finds the flag.
			PlayerPrefs.DeleteKey(this.sceneName + "SavedData");
			PlayerPrefs.DeleteKey("DryStart");
		}
		if (this.sceneName.Length == 0)
		{
			Debug.LogError("Scene name doesn't exist. Scene can't be played");
		}
		if (this.sectorModules.Length == 0 || this.sectorModules[0] == null)
		{
			Debug.LogError("Scene sectors doesn't setup well. Scene can't be played");
		}
		if (!this.levelIsArena)
		{
			// Application.loadedLevel is the build index, so level 3 writes "Level3IsOpened".
			PlayerPrefs.SetInt("Level" + Application.loadedLevel + "IsOpened", 1);
		}
		if (!this.levelIsArena)
		{
			PlayerPrefs.SetInt("LastPlayedLevel", Application.loadedLevel);
		}
		if (!PlayerPrefs.HasKey("GlobalVolume"))
		{
			AudioListener.volume = 1;
		}
		else
		{
			AudioListener.volume = PlayerPrefs.GetFloat("GlobalVolume");
		}
	}

	public virtual void Start()
	{
		// Unity's implicit bool is false for a null or missing clip, so scenes without music skip
		// playback.
		if (this.levelMusic)
		{
			MusicPlayer.PlayMusic(this.levelMusic);
		}
	}

	public virtual void LoadArenaExp()
	{
		Exp.cache = 0;
		Exp.LoadExpData();
		// The four limits are overwritten with values read by Exp.LoadExpData.
		this.maxMm42 = Exp.maxPR;
		this.maxShells = Exp.maxSS;
		this.maxBullets = Exp.maxBL;
		this.maxGrenades = Exp.maxGN;
	}
}
