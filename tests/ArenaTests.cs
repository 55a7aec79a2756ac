// Arena bots and the arena economy, run through scene 2 as the host builds it: the player
// stands at the origin facing +z, bots come from their prefabs, the store's buttons are clicked as the
// host's "click" line does.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test starts with Engine.ResetPrefs, so PlayerPrefs written by an earlier test, such as a
/// saved level, do not reach it.
/// </summary>
public class ArenaTests
{
	/// <summary>
	/// These are prefab names under Prefabs/Enemies/Thug/, and the first test places all seven
	/// evenly round the player, 360/7, about 51.4 degrees, apart.
	/// </summary>
	static readonly string[] bots = { "Slave", "ArenaMelee", "ArenaPistolGuy", "ArenaLumberjack", "ArenaShotgunGuy", "ArenaTommy", "ArenaZil" };

	static ArenaWaveGenerator Waves { get { return GameObject.Find("ArenaWaveGenerator").GetComponent<ArenaWaveGenerator>(); } }

	/// <summary>Scene 2 with the wave pause cut to nothing, or with no waves (the bots are the test's).</summary>
	internal static void Arena(bool waves)
	{
		Scenes.Load(2);
		Waves.wavePause = 0;
		Waves.enabled = waves;
		Engine.Frame();
	}

	/// <summary>A bot from its prefab, the given distance from the player in the given direction, facing him.</summary>
	static ArenaBot Spawn(string bot, float distance, float angle = 0)
	{
		// This rotates (0, 0, distance) about y: angle 90 and distance 5 give (5, 0, 0), and the
		// facing of 90 + 180 = 270 degrees turns the bot's forward to -x, back toward the player
		// at the origin.
		Vector3 at = Quaternion.Euler(0, angle, 0) * new Vector3(0, 0, distance);
		var e = (GameObject)Object.Instantiate(Resources.Load("Prefabs/Enemies/Thug/" + bot), at, Quaternion.Euler(0, angle + 180, 0));
		return e.GetComponent<ArenaBot>();
	}

	static void Hit(ArenaBot bot, float damage)
	{
		// Damage goes through the DamageReciever on the bot's metarig/hips bone, found by path,
		// with the player's transform and the bot's position passed in; between calls only the
		// last argument, the damage, changes.
		bot.transform.Find("metarig/hips").GetComponent<DamageReciever>().GetDamage(new DamageParams(LevelControl.player.transform, bot.transform.position, 1, damage));
	}

	/// <summary>
	/// The match is by substring, so any clip in the AudioSource's played list whose name contains
	/// the text counts.
	/// </summary>
	static bool Played(Component c, string clip) { return c.GetComponent<AudioSource>().played.Any(a => a.name.Contains(clip)); }

	internal static void Click(string button)
	{
		GameObject.Find(button).GetComponent<Button>().onClick.Invoke();
		Engine.Frame();
	}

	/// <summary>Opens the store, clicks the tab or weapon slot, then the item's buy button, and closes the store.</summary>
	internal static void Buy(string tabOrSlot, string item)
	{
		Engine.Press("o");
		Engine.Frame();
		Click(tabOrSlot);
		Click("Buy" + item);
		Engine.Press("p");
		Engine.Frame();
	}

	[Fact]
	public void EachArenaBotFollowsAttacksInReachFlinchesWhenHitAndPaysWhenKilled()
	{
		Engine.ResetPrefs();
		Arena(false);
		// Each bot starts one unit beyond its prefab's attackDistance, so it must close in before
		// it can attack; the prefab is loaded a second time only to read that distance.
		ArenaBot[] spawned = bots.Select((b, i) => Spawn(b, ((GameObject)Resources.Load("Prefabs/Enemies/Thug/" + b)).GetComponent<ArenaBot>().attackDistance + 1, i * 360f / bots.Length)).ToArray();
		// This is set by hand to the number spawned, so each kill below can be checked to lower it
		// by exactly one.
		ArenaWaveGenerator.enemiesLeft = spawned.Length;
		// 110 frames of 0.02 s give 2.2 s of game time at a timeScale of 1.
		Engine.Frames(110);
		foreach (ArenaBot bot in spawned)
		{
			string name = bot.GetType().Name;
			Assert.True(bot.transform.position.magnitude < bot.attackDistance + 0.9f, name + " follows");
			// Tommy and Zil are checked by the grenade clone they throw, and Zil also by its
			// health reading 90. The others are checked by a clip on their AudioSource:
			// weaponSound for the two gun bots, meleeHits for the rest.
			if (bot is ArenaTommy) Assert.NotNull(GameObject.Find("TommyGrenade(Clone)"));
			else if (bot is ArenaZil) Assert.True(GameObject.Find("ZilGrenade(Clone)") && bot.mainDamageRec.health == 90, name + " throws");
			else Assert.True(Played(bot, bot is ArenaPistolGuy || bot is ArenaShotgunGuy ? "weaponSound" : "meleeHits"), name + " attacks");
			// A hit of 1 must enable one of the two get-hit clips named after the bot's type.
			Hit(bot, 1);
			Animation clips = bot.GetComponent<Animation>();
			Assert.True(clips[name + " getHitAnimations0"].enabled || clips[name + " getHitAnimations1"].enabled, name + " flinches");
			// These are snapshots taken before the 200 hit that the asserts expect to kill: money
			// rises by cacheCost, experience by expCost, enemiesLeft falls by one, and the
			// on-screen count shows the new value.
			float cache = Exp.cache, exp = Exp.currentExp;
			int left = ArenaWaveGenerator.enemiesLeft;
			Hit(bot, 200);
			Assert.Equal(cache + bot.cacheCost, Exp.cache);
			Assert.Equal(exp + bot.expCost, Exp.currentExp);
			Assert.Equal(left - 1, ArenaWaveGenerator.enemiesLeft);
			Assert.Equal("" + (left - 1), InGameGUI.enemyLeftText.text);
		}
		Assert.Empty(Engine.Log.Where(l => l.StartsWith("Error")).Distinct());
	}

	[Fact]
	public void TheBotsGrenadesExplodeOnTheirFuseAndHurtThePlayerNearby()
	{
		foreach (string grenade in new[] { "TommyGrenade", "ZilGrenade" })
		{
			Engine.ResetPrefs();
			Arena(false);
			// The grenade is placed 1.5 units in front of the player and 1 up, then thrown up by
			// 5.
			GameObject thrown = (GameObject)Object.Instantiate(Resources.Load("Prefabs/Enemies/Thug/" + grenade), new Vector3(0, 1, 1.5f), Quaternion.identity);
			thrown.SendMessage("Throw", Vector3.up * 5); // lobbed, to come down beside him as the fuse ends
			// 45 frames are 0.9 s, with the player still unhurt; 10 more frames bring 1.1 s, so
			// the blast is asserted to come between the two.
			Engine.Frames(45);
			Assert.Equal(100, LevelControl.playerDamage.health);
			Engine.Frames(10);
			Assert.True(LevelControl.playerDamage.health < 100, grenade);
			Assert.NotNull(GameObject.Find("GrenadeExplosion(Clone)"));
		}
	}

	[Fact]
	public void KillsPayAndLevelUpTheStoreSellsInSlowTimeAndTheTenthWaveWins()
	{
		Engine.ResetPrefs();
		Arena(true);
		Engine.Frame();
		Assert.Equal("wave\n1/10", InGameGUI.waveText.text);
		Assert.Equal("wave\n1/10", InGameGUI.waveMessage.text);
		LevelControl level = LevelControl.gameGui.GetComponent<LevelControl>();
		// Single also asserts that the first wave holds exactly one enemy.
		ArenaBot first = level.enemiesOnSector.Single().GetComponent<ArenaBot>();
		first.mainDamageRec.Kill();
		Assert.Equal(105, Exp.cache);
		Assert.Equal("$105", InGameGUI.cacheText.text);
		Engine.Frames(2);
		Assert.Equal("wave\n2/10", InGameGUI.waveText.text);
		Assert.Equal("2", InGameGUI.enemyLeftText.text);
		// Experience is set to 95 so the next kill raises the level to 1, which must be saved as
		// ExpLvlW4 and lift the pistol ammo cap to 60.
		Exp.currentExp = 95;
		level.enemiesOnSector[0].GetComponent<MainDamageReciever>().Kill();
		Assert.Equal(1, Exp.currentLvl);
		Assert.Equal(1, PlayerPrefs.GetInt("ExpLvlW4"));
		Assert.Equal(60, LevelControl.playerWeapon.maximumBullets.pistolBullets);
		Assert.Equal(GetTranslate.ByCode("LEVELUP"), InGameGUI.waveMessage.text);

		Engine.Press("o");
		Engine.Frame();
		// The open store runs game time at 0.01 of normal until p closes it.
		Assert.Equal(0.01f, Time.timeScale);
		// From 400, the asserts trace each step: the two Colt clicks leave 300, the USP leaves it
		// at 300, four ammo clicks take it to 270, and the Storm to 20.
		Exp.cache = 400;
		Click("BuyColt");
		Click("BuyColt");
		Assert.Equal(300, Exp.cache);
		Assert.StartsWith("Colt MK5", LevelControl.playerWeapon.weapons[1].name);
		Click("WeaponSlot2");
		Click("BuyUSP");
		Assert.Equal(300, Exp.cache);
		Assert.StartsWith("USP Tactical", LevelControl.playerWeapon.weapons[2].name);
		Click("AmmoTab");
		for (int i = 0; i < 4; i++) Click("BuyPB");
		Assert.Equal(60, LevelControl.playerWeapon.mm42);
		Assert.Equal(270, Exp.cache);
		Click("SupportTab");
		Click("BuyStorm");
		Assert.Equal(20, Exp.cache);
		Assert.True(Vector3.Distance(GameObject.Find("SupportStorm(Clone)").transform.position, ArenaWaveGenerator.supportSpawn.position) < 0.1f);
		Engine.Press("p");
		Engine.Frame();
		Assert.Equal(1, Time.timeScale);

		for (int wave = 2; wave <= 10; wave++)
		{
			// Each pass kills every enemy of the wave and runs two frames; the label is checked
			// for the next wave until the tenth, after which none follows.
			foreach (Transform e in level.enemiesOnSector) e.GetComponent<MainDamageReciever>().Kill();
			Engine.Frames(2);
			if (wave < 10) Assert.Equal("wave\n" + (wave + 1) + "/10", InGameGUI.waveText.text);
		}
		Transform win = GameObject.Find("_global").transform.Find("Menu Canvas/ArenaEndPanel");
		Assert.False(win.gameObject.activeSelf);
		// The end panel is still hidden when the tenth wave falls and must show within 101 frames,
		// 2.02 s of game time.
		Engine.Frames(101);
		Assert.True(win.gameObject.activeSelf);
		Assert.Empty(Engine.Log.Where(l => l.StartsWith("Error")).Distinct());
	}

	[Fact]
	public void ASavedLastLevelPaysMoneyOnlyAtItsMultiplierAndADeadBotPaysAndCountsOnce()
	{
		Engine.ResetPrefs();
		// A saved level of 3 with 40 experience, from which the asserts expect a starting cache of
		// 300 and a pistol cap of 100.
		PlayerPrefs.SetInt("ExpLvlW4", 3);
		PlayerPrefs.SetFloat("ExpExpW4", 40);
		Arena(false);
		Assert.Equal(300, Exp.cache);
		Assert.Equal(100, LevelControl.playerWeapon.maximumBullets.pistolBullets);
		ArenaBot slave = Spawn("Slave", 5);
		Engine.Frame();
		ArenaWaveGenerator.enemiesLeft = 2;
		// Two killing hits and KillMain on the same bot must pay once (300 to 310), leave
		// experience at 40, and lower enemiesLeft only from 2 to 1.
		Hit(slave, 200);
		Hit(slave, 200);
		slave.KillMain();
		Assert.Equal(310, Exp.cache);
		Assert.Equal(40, Exp.currentExp);
		Assert.Equal(1, ArenaWaveGenerator.enemiesLeft);
	}

	[Fact]
	public void TheStoreSellsOneHealthPackAtATimeAndNoGrenadeOverTheCap()
	{
		Engine.ResetPrefs();
		Arena(false);
		Engine.Press("o");
		Engine.Frame();
		Click("AmmoTab");
		// Two health-pack clicks buy one, and the grenade click adds none, leaving two grenades.
		Click("BuyHP");
		Click("BuyHP");
		Click("BuyGREN");
		Assert.Equal(1, LevelControl.playerWeapon.gotHealthPack);
		Assert.Equal(2, LevelControl.playerWeapon.grenades);
		Assert.Equal(50, Exp.cache);
		Assert.Equal("1/1", ArenaStore.medPackText.text);
	}

	[Fact]
	public void TheLumberjackRagesOnAQuarterLostSinceCalmAndZilPunchesBackUntilAStabTakesItBelowZero()
	{
		Engine.ResetPrefs();
		Arena(false);
		var jack = (ArenaLumberjack)Spawn("ArenaLumberjack", 30);
		var zil = (ArenaZil)Spawn("ArenaZil", 30, 90);
		Engine.Frame();
		// 20 damage leaves the lumberjack calm; 10 more, 30 in all, sets rage, with runSpeed as
		// the agent's speed and 45 damage.
		Hit(jack, 20);
		Engine.Frame();
		Assert.False(jack.rageMode);
		Hit(jack, 10);
		Engine.Frame();
		Assert.True(jack.rageMode);
		Assert.Equal(jack.runSpeed, jack.navAgent.speed);
		Assert.Equal(45, jack.damage);
		// Moving the timer's last reset 20 s back ends rage on the next frame, and a later 20
		// alone does not start it again.
		jack.rageTimer.lastTimerReset -= 20;
		Engine.Frame();
		Assert.False(jack.rageMode);
		Hit(jack, 20);
		Engine.Frame();
		Assert.False(jack.rageMode);
		// Three back stabs leave Zil alive at 10 health and breaking out; a front stab then kills
		// it.
		for (int stab = 0; stab < 3; stab++) zil.SendMessage("BackStab", LevelControl.player.transform);
		Assert.Equal(10, zil.mainDamageRec.health);
		Assert.False(zil.mainDamageRec.dead);
		Assert.Equal("BreakingOutProcess", zil.currentAction.Method.Name);
		zil.SendMessage("FrontStab", LevelControl.player.transform);
		Assert.True(zil.mainDamageRec.dead);
	}

	[Fact]
	public void ABotAStabLeavesAliveFollowsAgainAndHitsDoNotHoldTheLumberjacksJump()
	{
		Engine.ResetPrefs();
		Arena(false);
		ArenaBot slave = Spawn("Slave", 8);
		// The lumberjack stands 4.9 units off at 90 degrees, on the player's +x side.
		var jack = (ArenaLumberjack)Spawn("ArenaLumberjack", 4.9f, 90);
		Engine.Frame();
		// Each stab comes from the side the set reaction does not cover, and the slave must stay
		// alive and end up following.
		slave.stabReaction = StabReactions.FrontOnly;
		slave.SendMessage("BackStab", LevelControl.player.transform);
		// A 30 hit, then 0.5 every frame for 50 frames, must not keep the jump from landing on the
		// player.
		Hit(jack, 30);
		for (int i = 0; i < 50; i++)
		{
			Engine.Frame();
			Hit(jack, 0.5f); // each frame of the jump
		}
		Assert.True(LevelControl.playerDamage.health < 100, "the jump lands");
		Assert.Equal("Following", slave.currentAction.Method.Name);
		slave.stabReaction = StabReactions.BackOnly;
		slave.SendMessage("FrontStab", LevelControl.player.transform);
		Engine.Frames(50);
		Assert.False(slave.mainDamageRec.dead);
		Assert.Equal("Following", slave.currentAction.Method.Name);
	}
}
