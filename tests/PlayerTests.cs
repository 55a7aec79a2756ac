// The player in the host's story level: moving and looking, his actions, the guns,
// damage and death; then the rules under them (touch and gamepad input, the knife's reach, actions
// while the state is locked).
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Exercises the player in scene 1 (Level) and in the arena of scene 2 (Arena). Both helpers fill
/// the shared static fields weapons, state and player from LevelControl, so every test calls one of
/// them before touching those fields. Input goes through the host's Engine as held keys, axes and
/// touches, and frames are counted out so that timed actions (reload, stab, regeneration, door)
/// finish before the asserts. Dummy adds a still enemy for damage checks, and Shoot sends GetDamage
/// straight to the player from a chosen bearing.
/// </summary>
public class PlayerTests
{
	/// <summary>
	/// Static state shared by all helpers and tests; whichever of Level or Arena ran last sets it.
	/// </summary>
	static WeaponController weapons;
	static PlayerStateMachine state;
	static Transform player;

	/// <summary>Scene 1 with the enemies it starts with asleep: none hears the shots or sees the player.</summary>
	static void Level()
	{
		EnemyTests.Level();
		Engine.Frame();
		weapons = LevelControl.playerWeapon;
		state = LevelControl.playerStateMachine;
		player = LevelControl.player.transform;
	}

	/// <summary>
	/// Runs the key for the given number of frames, then one more frame so the release is seen.
	/// Keep("g", 10) therefore costs 11 frames.
	/// </summary>
	static void Keep(string key, int frames)
	{
		Engine.Hold(key);
		Engine.Frames(frames);
		Engine.Release(key);
		Engine.Frame();
	}

	/// <summary>
	/// Reads the component from whichever slot is selected. It yields null if that weapon has no T.
	/// </summary>
	static T Held<T>() where T : Component { return weapons.weapons[weapons.currentWeapon].GetComponent<T>(); }

	/// <summary>A SquareHead standing still (its mind off after its Start) facing +z, as the player starts.</summary>
	static MainDamageReciever Dummy(Vector3 at)
	{
		GameObject e = (GameObject)Object.Instantiate(Resources.Load("Prefabs/Enemies/" + Scenes.EnemyPaths[0]), at, Quaternion.identity);
		// The frame comes before disabling because a MonoBehaviour disabled before its first frame
		// would not run Start. Turning the NavMeshAgent off as well stops the agent from driving
		// the transform, which the tests then move by hand.
		Engine.Frame();
		e.GetComponent<SquareHead>().enabled = false;
		e.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;
		return e.GetComponent<MainDamageReciever>();
	}

	[Fact]
	public void MoveKeyWalksWithStepsAndTheMouseTurnsTheView()
	{
		Level();
		AudioSource audio = player.GetComponent<AudioSource>();
		MotorMotionInput motion = player.GetComponent<MotorMotionInput>();
		// Fifty frames of "d" must carry the player past x = 3 and play at least one clip named
		// with Step.
		Keep("d", 50);
		Assert.True(player.position.x > 3, "walked right: " + player.position);
		Assert.Contains(audio.played, c => c.name.Contains("Step"));
		float yaw = motion.cameraVector.x;
		Engine.SetAxis("Mouse X", 10);
		Engine.Frame();
		Engine.SetAxis("Mouse X", 0);
		Engine.Frames(20);
		// One frame of axis 10 adds exactly 10 × viewSensivity to the yaw. The 20 idle frames show
		// that nothing more is added once the axis is back at 0.
		Assert.Equal(yaw + 10 * state.joystick.viewSensivity, motion.cameraVector.x, 3);
		// The camera holder's world yaw follows cameraVector.x to one decimal.
		Assert.Equal(motion.cameraVector.x, MotorMotionInput.cameraHolder.eulerAngles.y, 1);
	}

	[Fact]
	public void PlayerReloadsSwitchesStabsThrowsHealsAndOpensADoor()
	{
		Level();
		Mp5 mp5 = Held<Mp5>();
		// Aim (mouse 1) is held around the burst, so these shots are aimed fire.
		Engine.Hold("mouse 1");
		Keep("mouse 0", 20);
		Engine.Release("mouse 1");
		Assert.True(mp5.bulletsInMag < 30);
		Engine.Press("r");
		Engine.Frames(40);
		Assert.Equal(30, mp5.bulletsInMag);
		Assert.Equal(weapons.bullets - 30, mp5.totalBulletsOfType);

		// "q" selects slot 0, the same slot the stab in the knife test switches to. The Mp5 is
		// re-parented to backHolder.
		Engine.Press("q");
		Engine.Frames(3);
		Assert.Equal(0, weapons.currentWeapon);
		Assert.Same(weapons.backHolder, mp5.transform.parent); // holstered on the back

		// A distance of 1.2 ahead is inside the reach that the knife test accepts; 2.5 is rejected
		// there.
		MainDamageReciever enemy = Dummy(player.position + new Vector3(0, 0, 1.2f));
		Engine.Press("mouse 0");
		Engine.Frames(80);
		Assert.True(enemy.dead);
		Assert.False(state.lockedState);

		// The level starts with two grenades, as the knife test shows, so one throw leaves 1. The
		// 80 frames that follow give the fuse time to spawn the explosion.
		Keep("g", 10);
		Assert.Equal(1, weapons.grenades);
		Engine.Frames(80);
		Assert.NotNull(GameObject.Find("GrenadeExplosion(Clone)"));

		// One pack is added and then used: health goes from 40 to 100 and the pack count to 0.
		weapons.AddHealthPack();
		LevelControl.playerDamage.health = 40;
		Engine.Press("h");
		Engine.Frames(3);
		Assert.Equal(0, weapons.gotHealthPack);
		Assert.Equal(100, LevelControl.playerDamage.health);
		Engine.Frames(60);

		RemoteDoorControl door = GameObject.Find("DoorSwitch").GetComponent<RemoteDoorControl>();
		// Standing 1.8 in front of the switch, two frames are enough to light the action button.
		player.position = door.transform.position - new Vector3(0, 0, 1.8f);
		Engine.Frames(2);
		Assert.True(weapons.actionButtonIsActive);
		Engine.Press("f");
		Engine.Frames(60);
		// The door's local yaw must reach limitAngle to the nearest degree. Control comes back
		// afterwards.
		Assert.Equal(door.limitAngle, door.doorTransform.localEulerAngles.y, 0);
		Assert.True(state.charMot.canControl);
	}

	/// <summary>
	/// Reads a public int field by reflection, so one loop can handle gun classes of different
	/// types. It throws if the field is missing, not public, or not an int.
	/// </summary>
	static int Field(Component gun, string name) { return (int)gun.GetType().GetField(name).GetValue(gun); }

	/// <summary>
	/// The order mm42, bullets, shells is the index used by the pool table in the store test.
	/// </summary>
	static int[] Pools() { return new[] { weapons.mm42, weapons.bullets, weapons.shells }; }

	/// <summary>Scene 2 with no waves: the player holds the USP and buys the rest in the store.</summary>
	static void Arena()
	{
		Engine.ResetPrefs();
		ArenaTests.Arena(false);
		Engine.Frame();
		weapons = LevelControl.playerWeapon;
		state = LevelControl.playerStateMachine;
		player = LevelControl.player.transform;
	}

	[Fact]
	public void EachGunBoughtInTheStoreHolesTheWallHitsFromItsOwnPoolEmptiesItsMagazineAndReloads()
	{
		Arena();
		// The target is parked at y -100, out of the first shot's path, so that shot must hit the
		// wall. Its health is made huge so that eight emptied magazines never kill it.
		MainDamageReciever target = Dummy(new Vector3(0, -100, 0));
		target.health = 100000;
		string[] labels = { "Colt", "USP", "Mp5", "Tompson", "DoubleGun", "Spas12", "ScarL", "MicroUZI" };
		string[] scripts = { "ColtMK5", "USP", "Mp5", "Tompson", "DoubleGun", "Spas12", "ScarL", "MicroUZI" };
		int[] pool = { 0, 0, 1, 1, 2, 2, 1, 0 }; // mm42, bullets, shells
		for (int i = 0; i < labels.Length; i++)
		{
			string name = scripts[i];
			// All three pools are set to the same 4 before each purchase, so the only pool that
			// changes while firing identifies the gun's ammo type.
			weapons.mm42 = weapons.bullets = weapons.shells = 4;
			ArenaTests.Buy(i == 0 ? "WeaponSlot1" : "WeaponSlot2", labels[i]); // the USP is bought back once the Colt takes its slot
			Component gun = weapons.weapons[weapons.currentWeapon].GetComponent(name);
			Assert.NotNull(gun);
			Engine.Press("joystick button 9"); // the view back level after the last gun's recoil
			Engine.Frame();
			Engine.Hold("mouse 1");
			Engine.Frames(15);
			int hole = LevelControl.objPools.lastHoleId;
			Engine.Press("mouse 0");
			Engine.Frames(2);
			// The single aimed shot must advance lastHoleId. The hole at the earlier id must then
			// sit at z 3.5 to one decimal.
			Assert.NotEqual(hole, LevelControl.objPools.lastHoleId);
			Assert.Equal(3.5f, LevelControl.objPools.wallHoles[hole].transform.position.z, 1);
			Transform cam = MotorMotionInput.cameraObject;
			// The target is placed three units along the view line and lowered 1.35, into the path
			// of the following burst.
			target.transform.position = cam.position + cam.forward * 3 - new Vector3(0, 1.35f, 0);
			float health = target.health;
			int[] before = Pools();
			Engine.Hold("mouse 0");
			// The 150-frame cap ends the loop for a gun that never empties, so the failure comes
			// at the asserts below instead of hanging.
			for (int f = 0; f < 150 && Field(gun, "bulletsInMag") > 0; f++) Engine.Frame();
			Engine.Release("mouse 0");
			Engine.Release("mouse 1");
			Engine.Frame();
			Assert.True(target.health < health, name + " hits");
			Assert.Equal(0, Field(gun, "bulletsInMag"));
			// The indices whose pool value changed must be exactly the gun's own. For example,
			// Spas12 (i = 5) maps to 2, so only shells may move.
			Assert.Equal(new[] { pool[i] }, Enumerable.Range(0, 3).Where(k => Pools()[k] != before[k]));
			target.transform.position = new Vector3(0, -100, 0);
			weapons.AddMm42(5);
			weapons.AddBullets(5);
			weapons.AddShells(5);
			Engine.Press("r");
			Engine.Frames(40);
			// After adding 5 to each pool, the reload must hold min(5, magazineSize): a 30-round
			// magazine ends with 5.
			Assert.Equal(Mathf.Min(5, Field(gun, "magazineSize")), Field(gun, "bulletsInMag"));
		}
		Assert.DoesNotContain(Engine.Log, l => l.StartsWith("Error"));
	}

	[Fact]
	public void AmmoOnTheFloorAndAPooledDropGiveAmmoOnce()
	{
		Level();
		int bullets = weapons.bullets, mm42 = weapons.mm42;
		player.position = new Vector3(-2, 0, 0);
		Engine.Frames(10);
		// The box at (-2, 0, 0) gives 15 bullets; the one at (-2, 0, -2) gives 15 mm42. After both
		// pickups, no AmmoBox remains.
		Assert.Equal(bullets + 15, weapons.bullets);
		player.position = new Vector3(-2, 0, -2);
		Engine.Frames(10);
		Assert.Equal(mm42 + 15, weapons.mm42);
		Assert.Null(GameObject.Find("AmmoBox"));
		LevelControl.objPools.DropWeapon(3, new Vector3(2, 0.1f, -2)); // a pooled Tompson, renewed
		player.position = new Vector3(2, 0, -2);
		Engine.Frames(10);
		// The Tompson, which draws on bullets, adds 8 on top of the earlier 15.
		Assert.Equal(bullets + 15 + 8, weapons.bullets);
		LevelControl.objPools.DropWeapon(4, new Vector3(2, 0.1f, 2));
		// The DoubleGun drop is found among the pooled doubleGuns at y 0.2, although it was asked
		// for at y 0.1.
		Assert.Contains(LevelControl.objPools.doubleGuns, g => Vector3.Distance(g.transform.position, new Vector3(2, 0.2f, 2)) < 0.01f);
	}

	/// <summary>A shot of the given damage at the player from a shooter at the given bearing off the camera's view.</summary>
	static void Shoot(float damage, float bearing)
	{
		Transform cam = MotorMotionInput.cameraObject;
		Transform shooter = new GameObject("Shooter").transform;
		// The shooter stands 5 units from the camera, turned by the bearing about the vertical
		// axis. A bearing of 0 is straight ahead and 180 is behind.
		shooter.position = cam.position + Quaternion.Euler(0, bearing, 0) * cam.forward * 5;
		player.gameObject.SendMessage("GetDamage", new DamageParams(shooter, player.position, 10, damage));
	}

	[Fact]
	public void DamageDependsOnTheAngleRegeneratesHoldsAtCriticalAndKills()
	{
		Level();
		PlayerDamageReciever damage = LevelControl.playerDamage;
		// A shot of 20 from the front takes 20 (100 to 80). From 90° it takes 10 (80 to 70), and
		// from 180° it takes nothing.
		Shoot(20, 0);
		Assert.Equal(80, damage.health, 1);
		Assert.True(player.GetComponent<Animation>()["GetHit0"].enabled);
		Shoot(20, 90);
		Assert.Equal(70, damage.health, 1);
		Shoot(20, 180);
		Assert.Equal(70, damage.health, 1);
		Shoot(60, 0);
		Engine.Frames(90);
		// After 60 from the front, health is 10. It stays at 10 for 90 frames, then regenerates
		// above 11 but stays below restoreHealthUpon.
		Assert.Equal(10, damage.health, 1);
		Engine.Frames(60);
		Assert.True(damage.health > 11 && damage.health < damage.restoreHealthUpon);
		Shoot(50, 0);
		// A hit that would kill instead sets health to critHealth and enters criticalDamageMode. A
		// second hit leaves health there.
		Assert.Equal(damage.critHealth, damage.health);
		Assert.True(damage.criticalDamageMode);
		Shoot(50, 0);
		Assert.Equal(damage.critHealth, damage.health);
		Engine.Frames(110);
		// After 110 frames the next 50 kills. The joystick is disabled at once, and the death
		// panel appears within another 110 frames.
		Shoot(50, 0);
		Assert.True(damage.dead);
		Assert.False(state.joystick.enabled);
		Engine.Frames(110);
		Assert.True(GameObject.Find("/_global/Menu Canvas/DeathPanel").activeSelf);
	}

	[Fact]
	public void ActionsWorkWhileTheStateIsLockedInTheClosetAndCarryingABattery()
	{
		Level();
		HideInCloset closet = GameObject.Find("Closet").GetComponent<HideInCloset>();
		player.position = closet.transform.position - new Vector3(0, 0, 1.2f);
		Engine.Frames(2);
		Engine.Press("f");
		Engine.Frames(70);
		// Inside the closet the state is semi-locked and movement is off. Pressing "f" again must
		// clear every lock and restore the Player tag.
		Assert.True(closet.occupied && state.semiLockedState && !state.charMot.canControl);
		Assert.Equal("Untagged", player.tag); // hidden: no enemy sees the closet
		Engine.Press("f");
		Engine.Frames(70);
		Assert.False(closet.occupied || state.semiLockedState || state.lockedState);
		Assert.True(state.charMot.canControl);
		Assert.Equal("Player", player.tag);

		// The battery is reached through the gate switch's objectsToActivate list. SetActive turns
		// it on so it can be picked up.
		Battery battery = GameObject.Find("StreetsSwitch").GetComponent<StreetsSector4OpenGates>().objectsToActivate[0].GetComponent<Battery>();
		battery.gameObject.SetActive(true);
		player.position = battery.transform.position + new Vector3(0, 0, 1.5f);
		Engine.Frames(2);
		Engine.Press("f");
		Engine.Frames(60);
		Assert.Equal(weapons.handTransform, battery.transform.parent);
		BatteryPlace place = GameObject.Find("BatteryPlace").GetComponent<BatteryPlace>();
		player.position = place.transform.position + new Vector3(0, 0, 1.5f);
		Engine.Frames(2);
		Engine.Press("f");
		Engine.Frames(60);
		// Placing the battery unparents it, snaps it to the place's position, sets powerGiven and
		// leaves no lock.
		Assert.Null(battery.transform.parent);
		Assert.Equal(place.transform.position, battery.transform.position);
		Assert.True(place.powerGiven);
		Assert.False(state.lockedState || state.semiLockedState);
	}

	static Vector2 Middle(string control)
	{
		// Gives the centre of the control's pixelInset in screen pixels; the Touch calls use these
		// coordinates.
		Rect r = GameObject.Find(control).GetComponent<GUITexture>().pixelInset;
		return new Vector2(r.x + r.width / 2, r.y + r.height / 2);
	}

	static void Tap(int finger, Vector2 at, int frames)
	{
		Engine.Touch(finger, at.x, at.y);
		Engine.Frames(frames);
		Engine.Lift(finger);
		Engine.Frames(2);
	}

	[Fact]
	public void TouchMovesLooksAimsFiresOnReleaseAndThrows()
	{
		Level();
		Vector2 stick = Middle("JoystickFrame");
		// A touch 100 pixels above the stick's centre walks the player forward, past z 1.5 in 30
		// frames. After the lift, joystickData reads zero.
		Engine.Touch(1, stick.x, stick.y + 100);
		Engine.Frames(30);
		Assert.True(player.position.z > 1.5f, "walked ahead: " + player.position);
		Engine.Lift(1);
		Engine.Frames(2);
		Assert.Equal(0, state.joystick.joystickData.magnitude);

		float yaw = state.motion.cameraVector.x;
		Engine.Touch(2, 500, 600);
		Engine.Frame();
		// A 30-pixel drag between frames on a spot away from the buttons must turn the view by
		// more than 5 degrees.
		Engine.Touch(2, 530, 600);
		Engine.Frames(2);
		Assert.True(state.motion.cameraVector.x > yaw + 5);
		Engine.Lift(2);

		Mp5 mp5 = Held<Mp5>();
		Engine.Touch(3, Middle("AimButton").x, Middle("AimButton").y);
		Engine.Frames(10);
		Assert.True(state.aimed);
		// Holding the aim button only aims. Lifting it fires one round (30 to 29) and drops the
		// aim.
		Assert.Equal(30, mp5.bulletsInMag);
		Engine.Lift(3);
		Engine.Frames(2);
		Assert.Equal(29, mp5.bulletsInMag);
		Assert.False(state.aimed);

		// A tap on the grenade button throws one of the two, leaving 1.
		Tap(4, Middle("GrenadeButton"), 10);
		Assert.Equal(1, weapons.grenades);
	}

	[Fact]
	public void GamepadLooksAimsFiresReloadsAndSwitches()
	{
		Level();
		Mp5 mp5 = Held<Mp5>();
		float yaw = state.motion.cameraVector.x;
		Engine.SetAxis("Joystick Look X", 1);
		Engine.Frames(5);
		Engine.SetAxis("Joystick Look X", 0);
		// Five frames at full axis add 5 × viewSensivity to the yaw.
		Assert.Equal(yaw + 5 * state.joystick.viewSensivity, state.motion.cameraVector.x, 3);
		Engine.Hold("joystick button 5");
		Engine.Frames(10);
		// Button 5 alone leaves the magazine full; only with button 4 aiming does it fire. Button
		// 2 then reloads to 30, and button 3 selects slot 0 and ends the aim.
		Assert.Equal(30, mp5.bulletsInMag);
		Engine.Hold("joystick button 4");
		Engine.Frames(10);
		Assert.True(state.aimed && mp5.bulletsInMag < 30);
		Engine.Release("joystick button 5");
		Engine.Release("joystick button 4");
		Engine.Frame();
		Engine.Press("joystick button 2");
		Engine.Frames(40);
		Assert.Equal(30, mp5.bulletsInMag);
		Engine.Press("joystick button 3");
		Engine.Frames(2);
		Assert.Equal(0, weapons.currentWeapon);
		Assert.False(state.aimed);
	}

	[Fact]
	public void TheKnifeReachesOnlyALiveEnemyCloseAheadAndStabsItFromTheFront()
	{
		Level();
		MainDamageReciever enemy = Dummy(new Vector3(0, 0, -1.2f));
		// The dummy is rejected 1.2 behind and 2.5 ahead. It is accepted 0.3 to the side and 1.2
		// ahead, once turned 180° to face the player.
		Assert.False(weapons.FoundEnemyToStab());
		enemy.transform.position = new Vector3(0, 0, 2.5f);
		Assert.False(weapons.FoundEnemyToStab());
		enemy.transform.position = new Vector3(0.3f, 0, 1.2f);
		enemy.transform.rotation = Quaternion.Euler(0, 180, 0);
		Assert.True(weapons.FoundEnemyToStab());
		Engine.Press("mouse 1");
		Engine.Frames(2);
		// The stab locks the state and selects slot 0. Seventy-four frames later the enemy is
		// dead, slot 2 is back, and the dead enemy is no longer a stab target.
		Assert.True(state.lockedState);
		Assert.Equal(0, weapons.currentWeapon);
		Keep("g", 5);
		Assert.Equal(2, weapons.grenades); // no throw while the stab holds the lock
		Engine.Frames(74);
		Assert.True(enemy.dead);
		Assert.Equal(2, weapons.currentWeapon);
		Assert.False(weapons.FoundEnemyToStab());
	}

	[Fact]
	public void TheRiflesReserveIsCappedByTheAutomaticMaximumNotThePistolOne()
	{
		Arena();
		ArenaTests.Buy("AmmoTab", "SMG");
		// Buying SMG ammo sets bullets to 90.
		Assert.Equal(90, weapons.bullets);
		ArenaTests.Buy("WeaponSlot2", "ScarL");
		// The ScarL's reserve of 60 is checked against the pistol maximum of 40, which stays
		// unchanged.
		Assert.Equal(60, weapons.weapons[2].GetComponent<ScarL>().totalBulletsOfType); // over the pistol maximum of 40
		Assert.Equal(40, weapons.maximumBullets.pistolBullets);
	}
}
