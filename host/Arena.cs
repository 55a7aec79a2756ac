// Host builder part for scene 2: the arena's store terminal (a prefab ArenaStore.Configure puts under
// "Menu Canvas"), its bots (Prefabs/Enemies/Thug/<bot>, the EnemyLoadListArena lines), the support
// units the store sells (Prefabs/Support/<unit>, the ArenaSupport lines), a ring of spawners, one per
// bot, and the wave generator with the support spawn point beside the player (at the origin, facing +z).
using System;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>The arena bots in wave order (wave n places n of them, in turn), with their attack reach.</summary>
	static readonly (Type script, float reach)[] arenaBots =
	{
		(typeof(Slave), 1.2f), (typeof(ArenaMelee), 3), (typeof(ArenaPistolGuy), 8), (typeof(ArenaLumberjack), 1.2f),
		(typeof(ArenaShotgunGuy), 6), (typeof(ArenaTommy), 9), (typeof(ArenaZil), 6),
	};

	static void AddArena()
	{
		ArenaTerminal();
		Transform[] spawners = new Transform[arenaBots.Length];
		for (int i = 0; i < arenaBots.Length; i++)
		{
			ArenaBotPrefab(arenaBots[i].script, arenaBots[i].reach);
			float angle = 360f * i / arenaBots.Length;
			spawners[i] = Spawner(Quaternion.Euler(0, angle, 0) * new Vector3(0, 0, 18), (firstGen)Enum.Parse(typeof(firstGen), arenaBots[i].script.Name), startAction.Idle);
			spawners[i].rotation = Quaternion.Euler(0, angle + 180, 0);
		}
		foreach (Type unit in new[] { typeof(SupportHeavy), typeof(SupportSpecial), typeof(SupportStorm) })
			Support(Engine.Prefab("Prefabs/Support/" + unit.Name), unit);
		ArenaWaveGenerator waves = Obj<ArenaWaveGenerator>("ArenaWaveGenerator");
		waves.spawners = spawners;
		waves.supportSpawnPoint = Obj("SupportSpawn").transform;
		waves.supportSpawnPoint.position = new Vector3(2, 0, -2);
	}

	/// <summary>An arena bot: an enemy body tagged as a thug, a weapon with muzzle and flash, and for the
	/// throwers a fire spot pitched up so the grenade lands about reach ahead when it goes off.</summary>
	static void ArenaBotPrefab(Type script, float reach)
	{
		GameObject e = EnemyBody(Engine.Prefab("Prefabs/Enemies/Thug/" + script.Name), "Gangster", "Thug/" + script.Name);
		Transform weapon = BotWeapon(e);
		Transform fireSpot = Obj("FireSpot", e.transform).transform;
		fireSpot.localPosition = new Vector3(0, 1.5f, 0.5f);
		ArenaBot bot = (ArenaBot)e.AddComponent(script);
		Assets(bot, script.Name, "Enemies");
		bot.lastMoveTimer = new Timer();
		bot.stepSoundSync = StepSync();
		bot.attackDistance = reach;
		bot.viewDistance = 12;
		if (bot is ArenaPistolGuy pistol) pistol.weapon = weapon;
		if (bot is ArenaShotgunGuy shotgun) shotgun.weapon = weapon;
		if (bot is ArenaTommy tommy)
		{
			tommy.fireSpot = fireSpot;
			fireSpot.localRotation = Quaternion.Euler(-20, 0, 0);
			tommy.bulletPrefab = GrenadePrefab<ZilGrenade>("Prefabs/Enemies/Thug/TommyGrenade");
		}
		if (bot is ArenaZil zil)
		{
			zil.fireSpot = fireSpot;
			fireSpot.localRotation = Quaternion.Euler(-29, 0, 0);
			zil.bulletPrefab = GrenadePrefab<ArenaZilGrenade>("Prefabs/Enemies/Thug/ZilGrenade");
		}
	}

	/// <summary>The store terminal: money, level and exp, the weapon, ammo and support pages with their buy
	/// buttons and tabs, the two weapon slots holding the level's two guns (the player's slots 1 and 2) and the
	/// ammo counts.</summary>
	static void ArenaTerminal()
	{
		GameObject terminal = Engine.Prefab("Prefabs/Gui/Arena/ArenaTerminal");
		terminal.AddComponent<RectTransform>();
		Transform money = MenuPanel("MoneyNCache", terminal.transform);
		Obj<Text>("Lvl", money);
		Obj<Image>("ExpBar", money);
		Obj<Text>("D", money).gameObject.AddComponent<Animation>().AddClip(Clip("TextBump", 0.3f), "TextBump");
		Transform weapons = MenuPanel("WeaponStore", terminal.transform), ammo = MenuPanel("AmmoStore", terminal.transform);
		Transform support = MenuPanel("SupportStore", terminal.transform);
		MenuButton("WeaponTab", terminal.transform, "WEAPONS", () => StorePage(0));
		MenuButton("AmmoTab", terminal.transform, "AMMO", () => StorePage(1));
		MenuButton("SupportTab", terminal.transform, "SUPPORT", () => StorePage(2));
		SceneParams level = GameObject.Find("_SceneParameters").GetComponent<SceneParams>();
		for (int i = 0; i < 2; i++)
		{
			ArenaWeaponSlot slot = Obj<Button>("WeaponSlot" + (i + 1), weapons).gameObject.AddComponent<ArenaWeaponSlot>();
			slot.slotId = i;
			slot.weaponIcon = Obj<Image>("Icon", slot.transform);
			slot.currentWeaponId = i == 0 ? level.giveSecondaryWeapon : level.givePrimaryWeapon;
		}
		string[] list = ((TextAsset)Resources.Load("Settings/ArenaWeapon")).text.Split('\n');
		for (int id = 1; id < list.Length; id++)
		{
			int weapon = id;
			string label = list[id].Split(':')[1];
			MenuButton("Buy" + label, weapons, label, () => ArenaStore.BuyWeapon(weapon));
		}
		Transform stats = MenuPanel("CurrentStats", ammo);
		var rounds = new (string name, float cost, int count)[] { ("PB", 10, 12), ("SMG", 20, 30), ("SG", 20, 8), ("GREN", 30, 1), ("HP", 50, 1) };
		for (int type = 0; type < rounds.Length; type++)
		{
			Obj<Text>("BulletText", MenuPanel("Count", MenuPanel(rounds[type].name, stats)));
			var r = (type, rounds[type].cost, rounds[type].count);
			MenuButton("Buy" + rounds[type].name, ammo, rounds[type].name, () => ArenaStore.BuyAmmo(r.type, r.cost, r.count));
		}
		list = ((TextAsset)Resources.Load("Settings/ArenaSupport")).text.Split('\n');
		for (int id = 0; id < list.Length; id++)
		{
			int unit = id;
			string label = list[id].Split(':')[1];
			MenuButton("Buy" + label, support, label, () => ArenaStore.BuySupport(unit));
		}
	}

	/// <summary>A tab shows its page of the open terminal and hides the other two.</summary>
	static void StorePage(int page)
	{
		ArenaStore.weaponStore.gameObject.SetActive(page == 0);
		ArenaStore.ammoStore.gameObject.SetActive(page == 1);
		ArenaStore.supportStore.gameObject.SetActive(page == 2);
	}
}
