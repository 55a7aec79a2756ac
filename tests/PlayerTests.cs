// The player's jobs (6 to 9) in the host's story level: moving and looking, his actions, the guns,
// damage and death; then the rules under them (touch and gamepad input, the knife's reach, actions
// while the state is locked).
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayerTests
{
	static WeaponController weapons;
	static PlayerStateMachine state;
	static Transform player;

	static void Level()
	{
		Engine.ResetPrefs();
		Scenes.Load(1);
		Engine.Frames(2);
		weapons = LevelControl.playerWeapon;
		state = LevelControl.playerStateMachine;
		player = LevelControl.player.transform;
	}

	static void Keep(string key, int frames)
	{
		Engine.Hold(key);
		Engine.Frames(frames);
		Engine.Release(key);
		Engine.Frame();
	}

	static T Held<T>() where T : Component { return weapons.weapons[weapons.currentWeapon].GetComponent<T>(); }

	/// <summary>A SquareHead standing still (its mind off after its Start) facing +z, as the player starts.</summary>
	static MainDamageReciever Dummy(Vector3 at)
	{
		GameObject e = (GameObject)Object.Instantiate(Resources.Load("Prefabs/Enemies/" + Scenes.EnemyPaths[0]), at, Quaternion.identity);
		Engine.Frame();
		e.GetComponent<SquareHead>().enabled = false;
		e.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;
		return e.GetComponent<MainDamageReciever>();
	}

	[Fact]
	public void AMoveKeyWalksWithStepsAndTheMouseTurnsTheView()
	{
		Level();
		AudioSource audio = player.GetComponent<AudioSource>();
		MotorMotionInput motion = player.GetComponent<MotorMotionInput>();
		Keep("d", 50);
		Assert.True(player.position.x > 3, "walked right: " + player.position);
		Assert.Contains(audio.played, c => c.name.Contains("Step"));
		float yaw = motion.cameraVector.x;
		Engine.SetAxis("Mouse X", 10);
		Engine.Frame();
		Engine.SetAxis("Mouse X", 0);
		Engine.Frames(20);
		Assert.Equal(yaw + 10 * state.joystick.viewSensivity, motion.cameraVector.x, 3);
		Assert.Equal(motion.cameraVector.x, MotorMotionInput.cameraHolder.eulerAngles.y, 1);
	}

	[Fact]
	public void BPlayerReloadsSwitchesStabsThrowsHealsAndOpensADoor()
	{
		Level();
		Mp5 mp5 = Held<Mp5>();
		Engine.Hold("mouse 1");
		Keep("mouse 0", 20);
		Engine.Release("mouse 1");
		Assert.True(mp5.bulletsInMag < 30);
		Engine.Press("r");
		Engine.Frames(40);
		Assert.Equal(30, mp5.bulletsInMag);
		Assert.Equal(weapons.bullets - 30, mp5.totalBulletsOfType);

		Engine.Press("q");
		Engine.Frames(3);
		Assert.Equal(0, weapons.currentWeapon);

		MainDamageReciever enemy = Dummy(player.position + new Vector3(0, 0, 1.2f));
		Engine.Press("mouse 0");
		Engine.Frames(80);
		Assert.True(enemy.dead);
		Assert.False(state.lockedState);

		Keep("g", 10);
		Assert.Equal(1, weapons.grenades);
		Engine.Frames(80);
		Assert.NotNull(GameObject.Find("GrenadeExplosion(Clone)"));

		weapons.AddHealthPack();
		LevelControl.playerDamage.health = 40;
		Engine.Press("h");
		Engine.Frames(3);
		Assert.Equal(0, weapons.gotHealthPack);
		Assert.Equal(100, LevelControl.playerDamage.health);
		Engine.Frames(60);

		RemoteDoorControl door = GameObject.Find("DoorSwitch").GetComponent<RemoteDoorControl>();
		player.position = door.transform.position - new Vector3(0, 0, 1.8f);
		Engine.Frames(2);
		Assert.True(weapons.actionButtonIsActive);
		Engine.Press("f");
		Engine.Frames(60);
		Assert.Equal(door.limitAngle, door.doorTransform.localEulerAngles.y, 0);
		Assert.True(state.charMot.canControl);
	}
}
