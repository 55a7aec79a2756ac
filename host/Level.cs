// Host builder for scenes 1 and 2: the objects a story level or an arena holds, by the names the
// scripts find: "_SceneParameters", the player, "_global" (HUD, joystick, menus, black screen) and
// "LoadScreenCanvas", in a story level a note, an objective zone and grass on the terrain, then the
// level's enemies, doors and arena parts.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>
	/// Builds in a fixed order because later steps look up what earlier ones made. AddEnemies finds
	/// "_SceneParameters" to set its patrol points, ArenaTerminal reads the two weapon ids from it,
	/// and AddDoors finds "Player", "_global" with its InGameGUI, and the fighters AddEnemies
	/// placed. So the parameters, BuildPlayer and Global must all run before the last three calls.
	/// </summary>
	static void Level(bool arena)
	{
		SceneParams level = Obj<SceneParams>("_SceneParameters");
		level.levelIsArena = arena;
		level.sceneName = arena ? "Arena" : "Hospital";
		level.sectorModules = new[] { Obj("Sector1") };
		// The arena store's first weapon slot shows this id and its second slot shows
		// givePrimaryWeapon. In the arena that gives 1 and 0.
		level.giveSecondaryWeapon = 1;
		level.givePrimaryWeapon = arena ? 0 : 3; // the arena starts with the pistol only, as its store does
		level.startmm42 = 24;
		level.startbullets = 60;
		level.startshells = 10;
		level.maxBullets = 80;
		level.levelMusic = (AudioClip)Resources.Load("Sounds/Music/" + level.sceneName);
		BuildPlayer();
		Global();
		SplashScreen splash = Obj<SplashScreen>("LoadScreenCanvas");
		splash.splashImage = Obj<Image>("Splash", splash.transform);
		splash.splashImage.gameObject.SetActive(false);
		// Three splash sprites are loaded by path, Sprites/Splash0 to Sprites/Splash2, each loaded
		// as type Sprite.
		splash.levelSplashes = new Sprite[3];
		for (int i = 0; i < 3; i++)
			splash.levelSplashes[i] = (Sprite)Resources.Load("Sprites/Splash" + i, typeof(Sprite));
		GameObject objective = Engine.Prefab("Prefabs/Gui/GameMenu/ObjectiveItem");
		objective.AddComponent<RectTransform>();
		objective.AddComponent<ObjectiveItem>();
		Obj<Text>("Text", objective.transform);
		Obj<Image>("Icon", objective.transform);
		if (!arena)
		{
			// The note trigger is a 2 m box centred at (-6, 1, -6), behind and to the left of the
			// player's start at the origin, who faces +z.
			BoxCollider note = Obj<BoxCollider>("InfoTrigger");
			note.transform.position = new Vector3(-6, 1, -6);
			note.size = new Vector3(2, 2, 2);
			note.isTrigger = true;
			note.gameObject.AddComponent<InfoTrigger>().noteCode = "FINDEXIT";
			// Across makes a 10 x 4 x 1 trigger at z = 8 that spans x from -5 to 5. It lies
			// between the start and the first SquareHead at z = 14.
			Across<AddObjective>("ObjectiveZone", 8).objCode = "REACHSAWMILL";
			Terrain ground = Obj<Terrain>("Terrain");
			// The terrain corner at (-130, 0, -50) with a size of 240 x 150 covers x from -130 to
			// 110 and z from -50 to 100. That takes in the set-piece row at z = -40 (x from -120
			// to 102 for spots 0 to 37) and the gas-station spawners at z = 90.
			ground.transform.position = new Vector3(-130, 0, -50);
			ground.terrainData = new TerrainData { size = new Vector3(240, 10, 150) };
			Grass grass = Obj<Grass>("Grass", ground.transform);
			grass.material = new Material(new Shader());
			grass.BladesCount = 2000;
			grass.size = new Vector2(0.2f, 0.6f);
		}
		// In an arena, AddEnemies stops after the prefabs and patrol points, and AddDoors returns
		// at once, so only AddArena places anything.
		AddEnemies(arena);
		AddDoors(arena);
		if (arena) AddArena();
	}

	/// <summary>A legacy GUI picture laid out at the editor's 1280x800.</summary>
	static GUITexture HudPicture(string name, Transform parent, float x, float y, float width, float height)
	{
		// pixelInset places the picture in pixels of the 1280x800 layout. For example, the 20 x 20
		// cross at (630, 390) is centred on (640, 400), the middle of the screen.
		GUITexture t = Obj<GUITexture>(name, parent);
		t.pixelInset = new Rect(x, y, width, height);
		return t;
	}

	static GUIText HudText(string name, Transform parent, float x, float y)
	{
		GUIText t = Obj<GUIText>(name, parent);
		t.pixelOffset = new Vector2(x, y);
		t.fontSize = 24;
		return t;
	}

	/// <summary>A UI text whose text is the translation code the menus look up.</summary>
	static Text Caption(string name, Transform parent, string code)
	{
		Text t = Obj<Text>(name, parent);
		t.text = code;
		return t;
	}

	/// <summary>
	/// Each call makes a new button with a "Text" caption child holding the code. Buttons that
	/// share a name (RestartButton, QuitButton) are told apart only by their parent panel.
	/// </summary>
	static void MenuButton(string name, Transform parent, string code, UnityAction click)
	{
		Button b = Obj<Button>(name, parent);
		Caption("Text", b.transform, code);
		b.onClick.AddListener(click);
	}

	/// <summary>
	/// A panel made inactive hides its whole subtree, while its children keep their own active
	/// flag. For example, the ScrollContent under Settings is active but not shown until Settings
	/// is.
	/// </summary>
	static Transform MenuPanel(string name, Transform parent, bool active = true)
	{
		GameObject g = Obj(name, parent);
		g.AddComponent<RectTransform>();
		g.SetActive(active);
		return g.transform;
	}

	/// <summary>"_global": the level's scripts, the HUD (Gui), the joystick, the menus and the black screen.</summary>
	static void Global()
	{
		// AddDoors later takes InGameGUI and the "Gui" child from this object for the
		// level-restart screen.
		GameObject global = Obj("_global");
		global.AddComponent<AudioSource>();
		global.AddComponent<MusicPlayer>();
		global.AddComponent<ObjectPools>();
		InGameGUI gui = global.AddComponent<InGameGUI>();
		gui.healthSimpleTexture = (Texture2D)Resources.Load("Textures/Gui/Health");
		gui.healthPackTexture = (Texture2D)Resources.Load("Textures/Gui/HealthPack");
		gui.notificationSound = (AudioClip)Resources.Load("Sounds/Gui/Notification");
		global.AddComponent<LevelControl>();

		// Onscreen holds the HUD pictures and texts, and the joystick is made beside it under Gui,
		// not inside it.
		Transform onscreen = Obj("Onscreen", Obj("Gui", global.transform).transform).transform;
		HudPicture("Cross", onscreen, 630, 390, 20, 20);
		// Both full-screen tints start at alpha 0, so they draw nothing until their colour is
		// changed.
		HudPicture("ScreenBlood", onscreen, 0, 0, 1280, 800).color = new Color(1, 0, 0, 0);
		HudPicture("ScreenHeal", onscreen, 0, 0, 1280, 800).color = new Color(0, 1, 0, 0);
		Transform ring = MenuPanel("DamageRingCanvas", onscreen);
		Obj<Image>("DamageRing", ring).color = new Color(1, 0, 0, 0);
		Caption("CoverText", ring, "FINDCOVER");
		HudPicture("WeaponIcon", onscreen, 1100, 680, 160, 80);
		HudText("WeaponIconText", onscreen, 1110, 670);
		HudPicture("MenuIcon", onscreen, 1200, 20, 60, 60);
		HudPicture("GrenadeIcon", onscreen, 1100, 600, 60, 60);
		HudText("GrenadeIconText", onscreen, 1170, 630);
		HudPicture("HealthBar", onscreen, 20, 700, 200, 80);
		HudText("HealthText", onscreen, 40, 750);
		// Only the message bar starts hidden. The Message text over it stays active.
		HudPicture("MessageBar", onscreen, 340, 120, 600, 60).gameObject.SetActive(false);
		HudText("Message", onscreen, 360, 160);
		HudPicture("LogBar", onscreen, 340, 20, 600, 60);
		HudText("LogMessage", onscreen, 360, 60);

		Transform stick = Obj<UniversalJoystick>("Joystick", onscreen.parent).transform;
		HudPicture("JoystickFrame", stick, 40, 40, 200, 200);
		HudPicture("JoystickButton", stick, 100, 100, 80, 80);
		HudPicture("JoystickArea", stick, 0, 0, 400, 400);
		HudPicture("AimArea", stick, 640, 0, 640, 800);
		HudPicture("AimButton", stick, 1120, 200, 120, 120);
		HudPicture("ActionButton", stick, 980, 200, 100, 100);
		HudPicture("ActionArea", stick, 960, 180, 140, 140);
		HudPicture("GrenadeButton", stick, 1120, 360, 100, 100);
		UniversalJoystick joystick = stick.GetComponent<UniversalJoystick>();
		joystick.controlKeys = new ControlKeys
		{
			healKey = new ControlMapping { keyboardKey = "h", joystickKey = KeyCode.JoystickButton6, buttonRect = onscreen.Find("HealthBar").GetComponent<GUITexture>() },
			menuKey = new ControlMapping { joystickKey = KeyCode.JoystickButton7, buttonRect = onscreen.Find("MenuIcon").GetComponent<GUITexture>() },
			resetView = new ControlMapping { joystickKey = KeyCode.JoystickButton9, buttonRect = HudPicture("ResetViewButton", stick, 1180, 700, 80, 80) },
		};

		Transform menu = MenuPanel("Menu Canvas", global.transform);
		// The skip button is created and then hidden at once, so it starts off while the menu
		// canvas itself stays active.
		MenuButton("SkipButton", menu, "SKIP", gui.SkipCutscene);
		menu.Find("SkipButton").gameObject.SetActive(false);
		Transform main = MenuPanel("MainPanel", menu, false);
		MenuButton("ResumeButton", main, "RESUME", gui.CloseMenu);
		MenuButton("NotesButton", main, "NOTES", gui.ShowNotesPanel);
		MenuButton("SettingsButton", main, "SETTINGS", gui.ShowSettingsPanel);
		MenuButton("DebugButton", main, "DEBUG", gui.ShowDebugPanel);
		MenuButton("RestartButton", main, "RESTART", gui.RestartLevel);
		MenuButton("QuitButton", main, "QUIT", gui.Quit);
		Transform descriptions = MenuPanel("MenuDescription", main);
		Transform notes = MenuPanel("Notes", descriptions);
		Caption("LevelDescription", notes, "LEVELDESCR");
		Transform objectives = MenuPanel("ObjectivesPanel", notes);
		Caption("Title", objectives, "OBJECTIVES");
		MenuPanel("ScrollContent", objectives);
		// The Settings panel starts hidden. Its sliders and toggles are built inside its
		// ScrollContent.
		Transform settings = MenuPanel("ScrollContent", MenuPanel("Settings", descriptions, false));
		Slider look = Obj<Slider>("LookSlider", settings);
		Caption("Text", look.transform, "LOOKSENS");
		// The slider passes its float value straight to the joystick's sensitivity setters.
		look.onValueChanged.AddListener(joystick.SetLookSensivity);
		Slider aim = Obj<Slider>("AimSlider", settings);
		Caption("Text", aim.transform, "AIMSENS");
		aim.onValueChanged.AddListener(joystick.SetAimSensivity);
		Toggle trigger = Obj<Toggle>("TriggerToggle", settings);
		trigger.isOn = true;
		trigger.gameObject.AddComponent<TriggerModeLoader>();
		Caption("Text", trigger.transform, "TRIGGERMODE");
		trigger.onValueChanged.AddListener(gui.TurnTriggerMode);
		Toggle fps = Obj<Toggle>("FPSToggle", settings);
		fps.gameObject.AddComponent<FPSModeLoader>();
		Caption("Text", fps.transform, "FPSMODE");
		fps.onValueChanged.AddListener(gui.TurnFPSMode);
		Transform debug = MenuPanel("ScrollContent", MenuPanel("Debug", descriptions, false));
		Caption("Text", Obj<Toggle>("ALToggle", debug).transform, "AUTOLOAD");

		// The death panel and the arena-end panel start hidden, and each has its own quit button
		// wired to the same handler.
		Transform death = MenuPanel("DeathPanel", menu, false);
		Caption("Title", death, "YOUDIED");
		MenuButton("RestartButton", death, "RESTART", gui.RestartLevel);
		MenuButton("QuitButton", death, "QUIT", gui.Quit);
		Transform win = MenuPanel("ArenaEndPanel", menu, false);
		Caption("Title", win, "ARENAWIN");
		MenuButton("QuitButton", win, "QUIT", gui.Quit);
		// The BossHealth holder is active and its inner Panel is not. The face, name and health
		// bar stay hidden until that Panel is shown.
		Transform boss = MenuPanel("Panel", MenuPanel("BossHealth", menu), false);
		Obj<Image>("BossFace", boss);
		Obj<Text>("BossName", boss);
		Obj<Image>("HealthBar", boss);

		// The arena's counters and messages; InGameGUI shows them in an arena only.
		Transform stats = MenuPanel("ArenaStats", menu, false);
		// The arena's cache, enemy and wave counters are three texts named for what they show.
		foreach (string counter in new[] { "Cache", "Enemies", "Wave" })
			Obj<Text>(counter, stats);
		Obj<Image>("ExpBar", stats);
		Transform messages = MenuPanel("Messages", menu);
		// Message0 to Message2 each carry a 2 s TextFade clip under the name the clip was made
		// with, and each starts hidden.
		for (int i = 0; i < 3; i++)
		{
			Text message = Obj<Text>("Message" + i, messages);
			message.gameObject.AddComponent<Animation>().AddClip(Clip("TextFade", 2), "TextFade");
			message.gameObject.SetActive(false);
		}
		// The wave panel carries the 3 s next-wave and level-up clips and starts hidden.
		Transform wave = MenuPanel("MessagePanel", menu);
		Animation waveAnimation = wave.gameObject.AddComponent<Animation>();
		waveAnimation.AddClip(Clip("ArenaMessageNextwave", 3), "ArenaMessageNextwave");
		waveAnimation.AddClip(Clip("ArenaMessageLevelup", 3), "ArenaMessageLevelup");
		Obj<Text>("WaveMessage", wave);
		wave.gameObject.SetActive(false);

		// The black screen sits directly under _global, outside Gui, as a full-screen picture at
		// alpha 0.
		HudPicture("BlackScreen", global.transform, 0, 0, 1280, 800).color = new Color(0, 0, 0, 0);
	}
}
