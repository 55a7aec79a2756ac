// Level music, level start, messages and objectives, the pause menu and level flow, run through scene 1 as
// the host builds it, then the rules they rest on.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelTests
{
	static InGameGUI Gui { get { return LevelControl.gameGui; } }

	/// <summary>
	/// Runs frames of 0.02 s, with one extra frame to cover the truncation.
	/// </summary>
	static void Run(float seconds) { Engine.Frames((int)(seconds / 0.02f) + 1); }

	static void Level(string language = null)
	{
		Engine.ResetPrefs();
		// The language is saved after the reset and before the load, so the level reads it as it
		// starts.
		if (language != null) PlayerPrefs.SetString("Language", language);
		Scenes.Load(1);
		Engine.Frame();
	}

	/// <summary>The key goes down for a frame and up the next.</summary>
	static void Key(string key)
	{
		Engine.Press(key);
		// The second frame is the one in which the key is up again.
		Engine.Frames(2);
	}

	static string Hud(string name) { return LevelControl.guiHolder.Find("Onscreen/" + name).GetComponent<GUIText>().text; }

	static string Menu(string path) { return Gui.menuCanvas.Find(path).GetComponent<Text>().text; }

	static void NoErrors() { Assert.DoesNotContain(Engine.Log, l => l.StartsWith("Error")); }

	[Fact]
	public void LevelMusicPlaysAtTheSavedVolumeAndFadesOutAndBack()
	{
		Engine.ResetPrefs();
		PlayerPrefs.SetFloat("MusicVolume", 0.5f);
		Scenes.Load(1);
		Engine.Frame();
		Assert.True(MusicPlayer.aud.isPlaying);
		Assert.Equal("Sounds/Music/Hospital", MusicPlayer.aud.clip.name);
		Assert.Equal(0.5f, MusicPlayer.aud.volume);
		// Stopping over 1 s takes 0.5 to about 0.25 halfway through and to near zero by 1.1 s.
		// Resuming brings it back near 0.5 within 1.1 s.
		LevelControl.musicPlayer.StopMusic(1);
		Run(0.5f);
		Assert.Equal(0.25f, MusicPlayer.aud.volume, 1);
		Run(0.6f);
		Assert.True(MusicPlayer.aud.volume < 0.02f);
		LevelControl.musicPlayer.ResumeMusic(1);
		Run(1.1f);
		Assert.True(MusicPlayer.aud.volume > 0.48f);
	}

	[Fact]
	public void TheLevelStartsWithHealthTheGivenWeaponsAndMenusInTheSavedLanguage()
	{
		Level("Russian");
		Engine.Frames(2);
		Assert.Equal("hp: 100", Hud("HealthText"));
		Assert.Equal(630f * Screen.width / 1280, Gui.crossGui.pixelInset.x, 2); // laid out for the screen
		WeaponController weapons = LevelControl.playerWeapon;
		Assert.Equal(new[] { "USP Tactical", "Mp5" }, new[] { weapons.weapons[1].name, weapons.weapons[2].name });
		Assert.Equal(2, weapons.currentWeapon);
		Assert.Equal("30/30", Hud("WeaponIconText")); // the Mp5's magazine of the 60 bullets given
		Assert.Equal("2", Hud("GrenadeIconText"));
		// The level gives 24 rounds of mm42 and an 80-round cap for automatic weapons.
		Assert.Equal(24, weapons.mm42);
		Assert.Equal(80, weapons.maximumBullets.autoBullets);
		Assert.Equal("Продолжить", Menu("MainPanel/ResumeButton/Text"));
		// The Russian menu strings show that the saved language was applied to the menus at load.
		Assert.Equal("Больница. Найдите выход из запертой палаты.", Menu("MainPanel/MenuDescription/Notes/LevelDescription"));
		Assert.True(LevelControl.allowPause);
		Assert.Equal("Hospital", Gui.levelControl.currentLevelCodename);
		NoErrors();
	}

	[Fact]
	public void ObjectivesComeOnceFromTriggersAndTheSearchedWallAndGoWhenRemovedOrDone()
	{
		EnemyTests.Level(); // the bomber on patrol would see the player walk and blow up on him
		// The player enters and leaves the info trigger twice, and only one objective results.
		for (int i = 0; i < 2; i++)
		{
			LevelControl.player.transform.position = GameObject.Find("InfoTrigger").transform.position;
			Engine.Frame();
			LevelControl.player.transform.position = Vector3.zero;
			Engine.Frame();
		}
		Assert.Equal(1, Gui.objectivesScroll.childCount);
		ObjectiveItem item = Gui.objectivesScroll.GetChild(0).GetComponent<ObjectiveItem>();
		Assert.Equal("FINDEXIT", item.objectiveCode);
		Assert.Equal("Find the way out of the hospital", item.objectiveText.text);
		Assert.Equal("New objective added", Hud("LogMessage"));
		Assert.True(Gui.blink);
		NoteHelper.RemoveNote("FINDEXIT");
		// The frame lets the removed item leave the scroll before its children are counted.
		Engine.Frame();
		Assert.Equal(0, Gui.objectivesScroll.childCount);

		// The objective zone on the way adds its objective once; the wall ahead shows in the message bar
		// and, searched, adds its pictured objective until the search ends.
		for (int i = 0; i < 2; i++)
		{
			// Walking forward for 3 s twice passes the same objective zone both times, and it adds
			// its objective only once.
			Engine.Hold("w");
			Run(3);
			Engine.Release("w");
			LevelControl.player.transform.position = Vector3.zero;
			Engine.Frame();
		}
		Assert.Equal(1, Gui.objectivesScroll.childCount);
		Assert.Equal("Get through to the sawmill", Gui.objectivesScroll.GetChild(0).GetComponent<ObjectiveItem>().objectiveText.text);
		NoteHelper.RemoveAllNotes();
		LevelControl.player.transform.position = new Vector3(0, 0, 3);
		Engine.Frame();
		Assert.Equal("Search the wall", Hud("Message"));
		// Searching the wall adds SEARCHWALL with a picture, and the objective is gone 2 s later.
		Key("f");
		item = Gui.objectivesScroll.GetChild(0).GetComponent<ObjectiveItem>();
		Assert.Equal("SEARCHWALL", item.objectiveCode);
		Assert.NotNull(item.objectiveIcon.sprite);
		Run(2);
		Assert.Equal(0, Gui.objectivesScroll.childCount);
	}

	[Fact]
	public void EscapeOpensTheMenuAndSlowsTimeItsSettingsApplyAndSaveAgainClosesItAndIsRefusedWhileAimed()
	{
		Level();
		Key("escape");
		// The menu slows time to 0.01 instead of stopping it, and it shows the main and notes
		// panels with the GUI hidden.
		Assert.Equal(0.01f, Time.timeScale);
		Assert.True(Gui.mainPanel.gameObject.activeSelf);
		Assert.True(Gui.notesPanel.gameObject.activeSelf);
		Assert.False(LevelControl.guiHolder.gameObject.activeSelf);
		GameObject.Find("SettingsButton").GetComponent<Button>().onClick.Invoke();
		GameObject.Find("LookSlider").GetComponent<Slider>().value = 4;
		GameObject.Find("AimSlider").GetComponent<Slider>().value = 0.5f;
		GameObject.Find("TriggerToggle").GetComponent<Toggle>().isOn = false;
		GameObject.Find("FPSToggle").GetComponent<Toggle>().isOn = true;
		UniversalJoystick joystick = Gui.joystick;
		// Each setting applies at once to the joystick or the player and is saved under its key.
		Assert.Equal(new[] { 4f, 4f, 0.5f }, new[] { joystick.sensivity, PlayerPrefs.GetFloat("LookSens"), PlayerPrefs.GetFloat("AimSens") });
		Assert.False(LevelControl.playerStateMachine.triggerIsOn);
		Assert.True(LevelControl.playerStateMachine.motion.fpsMode);
		Assert.Equal(new[] { 0, 1 }, new[] { PlayerPrefs.GetInt("triggermode"), PlayerPrefs.GetInt("fpsmode") });
		Key("escape");
		Assert.Equal(1f, Time.timeScale);
		Assert.False(Gui.mainPanel.gameObject.activeSelf);
		Assert.True(LevelControl.guiHolder.gameObject.activeSelf);
		LevelControl.playerStateMachine.aimed = true;
		// While the player is aimed, escape neither pauses nor changes the time scale.
		Key("escape");
		Assert.False(Gui.pauseStatus);
		Assert.Equal(1f, Time.timeScale);

		Scenes.Load(1); // the saved modes come back on the next level's toggles and player
		Engine.Frame();
		Key("escape");
		GameObject.Find("SettingsButton").GetComponent<Button>().onClick.Invoke();
		Engine.Frame();
		Assert.False(GameObject.Find("TriggerToggle").GetComponent<Toggle>().isOn);
		Assert.True(GameObject.Find("FPSToggle").GetComponent<Toggle>().isOn);
		Assert.True(LevelControl.playerStateMachine.motion.fpsMode);
	}

	[Fact]
	public void RestartReloadsBehindTheSplashDryStartErasesSavesAndTheNextLevelLoads()
	{
		Level();
		// Loading the level marks it opened and last played.
		Assert.Equal(1, PlayerPrefs.GetInt("Level1IsOpened"));
		Assert.Equal(1, PlayerPrefs.GetInt("LastPlayedLevel"));
		PlayerPrefs.SetInt("HospitalSavedData", 3);
		PlayerPrefs.SetInt("DryStart", 1);
		GameObject player = LevelControl.player;
		LevelControl.allowPause = false;
		SplashScreen splash = Gui.splash;
		Gui.RestartLevel();
		// The old player survives until just before the splash's fade time ends and is gone 0.1 s
		// later. The reload then restores pause and erases the level's save and DryStart.
		Run(splash.fadeTime - 0.1f);
		Assert.True(splash.splashImage.gameObject.activeSelf);
		Assert.True(player != null);
		Run(0.1f);
		Assert.True(player == null);
		Assert.NotNull(LevelControl.player);
		Assert.True(LevelControl.allowPause);
		Assert.False(PlayerPrefs.HasKey("HospitalSavedData"));
		Assert.False(PlayerPrefs.HasKey("DryStart"));
		Engine.Frame();
		// With the index 0, the next level loads scene 0 once the splash fades.
		Gui.LoadNextLevel(0);
		Run(Gui.splash.fadeTime + 0.02f);
		Assert.Equal(0, Application.loadedLevel);
		NoErrors();
	}

	[Fact]
	public void RestartAndQuitFromThePauseMenuRunAtNormalSpeed()
	{
		Level();
		Key("escape");
		GameObject player = LevelControl.player;
		GameObject.Find("RestartButton").GetComponent<Button>().onClick.Invoke();
		// The restart completes within the fade time measured at normal frame steps, even though
		// the pause menu slowed time.
		Run(Gui.splash.fadeTime + 0.02f);
		Assert.True(player == null);
		Key("escape");
		GameObject.Find("QuitButton").GetComponent<Button>().onClick.Invoke();
		Engine.Frame();
		Assert.Equal(0, Application.loadedLevel);
		// Quitting from the pause menu loads scene 0 and restores normal time.
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void TranslationsFallBackToTheCodeOrEnglishAndFollowALanguageChange()
	{
		Level();
		// An unknown code comes back as itself from the menu lookup, as null from the level
		// lookup, and as itself from GetTranslate.
		Assert.Equal("NOSUCHCODE", Gui.GetMenuTranslatedString("NOSUCHCODE"));
		Assert.Null(Gui.GetTranslatedStringByLevel("NOSUCHCODE"));
		Assert.Equal("Level up!", GetTranslate.ByCode("LEVELUP")); // no language saved: English
		PlayerPrefs.SetString("Language", "Russian");
		// A Russian save made before scene 2 loads changes GetTranslate's result and the store's
		// labels.
		Scenes.Load(2); // the store translates its labels as the level wakes
		Engine.Frame();
		Assert.Equal("Новый уровень!", GetTranslate.ByCode("LEVELUP"));
		Transform store = ArenaStore.arenaTerminal.transform;
		Assert.Equal(new[] { "Оружие", "Тяжёлый" }, new[] { "WeaponTab/Text", "SupportStore/BuyHeavy/Text" }.Select(t => store.Find(t).GetComponent<Text>().text));
		Assert.Equal("MISSING", GetTranslate.ByCode("MISSING"));
	}

	[Fact]
	public void PlacedEnemiesAreTrackedAcrossSpawnerGroupsAndAllDestroyedTogether()
	{
		Level();
		LevelControl level = Gui.levelControl;
		// Clearing the level's enemies first leaves only the test's spawners to place.
		level.DestroyAllEnemies();
		Transform[] spawners = new[] { firstGen.SquareHead, firstGen.None }.Select(kind =>
		{
			EnemySpawner spawner = Scenes.Obj<EnemySpawner>("TestSpawner");
			spawner.gameObject.AddComponent<MeshRenderer>();
			spawner.generationType = gType.Neutral;
			spawner.firstGeneration = kind;
			return spawner.transform;
		}).ToArray();
		Engine.Frame();
		level.ManualPlaceEnemies(spawners);
		// Each placing adds one enemy from the SquareHead spawner and none from the None spawner.
		// The two calls therefore add up to 2, and one clear removes both.
		level.ManualPlaceEnemies(spawners);
		Assert.Equal(2, level.enemiesOnSector.Length);
		Transform first = level.enemiesOnSector[0];
		level.DestroyAllEnemies();
		Assert.Empty(level.enemiesOnSector);
		// The destroyed enemy reads as null only after a frame has passed.
		Engine.Frame();
		Assert.True(first == null);
	}
}
