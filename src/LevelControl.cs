using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Level root on "_global": publishes the level's player, GUI, pools and music to the other scripts,
/// hands the player the weapons and ammo of SceneParams, and tracks the enemies placed on the sector.
/// </summary>
[Serializable]
public class LevelControl : MonoBehaviour
{
	[NonSerialized]
	public static GameObject player;
	[NonSerialized]
	public static PlayerStateMachine playerStateMachine;
	[NonSerialized]
	public static WeaponController playerWeapon;
	[NonSerialized]
	public static PlayerDamageReciever playerDamage;
	[NonSerialized]
	public static InGameGUI gameGui;
	[NonSerialized]
	public static Transform guiHolder;
	[NonSerialized]
	public static Camera playerCamera;
	[NonSerialized]
	public static ObjectPools objPools;
	[NonSerialized]
	public static MusicPlayer musicPlayer;
	[NonSerialized]
	public static bool allowPause;
	[NonSerialized]
	public static bool loadAtStart;
	[NonSerialized]
	public static int enemiesWaitingForRespawn;
	[NonSerialized]
	public static GameObject currentPatrolPoints;
	[NonSerialized]
	public SceneParams sceneParams;
	[NonSerialized]
	public string currentLevelCodename;
	[NonSerialized]
	public Transform[] enemiesOnSector;

	/// <summary>
	/// The statics outlive the level, so every one is set again here.
	/// </summary>
	public virtual void Awake()
	{
		player = GameObject.Find("Player");
		playerStateMachine = player.GetComponent<PlayerStateMachine>();
		playerWeapon = player.GetComponent<WeaponController>();
		playerDamage = player.GetComponent<PlayerDamageReciever>();
		gameGui = GetComponent<InGameGUI>();
		guiHolder = transform.Find("Gui");
		playerCamera = GameObject.Find("PlayerCamera").GetComponent<Camera>();
		objPools = GetComponent<ObjectPools>();
		musicPlayer = GetComponent<MusicPlayer>();
		allowPause = true;
		loadAtStart = false;
		enemiesWaitingForRespawn = 0;
		sceneParams = GameObject.Find("_SceneParameters").GetComponent<SceneParams>();
		// An arena may have no patrol points.
		currentPatrolPoints = sceneParams.levelPatrolPoints ? sceneParams.levelPatrolPoints.gameObject : null;
		currentLevelCodename = sceneParams.sceneName;
		enemiesOnSector = new Transform[0];
	}

	/// <summary>
	/// Runs in Start: the guns come from the pools ObjectPools fills in Awake, and their Setup uses
	/// the player's and the HUD's references. Ammo comes first so the held gun loads it. Weapon ids
	/// are one-based as ObjectPools.ReturnWeapon takes them; 0 gives none. The primary weapon is
	/// loaded last, so it ends up in the hand. The HUD then shows the grenades the player holds.
	/// </summary>
	public virtual void Start()
	{
		playerWeapon.maximumBullets.pistolBullets = sceneParams.maxMm42;
		playerWeapon.maximumBullets.autoBullets = sceneParams.maxBullets;
		playerWeapon.maximumBullets.shotgunBullets = sceneParams.maxShells;
		playerWeapon.mm42 = sceneParams.startmm42;
		playerWeapon.bullets = sceneParams.startbullets;
		playerWeapon.shells = sceneParams.startshells;
		if (sceneParams.giveSecondaryWeapon > 0)
			playerWeapon.LoadWeapon(objPools.ReturnWeapon(sceneParams.giveSecondaryWeapon));
		if (sceneParams.givePrimaryWeapon > 0)
			playerWeapon.LoadWeapon(objPools.ReturnWeapon(sceneParams.givePrimaryWeapon));
		gameGui.SetGrenadeGui(playerWeapon.grenades);
	}

	/// <summary>
	/// Each spawner makes its enemy; spawners with no first generation give none.
	/// </summary>
	public virtual void ManualPlaceEnemies(Transform[] spawners)
	{
		List<Transform> placed = new List<Transform>(enemiesOnSector);
		foreach (Transform spawner in spawners)
		{
			Transform enemy = spawner.GetComponent<EnemySpawner>().GenerateNewEnemy();
			if (enemy != null)
				placed.Add(enemy);
		}
		enemiesOnSector = placed.ToArray();
	}

	public virtual void DestroyAllEnemies()
	{
		foreach (Transform enemy in enemiesOnSector)
			Destroy(enemy.gameObject);
		enemiesOnSector = new Transform[0];
	}
}
