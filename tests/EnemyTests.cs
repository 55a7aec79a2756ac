// Story enemies and the boss, support bots, spawning and ambushes, run through scene 1 as the host builds
// it, then the damage and spawn rules they rest on.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class EnemyTests
{
	static GameObject Find(string name) { return GameObject.Find(name); }

	/// <summary>
	/// Runs frames of 0.02 s, with one extra frame so the int cast can't leave the time short.
	/// </summary>
	static void Run(float seconds) { Engine.Frames((int)(seconds / 0.02f) + 1); }

	/// <summary>Runs frames until the condition holds, for at most the given seconds.</summary>
	static bool Until(Func<bool> condition, float seconds)
	{
		// Until(c, 2) runs at most 100 frames and stops early once the condition holds. The last
		// check is returned, so a timeout shows up as a false assertion.
		for (int i = 0; i < seconds / 0.02f && !condition(); i++) Engine.Frame();
		return condition();
	}

	/// <summary>Scene 1 with only the named ones of the enemies it starts with awake.</summary>
	internal static void Level(params string[] keep)
	{
		Engine.ResetPrefs();
		Scenes.Load(1);
		foreach (string name in new[] { "SquareHead", "SecondSquareHead", "SquareHeadBomber" })
			if (!keep.Contains(name)) Find(name).SetActive(false); // kept in the scene, as the battle cameras look for them
		// The frame comes after the deactivation, so the removed enemies never run.
		Engine.Frame();
	}

	static GameObject Spawn(string path, Vector3 at, float yaw)
	{
		// The path is taken relative to Prefabs/Enemies, and the spawned object is turned about
		// the y axis only.
		return (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Enemies/" + path), at, Quaternion.Euler(0, yaw, 0));
	}

	/// <summary>A hit on the enemy's hips, as a gun lands it.</summary>
	static void Hurt(GameObject enemy, float damage)
	{
		enemy.transform.Find("metarig/hips").GetComponent<DamageReciever>().GetDamage(new DamageParams(LevelControl.player.transform, enemy.transform.position, 10, damage));
	}

	/// <summary>
	/// Distinct lists a repeated error once in the failure message.
	/// </summary>
	static void NoErrors() { Assert.Empty(Engine.Log.Where(l => l.StartsWith("Error")).Distinct()); }

	/// <summary>
	/// The state is the name of the method that the enemy's current action delegate points to, such
	/// as Confusion or Wait.
	/// </summary>
	static string Action(GameObject enemy) { return enemy.GetComponent<SquareHead>().currentAction.Method.Name; }

	[Fact]
	public void ASquareHeadPatrolsHearsChasesAndHitsDiesOnceTheBomberExplodesAndTheBossBarFalls()
	{
		Level("SquareHead");
		GameObject head = Find("SquareHead");
		Vector3 post = head.transform.position;
		Run(6);
		Assert.NotEqual(post, head.transform.position); // calm, it walks its patrol
		head.transform.position = post;
		head.transform.rotation = Quaternion.identity; // its back to the player
		Engine.Hold("mouse 1");
		// The enemy is turned away. Mouse 0 pressed while mouse 1 is held startles it into
		// Confusion, and within 2 s it turns hostile.
		Run(0.5f);
		Engine.Press("mouse 0");
		Engine.Frame();
		Engine.Release("mouse 1");
		Assert.Equal("Confusion", Action(head));
		Assert.True(Until(() => head.tag == "EveryonesEnemy", 2));
		Run(0.5f);
		Assert.InRange(head.transform.eulerAngles.y, 150, 210); // turned to the player
		// Within 6 s it closes in to less than 2 m and has hurt the player.
		Assert.True(Until(() => LevelControl.playerDamage.health < 100, 6));
		Assert.True(Vector3.Distance(head.transform.position, LevelControl.player.transform.position) < 2);
		MainDamageReciever health = head.GetComponent<MainDamageReciever>();
		Hurt(head, 150);
		// Kill comes after damage that was already fatal. Even so, only one death sound plays, the
		// enemy counts once towards the respawn count, and its tag turns inactive.
		head.SendMessage("Kill");
		Assert.True(health.dead && health.readyToRespawn);
		Assert.Equal(1, LevelControl.enemiesWaitingForRespawn);
		Assert.Single(head.GetComponent<AudioSource>().played, c => head.GetComponent<SquareHead>().deathSounds.Contains(c));
		Assert.Equal("EveryonesEnemyInactive", head.tag);

		float before = LevelControl.playerDamage.health;
		// The bomber spawns 10 m along z, turned 180°. Within 4 s it explodes, leaves its
		// explosion, hurts the player and dies.
		GameObject bomber = Spawn("Thug/SquareHeadBomber", new Vector3(0, 0, 10), 180);
		Assert.True(Until(() => bomber.GetComponent<SquareHeadBomber>().alreadyExplode, 4));
		Assert.NotNull(Find("BomberExplosion(Clone)"));
		Assert.True(LevelControl.playerDamage.health < before);
		Assert.True(bomber.GetComponent<MainDamageReciever>().dead);

		LevelControl.player.transform.position = Find("HelloThere").transform.position;
		Engine.Frame();
		Engine.Press("space");
		Run(0.1f);
		GameObject boss = Engine.objects.Single(g => g.name == "Michrutka(Clone)");
		// The boss's bar starts full. 30 damage leaves 0.7, and the further 70 ends the fight and
		// hides the panel.
		Assert.Equal(1, LevelControl.gameGui.bossHealth.fillAmount);
		Hurt(boss, 30);
		Engine.Frame();
		Assert.Equal(0.7f, LevelControl.gameGui.bossHealth.fillAmount, 3);
		Hurt(boss, 70);
		Assert.False(LevelControl.gameGui.bossPanel.gameObject.activeSelf);
		NoErrors();
	}

	[Fact]
	public void EachSupportBotBoughtInTheArenaShootsTheWavesEnemy()
	{
		foreach (string unit in new[] { "Heavy", "Special", "Storm" })
		{
			// Each unit gets fresh prefs and a fresh arena, so one purchase can't affect the next.
			Engine.ResetPrefs();
			ArenaTests.Arena(true);
			Engine.Frame();
			ArenaTests.Buy("SupportTab", unit);
			SupportBot bot = Find("Support" + unit + "(Clone)").GetComponent<SupportBot>();
			Transform enemy = LevelControl.gameGui.levelControl.enemiesOnSector.Single();
			LevelControl.player.transform.position = new Vector3(0, 0, -14); // the bot walks after him
			// Within 10 s the bot must have hurt the wave's only enemy. The unit's name goes into
			// the failure message.
			Assert.True(Until(() => enemy.GetComponent<MainDamageReciever>().health < 100, 10), unit);
			Assert.Same(enemy, bot.targetObject);
			Assert.Contains(bot.weaponSound, bot.GetComponent<AudioSource>().played);
			Assert.Contains(bot.GetComponent<AudioSource>().played, c => bot.soundManager.steps.Contains(c));
			NoErrors();
		}
	}

	[Fact]
	public void ASpawnTriggerReplacesTheLastGenerationAndAnAmbushRespawnsFromItsListUntilAllAreDead()
	{
		Level();
		LevelControl level = LevelControl.gameGui.levelControl;
		SawmillAutospawn ambush = Find("SawmillAmbush").GetComponent<SawmillAutospawn>();
		// A generation is placed by hand so the spawn trigger has something earlier to replace.
		level.ManualPlaceEnemies(ambush.spawners);
		Transform old = level.enemiesOnSector[0];
		Transform player = LevelControl.player.transform;
		player.position = Find("SpawnTrigger").transform.position;
		Engine.Frame();
		// The spawn trigger destroys the earlier enemy, places two SquareHeads and a bomber in
		// that order, and removes itself.
		Assert.True(old == null);
		Assert.Equal(new[] { "SquareHead(Clone)", "SquareHead(Clone)", "SquareHeadBomber(Clone)" }, level.enemiesOnSector.Select(e => e.name));
		Assert.False(Find("SpawnTrigger"));
		GameObject waiting = level.enemiesOnSector[1].gameObject;
		Vector3 post = waiting.transform.position;
		Run(6);
		Assert.Equal(post, waiting.transform.position); // told to wait: no patrol
		Assert.Equal("Wait", Action(waiting));

		player.position = ambush.transform.position;
		Engine.Frame();
		// Starting the ambush leaves two enemies and shows the boss panel.
		Assert.Equal(2, level.enemiesOnSector.Length);
		Assert.True(ambush.ambushStarted && LevelControl.gameGui.bossPanel.gameObject.activeSelf);
		GameObject first = level.enemiesOnSector[0].gameObject;
		Run(0.5f);
		Assert.True(Vector3.Distance(first.transform.position, player.position) < 11.5f); // told to run
		// In each round every enemy is killed and 5.1 s are allowed for the ambush to bring its
		// list's next entry. At most four rounds run, and the loop stops once the ambush ends.
		for (int round = 0; round < 4 && ambush.ambushStarted; round++)
		{
			foreach (Transform enemy in level.enemiesOnSector) enemy.SendMessage("Kill");
			Run(5.1f);
		}
		Assert.False(ambush.ambushStarted);
		// The ambush ends with the spawn index at 4. The first enemy has died three times, and a
		// bomber has come in from the list.
		Assert.Equal(4, ambush.nextSpawnId);
		Assert.Equal(3, first.GetComponent<AudioSource>().played.Count(c => first.GetComponent<SquareHead>().deathSounds.Contains(c))); // revived twice
		Assert.Contains(level.enemiesOnSector, e => e.name == "SquareHeadBomber(Clone)");
		Assert.False(LevelControl.gameGui.bossPanel.gameObject.activeSelf);
		NoErrors();
	}

	[Fact]
	public void AGasStationAmbushRespawnsItsDeadAndLoadsItsLevelWhenTheTimeRunsOut()
	{
		Level();
		LevelControl level = LevelControl.gameGui.levelControl;
		GasStationAutospawn ambush = Find("GasStationAmbush").GetComponent<GasStationAutospawn>();
		// The time is shortened so the test ends in about 15 s.
		ambush.ambushTime = 10;
		LevelControl.player.transform.position = ambush.transform.position;
		Engine.Frame();
		Assert.True(ambush.ambushStarted);
		Assert.Equal(new[] { "SquareHead(Clone)", "SquareHead(Clone)" }, level.enemiesOnSector.Select(e => e.name));
		Transform dead = level.enemiesOnSector[0];
		dead.SendMessage("Kill");
		Run(5.1f);
		Assert.Equal(1, ambush.nextSpawnId);
		// 5.1 s after the kill, the dead enemy is revived from the list's first entry.
		Assert.False(dead.GetComponent<MainDamageReciever>().dead); // revived from the list
		Assert.InRange(LevelControl.gameGui.bossHealth.fillAmount, 0.4f, 0.6f);
		ambush.ambushTime = 15;
		// With the second entry blank, the next death still moves the index to 2, but that enemy
		// stays dead.
		ambush.spawnList[1] = ""; // an empty entry, as a stray blank line gives
		level.enemiesOnSector[1].SendMessage("Kill");
		Run(5.1f);
		Assert.Equal(2, ambush.nextSpawnId);
		Assert.True(level.enemiesOnSector[1].GetComponent<MainDamageReciever>().dead);
		Assert.False(LevelControl.playerDamage.dead);
		Run(5);
		// The player survives, and the level to load is scene 2, about 15 s in.
		Assert.Equal(2, Application.loadedLevel);
		NoErrors();
	}

	[Fact]
	public void AHitStaggersADeadEnemyTakesNoMoreAndARevivedOneIsWholeHearsAndIsHitAgain()
	{
		Level("SquareHead");
		GameObject head = Find("SquareHead");
		MainDamageReciever health = head.GetComponent<MainDamageReciever>();
		GameObject hips = head.transform.Find("metarig/hips").gameObject;
		Hurt(head, 40);
		// A hit on a calm enemy starts GettingHit. A noise then leaves that state as it is.
		Assert.Equal("GettingHit", Action(head));
		LevelControl.playerWeapon.LoudSphere(20, 2);
		Assert.Equal("GettingHit", Action(head)); // no longer calm: a noise doesn't startle it
		Hurt(head, 80);
		Hurt(head, 80);
		// 100 − 40 − 80 leaves −20 and kills the enemy. The third hit of 80 is ignored.
		Assert.Equal(-20, health.health);
		// The dead body turns to a ragdoll: layer 15, a non-kinematic hip rigidbody, and the
		// animation off.
		Assert.True(hips.layer == 15 && head.layer == 15 && !hips.GetComponent<Rigidbody>().isKinematic && !head.GetComponent<Animation>().enabled);
		head.SendMessage("MainRevive");
		Assert.True(health.health == 100 && !health.dead && !health.readyToRespawn);
		// Revival restores full health and the living layers, 11 for the hips and 13 for the root,
		// together with the kinematic hips and the animation.
		Assert.True(hips.layer == 11 && head.layer == 13 && hips.GetComponent<Rigidbody>().isKinematic && head.GetComponent<Animation>().enabled);
		LevelControl.playerWeapon.LoudSphere(20, 2);
		// Revived, the enemy is calm again, so a noise startles it and 10 damage leaves 90.
		Assert.Equal("Confusion", Action(head));
		Hurt(head, 10);
		Assert.Equal(90, health.health);
	}

	[Fact]
	public void ASquareHeadToldToRunComesFromAfarAndOneToldToWaitStandsUntilANoise()
	{
		Level();
		GameObject runner = Spawn("Neutral/SquareHead", new Vector3(0, 0, 30), 0);
		runner.SendMessage("makeEnemyRun");
		GameObject sentry = Spawn("Neutral/SquareHead", new Vector3(-6, 0, 8), 0);
		sentry.SendMessage("makeEnemyWait");
		Run(2);
		// In 2 s the enemy told to run has come more than 5 m nearer along z. The one told to wait
		// has not moved.
		Assert.True(runner.transform.position.z < 25);
		Assert.Equal(new Vector3(-6, 0, 8), sentry.transform.position);
		Assert.Equal("Wait", Action(sentry));
		LevelControl.playerWeapon.LoudSphere(20, 2);
		Assert.Equal("Confusion", Action(sentry));
	}

	[Fact]
	public void TheBossReactsToStabsWithoutLosingHealthAndHisDeathByDamageStartsTheLevelEnd()
	{
		Level();
		GameObject boss = Spawn("Boss/Michrutka", new Vector3(0, 0, 1.2f), 180);
		// The spawned boss is given the scene's PostBoss object.
		boss.GetComponent<BossSettings>().postbossObj = Find("PostBoss");
		Engine.Frame();
		Michrutka ai = boss.GetComponent<Michrutka>();
		boss.SendMessage("BackStab", LevelControl.player.transform);
		Assert.Equal("BSReaction", ai.currentAction.Method.Name);
		Assert.Contains(ai.backstabSound, boss.GetComponent<AudioSource>().played);
		Engine.Press("mouse 0"); // the player's knife, face to face
		Assert.True(Until(() => ai.currentAction.Method.Name == "FSReaction", 2));
		Assert.Same(LevelControl.player.transform, ai.targetObject);
		// Neither the back stab nor the face-to-face knife costs the boss health. Both start his
		// reactions, and the knife also makes the player his target and draws blood.
		Assert.Equal(100, ai.health);
		Assert.NotNull(Find("BloodOrigin(Clone)"));
		Hurt(boss, 100);
		// Damage that empties his health starts the end cutscene within 4.5 s.
		Run(4.5f);
		Assert.True(Find("EndCutscene").GetComponent<CutsceneManager>().cutsceneCameras[0].gameObject.activeSelf);
		NoErrors();
	}
}
