// Cutscenes, doors and gates, the tutorial, level triggers and pickups, battle cameras, run through scene 1
// as the host builds it: the player is put on a set piece, keys go in, frames run.
using System.Linq;
using UnityEngine;
using Xunit;

public class DoorTests
{
	static GameObject Player { get { return LevelControl.player; } }

	static GameObject Find(string name) { return GameObject.Find(name); }

	static float Yaw(string name) { return Find(name).transform.localEulerAngles.y; }

	/// <summary>
	/// Runs enough frames of 0.02 s to cover the given time. The added frame makes up for what the
	/// int cast cuts off, so Run(1) runs 50 or 51 frames and never less than the second asked for.
	/// </summary>
	static void Run(float seconds) { Engine.Frames((int)(seconds / 0.02f) + 1); }

	/// <summary>
	/// Saved prefs are cleared before the load so that values set by an earlier test, such as
	/// DryStart from a boss death, can't change how the scene starts. The frame lets the new
	/// scene's objects run once before the first assertion.
	/// </summary>
	static void Level()
	{
		Engine.ResetPrefs();
		Scenes.Load(1);
		Engine.Frame();
	}

	static void Key(string key)
	{
		// One frame after the press lets the scene handle the key before the caller asserts
		// anything.
		Engine.Press(key);
		Engine.Frame();
	}

	/// <summary>The player steps into the named object's place.</summary>
	static void Walk(string name)
	{
		Player.transform.position = Find(name).transform.position;
		Engine.Frame();
	}

	/// <summary>The player stands a metre before the named object, facing it, and presses the key.</summary>
	static void Use(string name, string key = "f")
	{
		// Standing 1 m back along z with the identity rotation faces the player along +z, towards
		// the object. No frame follows the press, so the caller's Run handles it.
		Player.transform.position = Find(name).transform.position - new Vector3(0, 0, 1);
		Player.transform.rotation = Quaternion.identity;
		Engine.Frame();
		Engine.Press(key);
	}

	[Fact]
	public void ATriggeredCutsceneIsSkippedAndMovesThePlayerAndTheBossDeathLoadsTheNextLevel()
	{
		Level();
		// The volume is captured before the cutscene so the test can check that the music dips
		// while it plays and comes back to this value afterwards.
		float volume = MusicPlayer.aud.volume;
		CutsceneManager intro = Find("IntroCutscene").GetComponent<CutsceneManager>();
		Walk("IntroTrigger");
		// Entering the trigger starts the cutscene. Player motion, the GUI and the player camera
		// go off, and the first cutscene camera comes on.
		Assert.False(LevelControl.playerStateMachine.motion.enabled);
		Assert.False(LevelControl.guiHolder.gameObject.activeSelf);
		Assert.True(intro.cutsceneCameras[0].gameObject.activeSelf);
		Assert.False(LevelControl.playerCamera.gameObject.activeSelf);
		Run(1);
		Assert.True(MusicPlayer.aud.volume < volume);
		// SendMessage calls the same methods that the clip's events would call, so the effects can
		// be checked without playing the animation.
		intro.SendMessage("TurnLightOn", 0); // the clip's events
		intro.SendMessage("GenerateBlood", 0);
		Assert.True(intro.GetComponent<CutsceneEffects>().actorMuzzles[0].muzzleLight.enabled);
		Assert.Contains(Engine.objects, g => g.name == "BloodOrigin(Clone)");
		Run(0.1f);
		// The muzzle light turned on by the event goes off again within 0.1 s.
		Assert.False(intro.GetComponent<CutsceneEffects>().actorMuzzles[0].muzzleLight.enabled);
		Key("space");
		// Unity's overloaded == reports a destroyed component as null, which is how this checks
		// that skipping removed the cutscene.
		Assert.True(intro == null);
		Assert.True(LevelControl.playerStateMachine.motion.enabled);
		Assert.True(LevelControl.guiHolder.gameObject.activeSelf);
		Assert.True(LevelControl.playerCamera.gameObject.activeSelf);
		Assert.Equal(Find("IntroExit").transform.position, Player.transform.position);
		// Skipping must leave the player standing upright, within 1 degree of world up. The
		// rotation is shown in the failure message.
		Assert.True(Vector3.Angle(Vector3.up, Player.transform.up) < 1, "upright: " + Player.transform.eulerAngles);
		Run(2.5f);
		// After 2.5 s the music must be back at the captured volume, to two decimal places.
		Assert.Equal(volume, MusicPlayer.aud.volume, 2);

		Walk("WalkIn");
		// The WalkIn trigger removes itself, adds the HARMLESS objective and hides the GUI until
		// space is pressed.
		Assert.Null(Find("WalkIn"));
		Assert.Contains("HARMLESS", Objectives());
		Assert.False(LevelControl.guiHolder.gameObject.activeSelf);
		Key("space");

		Walk("HelloThere");
		// GameObject.Find returns null for an inactive object, and the GameObject's bool
		// conversion turns that into false. The boss door therefore shows only after space
		// dismisses the greeting.
		Assert.False(Find("BossDoor"));
		Key("space");
		Assert.True(Find("BossDoor"));
		// The boss is picked by its spawn position so that no other Michrutka object can match.
		// Single fails if there are none or several.
		GameObject boss = Engine.objects.Single(g => g.name.StartsWith("Michrutka") && g.transform.position == Find("BossSpawn").transform.position);
		Engine.Frame();
		boss.SendMessage("Kill");
		// 4.5 s after the kill, the end cutscene's camera is live. Skipping it sets DryStart to 1,
		// and scene 2 is loaded 2 s later.
		Run(4.5f);
		Assert.True(Find("EndCutscene").GetComponent<CutsceneManager>().cutsceneCameras[0].gameObject.activeSelf);
		Key("space");
		Assert.Equal(1, PlayerPrefs.GetInt("DryStart"));
		Run(2);
		Assert.Equal(2, Application.loadedLevel);
		Assert.DoesNotContain(Engine.Log, l => l.StartsWith("Error"));
	}

	[Fact]
	public void DoorsOpenByTheirActionTriggerKnifeAndLockAndACellDoorCloses()
	{
		Level();
		Use("DoorSwitch");
		Run(1.2f);
		// Yaw is compared to one decimal place: 110 means open and 0 means shut.
		Assert.Equal(110, Yaw("RemoteDoor"), 1);
		Use("MainGatesSwitch");
		Run(1.2f);
		Assert.Equal(110, Yaw("MainGates"), 1);
		Walk("GatesTrigger");
		Run(0.6f);
		Assert.Equal(110, Yaw("SideGates"), 1);
		// The lock is used with mouse 0 instead of f, and it is gone once the cell opens.
		Use("CellLock", "mouse 0");
		Run(1.2f);
		Assert.Equal(110, Yaw("KnifeCell"), 1);
		Assert.Null(Find("CellLock"));
		// Hurt passes the damage as the fourth DamageParams argument, so these are three hits of
		// 10. Together they open both halves of the locked door.
		for (int i = 0; i < 3; i++)
			Find("LockBody").GetComponent<DamageReciever>().GetDamage(new DamageParams(Player.transform, Vector3.zero, 1, 10));
		Run(0.6f);
		Assert.Equal(110, Yaw("LockedDoorL"), 1);
		Assert.Equal(110, Yaw("LockedDoorR"), 1);

		// The power switch opens the ward door for its cutscene and closes it after; the gates'
		// switch, unpowered then, opens the gates and the cell.
		Use("GatesSwitch");
		Run(0.6f);
		Key("space");
		Run(0.6f);
		// The gates' first use comes before the power switch, so the gates stay shut.
		Assert.Equal(0, Yaw("HospitalGates"), 1);
		Use("PowerSwitch");
		Run(0.6f);
		Assert.Equal(110, Yaw("WardDoor"), 1);
		Key("space");
		Run(0.6f);
		Assert.Equal(0, Yaw("WardDoor"), 1);
		Use("GatesSwitch");
		Run(0.6f);
		Key("space");
		Run(0.6f);
		Assert.Equal(110, Yaw("HospitalGates"), 1);
		Assert.Equal(110, Yaw("HospitalCell"), 1);
		Assert.DoesNotContain(Engine.Log, l => l.StartsWith("Error"));
	}

	[Fact]
	public void TheTutorialShowsEachSlideForItsTimeAndGivesThePistolHealthPackAndAmmo()
	{
		Level();
		WeaponController weapons = LevelControl.playerWeapon;
		Transform aim = Find("Tutorial").transform.Find("AimWalkSlide");
		// An enemy standing at the tutorial's start must not start it, which the still-allowed
		// pause shows. The enemy is then removed so it can't interfere with the player's walk.
		GameObject enemy = (GameObject)Object.Instantiate(Resources.Load("Prefabs/Enemies/Neutral/SquareHead"), Find("TutorialStart").transform.position, Quaternion.identity);
		Engine.Frame();
		Assert.True(LevelControl.allowPause); // not started by an enemy
		Object.Destroy(enemy);
		Walk("TutorialStart");
		// Entering the tutorial hides the current weapon, sets health to 75 and blocks the pause
		// menu.
		Assert.False(weapons.weapons[weapons.currentWeapon].gameObject.activeSelf);
		Assert.Equal(75, LevelControl.playerDamage.health);
		Assert.False(LevelControl.allowPause);
		Run(1.1f);
		Assert.True(aim.gameObject.activeSelf);
		Assert.False(LevelControl.guiHolder.gameObject.activeSelf);
		// The aim slide shows from about 1 s until about 5 s in. While it shows, the GUI and pause
		// stay off; both come back once it closes.
		Run(4.1f);
		Assert.False(aim.gameObject.activeSelf);
		Assert.True(LevelControl.guiHolder.gameObject.activeSelf);
		Assert.True(LevelControl.allowPause);

		Use("TutorialPistol");
		Run(1.1f);
		Assert.True(Find("Tutorial").transform.Find("PistolSlide").gameObject.activeSelf);
		Assert.Null(Find("TutorialPistol"));
		Walk("TutorialHealthPack");
		// Walking onto the health pack stores it, and its slide follows about a second later.
		Assert.Equal(1, weapons.gotHealthPack);
		Run(1.1f);
		Assert.True(Find("Tutorial").transform.Find("HealthSlide").gameObject.activeSelf);
		int ammo = weapons.mm42;
		Use("TutorialAmmo");
		Run(0.7f);
		// The tutorial ammo adds 15 rounds to mm42, the same as the level pickup below.
		Assert.Equal(ammo + 15, weapons.mm42);
		Assert.DoesNotContain(Engine.Log, l => l.StartsWith("Error"));
	}

	[Fact]
	public void LevelTriggersAndPickupsActWhenThePlayerComes()
	{
		Level();
		Assert.False(Find("HiddenMesh").GetComponent<MeshRenderer>().enabled);
		// This calls the animation event's method directly.
		Find("SoundPlayer").SendMessage("PlaySound"); // an animation event
		Assert.True(Find("SoundPlayer").GetComponent<AudioSource>().isPlaying);

		Walk("Activator");
		Assert.True(Find("ShownByActivator"));
		Assert.False(Find("HiddenByActivator"));
		int ammo = LevelControl.playerWeapon.mm42;
		Walk("PistolAmmo");
		// The second frame gives the pickup time to add its ammo and remove itself.
		Engine.Frame();
		Assert.Equal(ammo + 15, LevelControl.playerWeapon.mm42);
		Assert.Null(Find("PistolAmmo"));
		Vector3 onTrack = Find("TrackTrigger").transform.position;
		Walk("TrackTrigger");
		Run(0.5f);
		// Within 0.5 s the track trigger carries the player more than 1 m along x from where it
		// stands.
		Assert.True(Player.transform.position.x > onTrack.x + 1);

		// The weapon is hidden first so that the trigger's reveal can be seen.
		LevelControl.playerWeapon.weapons[LevelControl.playerWeapon.currentWeapon].gameObject.SetActive(false);
		Walk("RevealWeapon");
		Assert.True(LevelControl.playerWeapon.weapons[LevelControl.playerWeapon.currentWeapon].gameObject.activeSelf);

		int grenades = LevelControl.playerWeapon.grenades;
		Use("TripWire");
		Run(1);
		// Using the trip wire costs one grenade and makes the wire visible.
		Assert.Equal(grenades - 1, LevelControl.playerWeapon.grenades);
		Assert.True(Find("TripWire").GetComponent<MeshRenderer>().enabled);
		Transform bug = Scenes.Obj("Bug", null, 11).transform;
		bug.gameObject.AddComponent<BoxCollider>();
		// A collider and a gravity-free rigidbody keep the body where it is put, inside the wire.
		// Touching it then hides the wire and moves it to layer 10.
		bug.gameObject.AddComponent<Rigidbody>().useGravity = false;
		bug.position = Find("TripWire").transform.position;
		Engine.Frame();
		Assert.False(Find("TripWire").GetComponent<MeshRenderer>().enabled);
		Assert.Equal(10, Find("TripWire").layer);

		GameObject enemy = (GameObject)Object.Instantiate(Resources.Load("Prefabs/Enemies/Neutral/SquareHead"), Find("KillingWood").transform.position, Quaternion.identity);
		// The killing wood kills an enemy placed on it within two frames, and it kills the player
		// on contact.
		Engine.Frames(2);
		Assert.True(enemy.GetComponent<MainDamageReciever>().dead);
		Walk("KillingWood");
		Assert.True(LevelControl.playerDamage.dead);
		Assert.DoesNotContain(Engine.Log, l => l.StartsWith("Error"));
	}

	[Fact]
	public void BattleCamerasMoveOnAfterTheirHoldTimeSkipADeadFighterAndGiveWayToTheTopCamera()
	{
		Level();
		AiBattleControl battle = Find("BattleControl").GetComponent<AiBattleControl>();
		GameObject[] cameras = battle.camerasInScene;
		Run(9.9f);
		// Between 9.9 s and 10.1 s the first battle camera hands over to the second.
		Assert.True(cameras[0].activeSelf);
		Run(0.2f);
		Assert.False(cameras[0].activeSelf);
		Assert.True(cameras[1].activeSelf);
		// The third camera's fighter dies, so when the second camera's time runs out the turn
		// skips the third camera and goes back to the first.
		Fall(cameras[2]);
		Run(battle.cameraTime + 0.1f);
		Assert.True(cameras[0].activeSelf); // the dead one's camera passed
		Run(battle.cameraTime + 0.1f);
		Run(battle.cameraTime + 0.1f);
		Assert.True(cameras[0].activeSelf); // passed again: the count starts over at each live camera
		Fall(cameras[1]);
		Run(battle.cameraTime + 0.1f);
		// With the fighters of cameras 1 and 2 both down, the top camera takes over and every
		// battle camera is off.
		Assert.True(Find("TopCamera"));
		Assert.All(cameras, c => Assert.False(c.activeSelf));
		Assert.DoesNotContain(Engine.Log, l => l.StartsWith("Error"));
	}

	/// <summary>The camera's fighter dies out of the others' earshot (a death startles those near, who may fight on).</summary>
	static void Fall(GameObject camera)
	{
		// The root is moved because the camera sits under its fighter. Moving 100 m along z keeps
		// the death away from the other fighters.
		camera.transform.root.position += new Vector3(0, 0, 100);
		camera.transform.root.SendMessage("Kill");
	}

	static string[] Objectives()
	{
		Transform list = LevelControl.gameGui.objectivesScroll;
		// Returns the objective codes in the order of the scroll's children.
		return Enumerable.Range(0, list.childCount).Select(i => list.GetChild(i).GetComponent<ObjectiveItem>().objectiveCode).ToArray();
	}

	/// <summary>Picks the battery up, carries it onto the place or zone and puts it there.</summary>
	static void Carry(GameObject battery, Component to)
	{
		Player.transform.position = battery.transform.position - new Vector3(0, 0, 1);
		// The frame places the player before f is pressed. 1.1 s lets the pick-up and the put-down
		// finish before the next step.
		Engine.Frame();
		Key("f");
		Run(1.1f);
		Player.transform.position = to.transform.position;
		Engine.Frame();
		Key("f");
		Run(1.1f);
	}

	[Fact]
	public void TheStreetsGatesOpenWithTwoBatteriesInstalledNotOneTwiceAndADroppedBatteryBreaksTheFloor()
	{
		Level();
		StreetsSector4OpenGates power = Find("StreetsSwitch").GetComponent<StreetsSector4OpenGates>();
		GameObject[] batteries = power.objectsToActivate;
		// The battery places are collected from every scene object, in Engine.objects order, which
		// gives places[0] and places[1].
		BatteryPlace[] places = Engine.objects.Select(g => g.GetComponent<BatteryPlace>()).Where(p => p).ToArray();
		Use("StreetsSwitch");
		Run(0.6f);
		// The first use of the unpowered switch leaves FINDBATTERIES as the only objective, and
		// both batteries appear.
		Assert.Equal(new[] { "FINDBATTERIES" }, Objectives());
		Assert.True(batteries[0].activeSelf && batteries[1].activeSelf);
		Carry(batteries[0], places[0]);
		Assert.Equal(places[0].transform.position, batteries[0].transform.position);
		Assert.Contains("ONEMOREBATTERY", Objectives());
		Carry(batteries[0], places[0]); // taken out and put back: still one
		Assert.False(power.isActive);
		// Only a second battery in the other place powers the switch and replaces the objectives
		// with OPENTHEGATES.
		Carry(batteries[1], places[1]);
		Assert.True(power.isActive);
		Assert.Equal(new[] { "OPENTHEGATES" }, Objectives());
		Use("StreetsSwitch");
		Run(1.2f);
		Assert.Equal(110, Yaw("StreetsGates"), 1);

		// Putting a battery down in the drop zone breaks the floor, which then no longer exists.
		Carry(batteries[1], Find("DropZone").transform);
		Assert.Null(Find("BreakableFloor"));
		Assert.DoesNotContain(Engine.Log, l => l.StartsWith("Error"));
	}

	[Fact]
	public void ADoorTurnedMidwaySwingsBackFromWhereItIsAndTheAlphaEndRestartsTheLevel()
	{
		Level();
		GameObject gates = Find("SideGates");
		gates.SendMessage("OpenSectorDoor");
		Run(0.25f);
		float midway = Yaw("SideGates");
		// A quarter second after opening starts, the door is part of the way through its 110°
		// swing.
		Assert.InRange(midway, 40, 70);
		gates.SendMessage("CloseDoor");
		Engine.Frame();
		// After one frame the close has started from where the door stood. It has moved back by no
		// more than 10°, and it has not jumped to 0.
		Assert.InRange(Yaw("SideGates"), midway - 10, midway);
		Run(0.6f);
		Assert.Equal(0, Yaw("SideGates"), 1);
		gates.SendMessage("OpenSectorDoor");
		Run(0.25f);
		gates.GetComponent<SectorDoor>().CloseDoorFast(); // as the sawmill ambush shuts the player in
		// CloseDoorFast shuts the door at once, and the door stays shut as the opening would have
		// gone on.
		Assert.Equal(0, Yaw("SideGates"), 1);
		Run(0.6f);
		Assert.Equal(0, Yaw("SideGates"), 1);

		Walk("AlphaEnd");
		// The alpha end takes away the player's control and the GUI.
		Assert.False(LevelControl.playerStateMachine.motion.enabled);
		Assert.False(LevelControl.guiHolder.gameObject.activeSelf);
		GameObject trigger = Find("IntroTrigger");
		Run(4.5f);
		Assert.True(trigger);
		Run(2);
		// The old intro trigger survives 4.5 s and is gone by 6.5 s, while a new one exists: the
		// level has reloaded.
		Assert.True(trigger == null);
		Assert.True(Find("IntroTrigger"));
		Assert.DoesNotContain(Engine.Log, l => l.StartsWith("Error"));
	}
}
