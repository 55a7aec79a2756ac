// Host builder part for scene 1: the cutscenes with their starters, the hospital sectors 4 and 5, the
// streets gates with two battery places, the doors and gates, the tutorial, the level triggers and
// pickups, and the battle cameras. Each set piece stands on its own spot along z = -40, 6 m apart, behind
// the player's start (the origin) and the enemies; cutscenes, slides and prefabs have no spot.
// Cutscenes end by the skip key (their clips' events, which would end them, are not played).
using UnityEngine;

public static partial class Scenes
{
	static void AddDoors(bool arena)
	{
		if (arena) return;
		GameObject player = GameObject.Find("Player");
		Transform global = GameObject.Find("_global").transform;
		Transform[] none = new Transform[0];

		// A trigger that plays a cutscene and moves the player when it ends; the effects its
		// clip calls; the screen that fades before the level restarts.
		CutsceneStartTrigger intro = Spot<CutsceneStartTrigger>("IntroTrigger", 0, true);
		intro.cutscene = Cutscene("IntroCutscene", intro.gameObject).gameObject;
		intro.catchEndOfCutscene = true;
		intro.playerNewPosition = Spot("IntroExit", 1).transform;
		intro.playerNewPosition.rotation = Quaternion.Euler(-90, 0, 0); // the trigger adds 90 on x
		intro.enableForCutscene = intro.disableForCutscene = intro.enableAfterCutscene = intro.disableAfterCutscene = none;
		intro.noteCode = "";
		CutsceneEffects effects = intro.cutscene.AddComponent<CutsceneEffects>();
		ActorMuzzle muzzle = new ActorMuzzle { muzzleRenderer = Obj<MeshRenderer>("Muzzle", intro.cutscene.transform) };
		muzzle.muzzleLight = muzzle.muzzleRenderer.gameObject.AddComponent<Light>();
		muzzle.muzzleRenderer.enabled = muzzle.muzzleLight.enabled = false;
		effects.actorMuzzles = new[] { muzzle };
		effects.bloodPositions = new[] { Obj("BloodSpot", intro.cutscene.transform).transform };
		AlphaGameRestart restart = Spot<AlphaGameRestart>("AlphaEnd", 2, true);
		restart.inGameGui = global.GetComponent<InGameGUI>();
		restart.guiHolder = global.Find("Gui").gameObject;
		restart.playerStateMachine = player.GetComponent<PlayerStateMachine>();

		// Hospital sector 4: walking in shows the ward; the gates switch plays its cutscene while the
		// power is on and opens the gates and a cell once the power switch has cut it.
		HospitalSector4WalkIn walkIn = Spot<HospitalSector4WalkIn>("WalkIn", 3, true);
		walkIn.spawners = none;
		walkIn.cutscene = Cutscene("WalkInCutscene", null).gameObject;
		HospitalSector4OpenGates gates = Spot<HospitalSector4OpenGates>("GatesSwitch", 4, false, "GATESSWITCH");
		CutsceneManager gatesCutscene = Cutscene("GatesCutscene", gates.gameObject);
		gatesCutscene.destroyAtTheEnd = false; // played on every use while the power is on
		gates.cutscene = gatesCutscene.gameObject;
		gates.code = "GATESCODE";
		gates.door = Spot<SectorDoor>("HospitalGates", 5);
		gates.actionAnimation = Clip("GatesSwitch actionAnimation", 0.5f);
		gates.spawns = none;
		gates.cellDoor = Spot<CellDoor>("HospitalCell", 6).transform;
		HospitalSector4BatteryShutDown power = Spot<HospitalSector4BatteryShutDown>("PowerSwitch", 7, false, "POWERSWITCH");
		power.cutscene = Cutscene("PowerCutscene", power.gameObject).gameObject;
		power.objLight = Obj("ObjectiveLight", power.transform);
		power.objectsToActivate = new GameObject[0];
		power.objectsToDeactivate = new GameObject[0];
		power.switchObject = gates.gameObject;
		CellDoor ward = Spot<CellDoor>("WardDoor", 8);
		power.doorsToOpen = new[] { ward.gameObject };
		HospitalSector4DoorCloser closer = Spot<HospitalSector4DoorCloser>("WardDoorCloser", 8);
		closer.door = ward.transform;
		power.doorsToClose = new[] { closer.gameObject };

		// Hospital sector 5: the boss (as host/Enemies.cs makes him) comes through when its cutscene
		// ends. His death plays his cutscene and starts the level-end sequence, whose cutscene loads
		// the next level.
		HospitalSector5HelloThere hello = Spot<HospitalSector5HelloThere>("HelloThere", 9, true);
		hello.cutscene = Cutscene("BossCutscene", hello.gameObject).gameObject;
		hello.bossSpawn = Spot("BossSpawn", 10).transform;
		hello.door = Spot("BossDoor", 11);
		HospitalSector5End end = Spot<HospitalSector5End>("PostBoss", 12);
		end.cutscene = Cutscene("EndCutscene", end.gameObject).gameObject;
		hello.postBossObj = end.gameObject;
		CutsceneStartTrigger bossDeath = Obj<CutsceneStartTrigger>("BossDeathTrigger");
		bossDeath.triggerMode = false;
		bossDeath.cutscene = Cutscene("BossDeathCutscene", null).gameObject;
		bossDeath.enableForCutscene = bossDeath.disableForCutscene = bossDeath.enableAfterCutscene = bossDeath.disableAfterCutscene = none;
		bossDeath.noteCode = "";
		hello.boss = Boss(Engine.Prefab("Prefabs/Enemies/Boss/Michrutka"));
		hello.boss.GetComponent<Michrutka>().cutscene = bossDeath.gameObject;

		// Streets sector 4: the first use of the gates' switch shows the two batteries; installed at
		// the two battery places they power it, and then it opens the gates. A battery dropped on the
		// drop zone breaks the floor there.
		StreetsSector4OpenGates streets = Spot<StreetsSector4OpenGates>("StreetsSwitch", 13, false, "STREETSSWITCH");
		streets.gameObject.AddComponent<MeshFilter>();
		streets.offMesh = new Mesh();
		streets.onMesh = new Mesh();
		streets.messageCode = "FINDBATTERIES";
		streets.messageCode2 = "ONEMOREBATTERY";
		streets.messageCode3 = "OPENTHEGATES";
		streets.actionAnimation = Clip("StreetsSwitch actionAnimation", 0.5f);
		Obj("ObjectiveLight", streets.transform);
		streets.sectorDoor = Spot<SectorDoor>("StreetsGates", 14);
		streets.objectsToActivate = new GameObject[2];
		for (int i = 0; i < 2; i++)
		{
			BatteryPlace place = Spot<BatteryPlace>("BatteryPlace", 15 + i);
			place.gameObject.layer = 10;
			place.poweredObject = streets.gameObject;
			Battery battery = Spot<Battery>("StreetsBattery" + i, 15 + i, false, "PICKUPBATTERY");
			battery.transform.position += new Vector3(0, 0, 3);
			Obj("ObjectiveLight", battery.transform);
			battery.pickAnimation = Clip("Battery pickAnimation", 1);
			battery.putDownAnimation = Clip("Battery putDownAnimation", 1);
			battery.dropAnimation = Clip("Battery dropAnimation", 1);
			battery.gameObject.SetActive(false);
			streets.objectsToActivate[i] = battery.gameObject;
		}

		Transform floor = Spot("BreakableFloor", 15).transform;
		floor.position += new Vector3(0, 0, 6);
		DropZone drop = Obj<DropZone>("DropZone", floor, 10);
		drop.gameObject.AddComponent<BoxCollider>().size = new Vector3(2, 2, 2);
		drop.floor = floor.gameObject;

		// A door opened by its switch, gates by theirs and by a trigger, a cell by the knife,
		// two doors by the lock the pistol breaks.
		RemoteDoorControl remote = Spot<RemoteDoorControl>("DoorSwitch", 17, false, "OPENDOOR");
		remote.doorTransform = Spot("RemoteDoor", 18).transform;
		remote.actionAnimation = Clip("DoorSwitch actionAnimation", 0.5f);
		OpenMainGates mainGates = Spot<OpenMainGates>("MainGatesSwitch", 19, false, "OPENGATES");
		mainGates.gates = Spot<SectorDoor>("MainGates", 20).gameObject;
		mainGates.actionAnimation = Clip("MainGatesSwitch actionAnimation", 0.5f);
		Spot<OpenGatesTrigger>("GatesTrigger", 21, true).sectorDoor = Spot<SectorDoor>("SideGates", 22).transform;
		Spot<CellDoorsKnife>("CellLock", 23).cellDoorScript = Spot<CellDoor>("KnifeCell", 24);
		PistolLockTutorial padlock = Spot("PistolLock", 25).AddComponent<PistolLockTutorial>();
		Obj<BoxCollider>("LockBody", padlock.transform, 11).gameObject.AddComponent<DamageReciever>();
		padlock.sparks = Engine.Prefab("Prefabs/Particles/LockSparks");
		padlock.breakParticles = Engine.Prefab("Prefabs/Particles/LockBreak");
		padlock.doors = new[] { Spot<GenericDoor>("LockedDoorL", 26), Spot<GenericDoor>("LockedDoorR", 26) };

		// The tutorial's start, its three slides, the pistol, the health pack and the ammo.
		TutorialScript tutorial = Obj<TutorialScript>("Tutorial");
		tutorial.aimwalkSlide = Slide("AimWalkSlide", tutorial.transform, "AIMWALKTUTORIAL");
		tutorial.pistolSlide = Slide("PistolSlide", tutorial.transform, "PISTOLTUTORIAL");
		tutorial.healthSlide = Slide("HealthSlide", tutorial.transform, "HEALTHTUTORIAL");
		Spot<TutorialStart>("TutorialStart", 27, true).tutorial = tutorial;
		Spot<PistolTutorial>("TutorialPistol", 28, false, "PICKUPPISTOL").tutorial = tutorial;
		Spot<HealthPackTutorial>("TutorialHealthPack", 29, true).tutorial = tutorial;
		Spot<TutorialPickAmmo>("TutorialAmmo", 30, false, "PICKUPAMMO").actionAnimation = Clip("TutorialAmmo actionAnimation", 0.5f);

		// Level triggers and pickups.
		Activator activator = Spot<Activator>("Activator", 31, true);
		activator.toActivate = new[] { Spot("ShownByActivator", 31).transform };
		activator.toActivate[0].gameObject.SetActive(false);
		activator.toDeactivate = new[] { Spot("HiddenByActivator", 31).transform };
		Spot<KillingWood>("KillingWood", 32, true);
		Spot<RevealWeapon>("RevealWeapon", 33, true);
		Spot<TrackScroller>("Track", 34).speed = 2;
		Spot<TrackTrigger>("TrackTrigger", 34, true).transform.rotation = Quaternion.Euler(0, 180, 0);
		TripWire wire = Spot<TripWire>("TripWire", 35, true, "SETTRIPWIRE");
		wire.gameObject.layer = 10;
		wire.gameObject.AddComponent<MeshRenderer>().enabled = false;
		Obj("Light", wire.transform).SetActive(false);
		wire.actionAnimation = Clip("TripWire actionAnimation", 0.5f);
		Spot<AmmoPickup>("PistolAmmo", 36, true);
		Spot<HideRenderer>("HiddenMesh", 37).gameObject.AddComponent<MeshRenderer>();
		SoundPlayer sound = Spot<SoundPlayer>("SoundPlayer", 37);
		sound.ssrc = sound.gameObject.AddComponent<AudioSource>();
		sound.ssrc.clip = (AudioClip)Resources.Load("Sounds/Level/Siren");

		// Cameras on three fighters of host/Enemies.cs, who stay where they fall, and the top camera.
		AiBattleControl battle = Obj<AiBattleControl>("BattleControl");
		battle.camerasInScene = new GameObject[3];
		string[] fighters = { "SquareHead", "SecondSquareHead", "SquareHeadBomber" };
		for (int i = 0; i < 3; i++)
		{
			battle.camerasInScene[i] = Obj<Camera>("BattleCamera", GameObject.Find(fighters[i]).transform).gameObject;
			battle.camerasInScene[i].SetActive(i == 0);
		}
		battle.topCamera = Obj<Camera>("TopCamera").gameObject;
		battle.topCamera.SetActive(false);
	}

	/// <summary>An object at spot n along z = -40 (x = 6n - 120).</summary>
	static GameObject Spot(string name, int n)
	{
		GameObject go = Obj(name);
		go.transform.position = new Vector3(6 * n - 120, 0, -40);
		return go;
	}

	/// <summary>Script T at spot n with a 2 m box: a trigger, or with a description code a usable object (items layer).</summary>
	static T Spot<T>(string name, int n, bool trigger = false, string description = null) where T : Component
	{
		GameObject go = Spot(name, n);
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = new Vector3(2, 2, 2);
		box.isTrigger = trigger;
		if (description != null) Describe(go, description);
		return go.AddComponent<T>();
	}

	/// <summary>A cutscene: a 5 s clip, a camera (the main one while it plays), controls and HUD off while it plays;
	/// its end is told to the starter.</summary>
	static CutsceneManager Cutscene(string name, GameObject starter)
	{
		GameObject go = Obj(name);
		go.AddComponent<Animation>().clip = new AnimationClip { name = name, length = 5 };
		CutsceneManager cutscene = go.AddComponent<CutsceneManager>();
		cutscene.disableControls = true;
		cutscene.cutsceneStarter = starter;
		cutscene.cutsceneCameras = new[] { Obj<Camera>("CutsceneCamera", go.transform) };
		cutscene.cutsceneCameras[0].tag = "MainCamera";
		cutscene.cutsceneCameras[0].gameObject.SetActive(false);
		return cutscene;
	}

	/// <summary>A hidden tutorial slide whose text is a translation code (not under the HUD, which the slides hide).</summary>
	static Transform Slide(string name, Transform parent, string code)
	{
		Transform slide = Obj(name, parent).transform;
		Caption("Text", slide, code);
		slide.gameObject.SetActive(false);
		return slide;
	}
}
