// Host builder part for scenes 1 and 2: enemies, spawners and ambushes. The enemy prefabs are
// registered under Prefabs/Enemies/<gType>/<firstGen> (the EnemyLoadList lines); scene 1 holds, from
// the player's start (the origin, facing +z) on: two SquareHeads and a bomber on patrol, a SpawnTrigger
// with its spawners, a sawmill ambush and a gas-station ambush beyond it. The boss is made here for the
// cutscene that brings him (host/Doors.cs). An enemy is a root on layer 13 (a trigger sphere the others
// find it by) with hit colliders on layer 11 below it.
using UnityEngine;
using UnityEngine.AI;

public static partial class Scenes
{
	/// <summary>The enemy prefabs by "gType/firstGen" path, the lines of the scene's EnemyLoadList.</summary>
	public static readonly string[] EnemyPaths = { "Neutral/SquareHead", "Thug/SquareHeadBomber" };

	static void AddEnemies(bool arena)
	{
		Engine.Prefab("Prefabs/Particles/BomberExplosion");
		SquareHead(Engine.Prefab("Prefabs/Enemies/" + EnemyPaths[0]));
		Bomber(Engine.Prefab("Prefabs/Enemies/" + EnemyPaths[1]));
		GameObject.Find("_SceneParameters").GetComponent<SceneParams>().levelPatrolPoints = PatrolPoints();
		if (arena) return;

		Place(SquareHead(new GameObject("SquareHead")), new Vector3(-3, 0, 14), 180);
		Place(SquareHead(new GameObject("SecondSquareHead")), new Vector3(4, 0, 18), 180);
		Place(Bomber(new GameObject("SquareHeadBomber")), new Vector3(10, 0, 24), 180);

		SpawnTrigger trigger = Across<SpawnTrigger>("SpawnTrigger", 32);
		trigger.destroyLastGeneration = true;
		trigger.spawners = new[] { Spawner(new Vector3(-5, 0, 42), firstGen.SquareHead, startAction.Idle), Spawner(new Vector3(5, 0, 42), firstGen.SquareHead, startAction.Wait) };
		trigger.spawners2 = new[] { Spawner(new Vector3(0, 0, 46), firstGen.SquareHeadBomber, startAction.Run) };
		trigger.spawners3 = new Transform[0];

		SawmillAutospawn ambush = Across<SawmillAutospawn>("SawmillAmbush", 60);
		ambush.cellDoors = new Transform[0];
		ambush.spawners = new[] { Spawner(new Vector3(-6, 0, 70), firstGen.SquareHead, startAction.Run), Spawner(new Vector3(6, 0, 70), firstGen.SquareHead, startAction.Run) };
		ambush.spawnListName = "SawmillSpawnList";
		ambush.bossImage = (Sprite)Resources.Load("Sprites/Gui/Ambush");
		ambush.bossNameCode = "AMBUSH";

		GasStationAutospawn station = Across<GasStationAutospawn>("GasStationAmbush", 80);
		station.spawners = new[] { Spawner(new Vector3(-6, 0, 90), firstGen.SquareHead, startAction.Run), Spawner(new Vector3(6, 0, 90), firstGen.SquareHead, startAction.Run) };
		station.spawnListName = "GasStationSpawnList";
		station.bossImage = ambush.bossImage;
		station.bossNameCode = "AMBUSH";
		station.levelToLoad = 2;
	}

	static void Place(GameObject g, Vector3 at, float yaw = 0)
	{
		g.transform.position = at;
		g.transform.rotation = Quaternion.Euler(0, yaw, 0);
	}

	/// <summary>Script T on a trigger across the player's way at z.</summary>
	static T Across<T>(string name, float z) where T : Component
	{
		BoxCollider box = Obj<BoxCollider>(name);
		box.transform.position = new Vector3(0, 0, z);
		box.size = new Vector3(10, 4, 1);
		box.isTrigger = true;
		return box.gameObject.AddComponent<T>();
	}

	/// <summary>The level's patrol root: two groups of three points, one near the start, one beyond.</summary>
	static Transform PatrolPoints()
	{
		Transform root = Obj("PatrolPoints").transform;
		for (int g = 0; g < 2; g++)
		{
			Transform group = Obj("Group" + g, root).transform;
			group.position = new Vector3(0, 0, 16 + 60 * g);
			for (int i = 0; i < 3; i++) Obj("Point" + i, group).transform.position = group.position + new Vector3(6 * i - 6, 0, 4 * (i % 2));
		}
		return root;
	}

	static Transform Spawner(Vector3 at, firstGen enemy, startAction start)
	{
		EnemySpawner spawner = Obj<EnemySpawner>("EnemySpawner");
		Place(spawner.gameObject, at, 180);
		spawner.gameObject.AddComponent<MeshRenderer>();
		spawner.generationType = enemy == firstGen.SquareHead ? gType.Neutral : gType.Thug;
		spawner.firstGeneration = enemy;
		spawner.enemyStartsFrom = start;
		return spawner.transform;
	}

	/// <summary>What every enemy has: the root on layer 13 with its animation, agent, sounds and health (but
	/// the boss, who keeps his own), and metarig/hips/spine/head as hit colliders with kinematic ragdoll
	/// bodies on layer 11.</summary>
	static GameObject EnemyBody(GameObject e, string tag, string respawnPath)
	{
		e.layer = 13;
		e.tag = tag;
		SphereCollider finder = e.AddComponent<SphereCollider>();
		finder.center = new Vector3(0, 0.9f, 0);
		finder.isTrigger = true;
		e.AddComponent<Animation>();
		e.AddComponent<AudioSource>();
		e.AddComponent<NavMeshAgent>();
		AISoundManager sounds = e.AddComponent<AISoundManager>();
		Assets(sounds, e.name, "Enemies");
		Obj<MeshRenderer>("BootTrace", e.transform).sharedMaterial = new Material(new Shader());
		if (respawnPath != null) e.AddComponent<MainDamageReciever>().respawnPath = respawnPath;
		Transform rig = Obj("metarig", e.transform).transform;
		Obj("BlobShadowProjector", rig);
		Part("head", Part("spine", Part("hips", rig, 1, 0.3f), 0.35f, 0.3f), 0.45f, 0.15f);
		return e;
	}

	static Transform Part(string name, Transform parent, float up, float half)
	{
		BoxCollider part = Obj<BoxCollider>(name, parent, 11);
		part.transform.localPosition = new Vector3(0, up, 0);
		part.size = new Vector3(half * 2, half * 2, half * 2);
		Rigidbody body = part.gameObject.AddComponent<Rigidbody>();
		body.isKinematic = true;
		body.useGravity = false;
		part.gameObject.AddComponent<DamageReciever>();
		return part.transform;
	}

	static GameObject SquareHead(GameObject e)
	{
		EnemyBody(e, "EveryonesEnemyInactive", EnemyPaths[0]);
		Assets(e.AddComponent<SquareHead>(), "SquareHead", "Enemies");
		return e;
	}

	static GameObject Bomber(GameObject e)
	{
		EnemyBody(e, "Gangster", EnemyPaths[1]);
		Obj<Light>("Light", e.transform).gameObject.SetActive(false);
		Assets(e.AddComponent<SquareHeadBomber>(), "SquareHeadBomber", "Enemies");
		return e;
	}

	/// <summary>A support bot of the given type, as the arena's store sells them.</summary>
	static GameObject Support(GameObject e, System.Type type)
	{
		EnemyBody(e, "Swat", "Spec/" + type.Name);
		Transform weapon = BotWeapon(e);
		SupportBot bot = (SupportBot)e.AddComponent(type);
		Assets(bot, type.Name, "Enemies");
		bot.weapon = weapon;
		bot.spine = e.transform.Find("metarig/hips/spine");
		bot.lastMoveTimer = new Timer();
		bot.viewDistance = 15;
		bot.attackDistance = 12;
		return e;
	}

	/// <summary>A bot's weapon at its chest, with a hidden muzzle and an unlit flash.</summary>
	static Transform BotWeapon(GameObject e)
	{
		Transform weapon = Obj("Weapon", e.transform).transform;
		weapon.localPosition = new Vector3(0.2f, 1.4f, 0.4f);
		Obj<MeshRenderer>("Muzzle", weapon).enabled = false;
		Obj<Light>("Flash", weapon).enabled = false;
		return weapon;
	}

	static GameObject Boss(GameObject e)
	{
		EnemyBody(e, "Gangster", null);
		Michrutka boss = e.AddComponent<Michrutka>();
		Assets(boss, "Michrutka", "Enemies");
		boss.standartAnimations = new McAnimations();
		Assets(boss.standartAnimations, "Michrutka", "Enemies");
		boss.head = e.transform.Find("metarig/hips/spine/head");
		boss.bossImage = (Sprite)Resources.Load("Sprites/Gui/Michrutka");
		boss.bossNameCode = "MICHRUTKA";
		boss.stepSoundSync = StepSync();
		e.AddComponent<BossSettings>();
		return e;
	}
}
