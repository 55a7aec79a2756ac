/*
 * Runs the in-game HUD, the pause menu and the arena overlays of a level. Awake applies the saved
 * language, quality, resolution and frame-rate settings and, in arena mode, caches the arena
 * widgets. Start looks up the scene objects by path, builds the timers and restores the saved
 * input modes. Update then polls a set of boolean flags, and each flagged effect (log bar, blood,
 * heal, damage ring, fade, blinking) advances from its own Timer or from Time.deltaTime. The log
 * bar is a small state machine that steps by swapping the logAction delegate. The static arena
 * members let other code post messages and stats without an instance, once SetUpArenaLog and
 * SetUpArenaStats have run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityEngine.UI;
using UnityScript.Lang;

using Object = UnityEngine.Object;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;
using Math = System.Math;
using Array = System.Array;

[Serializable]
public class InGameGUI : MonoBehaviour
{
	/// <summary>
	/// Filled by StoreAndLoadScreenRes from the screen size saved on the first run, not from the
	/// current screen.
	/// </summary>
	[NonSerialized]
	public Vector2 originalScreenSize;
	[NonSerialized]
	public GameObject player;
	[NonSerialized]
	public CutsceneManager currentCutscene;
	[NonSerialized]
	public Transform skipButton;
	[NonSerialized]
	public Transform cross;
	[NonSerialized]
	public GUITexture crossGui;
	[NonSerialized]
	public Transform screenBlood;
	[NonSerialized]
	public GUITexture screenBloodGui;
	[NonSerialized]
	public Transform deathPanel;
	[NonSerialized]
	public Transform arenaEndPanel;
	[NonSerialized]
	public GUITexture blackScreenGui;
	/// <summary>
	/// While set, Update darkens the black screen every frame and OpenMenu refuses to open; nothing
	/// in this class sets it back to false.
	/// </summary>
	[NonSerialized]
	public bool blackout;
	[NonSerialized]
	public bool screenBloodIsUpdating;
	/// <summary>
	/// When set, the blood overlay holds its current alpha even though screenBloodIsUpdating stays
	/// true.
	/// </summary>
	[NonSerialized]
	public bool lockScreenBlood;
	[NonSerialized]
	public Image damageRing;
	[NonSerialized]
	public Vector3 damageSourcePosition;
	[NonSerialized]
	public Transform playerCameraTransform;
	[NonSerialized]
	public bool updateDamageRing;
	[NonSerialized]
	public Timer damageRingTimer;
	[NonSerialized]
	public float damageRingShowTime = 2f;
	[NonSerialized]
	public Transform weaponIcon;
	[NonSerialized]
	public Transform weaponIconText;
	[NonSerialized]
	public GUITexture weaponIconGui;
	[NonSerialized]
	public GUIText weaponIconTextGui;
	[NonSerialized]
	public Transform menuButton;
	[NonSerialized]
	public GUITexture menuButtonGui;
	[NonSerialized]
	public Timer menuButtonBlinkTimer;
	[NonSerialized]
	public bool blink;
	[NonSerialized]
	public Transform grenadeIcon;
	[NonSerialized]
	public Transform grenadeIconText;
	[NonSerialized]
	public GUITexture grenadeIconGui;
	[NonSerialized]
	public GUIText grenadeIconTextGui;
	[NonSerialized]
	public Transform messageBar;
	[NonSerialized]
	public Transform messageText;
	[NonSerialized]
	public GUIText messageTextGui;
	/// <summary>
	/// Starts true with logAction set to HidingLog, so the first frames slide the log bar out of
	/// view before clearing this flag.
	/// </summary>
	[NonSerialized]
	public bool logIsUpdating = true;
	[NonSerialized]
	public Transform logBar;
	[NonSerialized]
	public GUITexture logBarGui;
	/// <summary>
	/// The hidden positions are one bar height below the showing positions; SetupTextGui computes
	/// all four.
	/// </summary>
	[NonSerialized]
	public float logHiddenPosY;
	[NonSerialized]
	public float logShowingPosY;
	[NonSerialized]
	public Transform logMessage;
	[NonSerialized]
	public GUIText logMessageGui;
	[NonSerialized]
	public float logMessageHiddenY;
	[NonSerialized]
	public float logMessageShowingY;
	/// <summary>
	/// Length in seconds of the current log phase. Each phase sets the next one's length: 0.1 show
	/// bar, 0.2 show text, 0.1 hide text, 0.3 hide bar.
	/// </summary>
	[NonSerialized]
	public float logSpeed = 0.3f;
	[NonSerialized]
	public float logTextTime = 1f;
	[NonSerialized]
	public Timer logTimer;
	/// <summary>
	/// The log phase that Update runs each frame while logIsUpdating is set.
	/// </summary>
	[NonSerialized]
	public Action logAction;
	/// <summary>
	/// While set, LogMessage drops new messages until HidingMessage clears it.
	/// </summary>
	[NonSerialized]
	public bool importantMessage;
	[NonSerialized]
	public UniversalJoystick joystick;
	[NonSerialized]
	public LevelControl levelControl;
	[NonSerialized]
	public Transform guiHolder;
	[NonSerialized]
	public bool pauseStatus;
	[NonSerialized]
	public Transform menuCanvas;
	[NonSerialized]
	public Transform mainPanel;
	[NonSerialized]
	public Transform settingsPanel;
	[NonSerialized]
	public Transform debugPanel;
	[NonSerialized]
	public Transform menuDescriptions;
	[NonSerialized]
	public Transform notesPanel;
	[NonSerialized]
	public Transform objectivesScroll;
	[NonSerialized]
	public Slider lookSlider;
	[NonSerialized]
	public Slider aimSlider;
	[NonSerialized]
	public Toggle autoloadSwitch;
	[NonSerialized]
	public string chosenLanguage = "English";
	[NonSerialized]
	public Timer fadeTimer;
	[NonSerialized]
	public bool updateFading;
	/// <summary>
	/// Start and end alpha of the black-screen fade that FadingScreen runs.
	/// </summary>
	[NonSerialized]
	public float from;
	[NonSerialized]
	public float to;
	[NonSerialized]
	public float fadeTime = 2f;
	[NonSerialized]
	public Text findCoverText;
	[NonSerialized]
	public bool updateTextBlink;
	[NonSerialized]
	public Timer blinkTextTimer;
	[NonSerialized]
	public Transform healthBack;
	[NonSerialized]
	public GUITexture healthBackGui;
	public Texture2D healthSimpleTexture;
	public Texture2D healthPackTexture;
	[NonSerialized]
	public Transform healthText;
	[NonSerialized]
	public GUIText healthTextGui;
	[NonSerialized]
	public Transform screenHeal;
	[NonSerialized]
	public GUITexture screenHealGui;
	[NonSerialized]
	public bool screenHealIsUpdating;
	[NonSerialized]
	public Image bossHealth;
	[NonSerialized]
	public Transform bossPanel;
	[NonSerialized]
	public AudioSource audioSrc;
	public AudioClip notificationSound;
	public SplashScreen splash;
	public int nextLevel;
	public Transform messageHolder;
	public Transform[] messages;
	[NonSerialized]
	public static Animation[] mesAnimations;
	[NonSerialized]
	public static int lastMessage;
	[NonSerialized]
	public static Transform arenaStats;
	[NonSerialized]
	public static Text cacheText;
	[NonSerialized]
	public static Text enemyLeftText;
	[NonSerialized]
	public static Text waveText;
	[NonSerialized]
	public static Image expBar;
	[NonSerialized]
	public static Text waveMessage;
	[NonSerialized]
	public static Animation waveMesAni;
	[NonSerialized]
	public static int desiredFPS = 1;

	/// <summary>
	/// Update calls logAction as soon as logIsUpdating is true, so the delegate needs a phase from
	/// construction.
	/// </summary>
	public InGameGUI()
	{
		logAction = HidingLog;
	}

	public virtual void Awake()
	{
		if (PlayerPrefs.HasKey("Language"))
			chosenLanguage = PlayerPrefs.GetString("Language");
		// A language change reloads the level: the table is read again before the store translates.
		GetTranslate.SetUP();
		SetQualitySettings();
		// These run in Awake so that the static arena widgets exist before Start calls
		// LoadArenaStats.
		if (SceneParams.arenaStatus)
		{
			SetUpArenaLog();
			SetUpArenaStats();
			ArenaStore.Configure();
		}
	}

	/// <summary>
	/// On the first run, quality 1 and a 40 fps cap are used. SetQualityTo stores the level it
	/// sets, so the key exists on later runs.
	/// </summary>
	public virtual void SetQualitySettings()
	{
		if (!PlayerPrefs.HasKey("Quality"))
			SetQualityTo(1);
		else
			SetQualityTo(PlayerPrefs.GetInt("Quality"));
		
		StoreAndLoadScreenRes();

		if (!PlayerPrefs.HasKey("LimFPS"))
			SetNewFPS(40);
		else
			SetNewFPS(PlayerPrefs.GetInt("LimFPS"));
	}

	/// <summary>
	/// The order matters. SetGuiToScreenSize finds healthTextGui before UpdateHealthText writes it,
	/// and SetMenuVariables finds skipButton, which Update reads every frame.
	/// </summary>
	public virtual void Start()
	{
		audioSrc = gameObject.GetComponent<AudioSource>();
		joystick = gameObject.GetComponentInChildren<UniversalJoystick>();
		levelControl = gameObject.GetComponent<LevelControl>();
		logTimer = new Timer();
		fadeTimer = new Timer();

		logTimer.Reset();
		
		// Paths that start with "/" are looked up from the scene root, whatever this object's
		// place in the hierarchy.
		guiHolder = transform.Find("/_global/Gui");
		cross = transform.Find("/_global/Gui/Onscreen/Cross");
		crossGui = cross.GetComponent<GUITexture>();
		screenBlood = transform.Find("/_global/Gui/Onscreen/ScreenBlood");
		screenBloodGui = screenBlood.GetComponent<GUITexture>();
		screenHeal = transform.Find("/_global/Gui/Onscreen/ScreenHeal");
		screenHealGui = screenHeal.GetComponent<GUITexture>();
		blackScreenGui = transform.Find("/_global/BlackScreen").gameObject.GetComponent<GUITexture>();
		damageRing = guiHolder.Find("Onscreen/DamageRingCanvas/DamageRing").gameObject.GetComponent<Image>();
		findCoverText = guiHolder.Find("Onscreen/DamageRingCanvas/CoverText").gameObject.GetComponent<Text>();
		playerCameraTransform = GameObject.Find("PlayerCamera").transform;
		
		damageRingTimer = new Timer();
		blinkTextTimer = new Timer();

		SetGuiToScreenSize();
		SetMenuVariables();
		TranslateAllMenus();
		// Resets timeScale and fixedDeltaTime in case a previous scene left them slowed.
		SetPause(false);
		Cursor.visible = false;
		Cursor.lockState = CursorLockMode.Locked;
		PlayerDamageReciever player = LevelControl.player.GetComponent<PlayerDamageReciever>();
		UpdateHealthText(player.health);
		splash = GameObject.Find("LoadScreenCanvas").GetComponent<SplashScreen>();
		if (SceneParams.arenaStatus)
			LoadArenaStats();
		//input from settings
		if (PlayerPrefs.HasKey("triggermode") && PlayerPrefs.GetInt("triggermode") == 0)
			TurnTriggerMode(false);

		if (PlayerPrefs.HasKey("fpsmode") && PlayerPrefs.GetInt("fpsmode") == 1)
			LevelControl.playerStateMachine.FPSMode();

		if (PlayerPrefs.HasKey("invmode") && PlayerPrefs.GetInt("invmode") == 1)
			LevelControl.playerStateMachine.motion.inverse = -1;

	}

	public virtual void SetGuiToScreenSize()
	{
		Resize.ScreenRelative(blackScreenGui.transform, true);
		Resize.ScreenRelative(cross, true);
		Resize.ScreenRelative(screenBlood, true);
		Resize.ScreenRelative(screenHeal, true);
		SetupWeaponGui();
		SetupTextGui();
	}

	public virtual void Update()
	{

		if (logIsUpdating == true)
			logAction();

		if (screenBloodIsUpdating && !lockScreenBlood)
			UpdateScreenBlood();
		if (screenHealIsUpdating)
			UpdateScreenHeal();
		// Escape or joystick button 10 toggles the menu. If OpenMenu refuses, pauseStatus stays
		// false and the next press tries to open it again.
		if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.JoystickButton10))
		{
			if (!pauseStatus)
				OpenMenu();
			else CloseMenu();
		}
		if (blink)
			BlinkMenuButton();
		if (blackout)
			BlackOutTheScreen();
		if (updateDamageRing)
			CalculateDamageRing();
		if (updateFading)
			FadingScreen();
		if (updateTextBlink)
			BlinkingText();

		// The cutscene can be skipped only while the skip button is shown, with space or joystick
		// button 1.
		if (skipButton.gameObject.activeSelf && (Input.GetKeyDown("space")))
			SkipCutscene();
		if (skipButton.gameObject.activeSelf && (Input.GetKeyDown(KeyCode.JoystickButton1)))
			SkipCutscene();

		// The "o" and "p" keys open and close the arena store whatever mode the level is in.
		if (Input.GetKeyDown("o"))
		{
			ArenaStore.OpenStore();
		}
		if (Input.GetKeyDown("p"))
		{
			ArenaStore.CloseStore();
		}
	}

	/// <summary>
	/// The first run records the screen size. Later runs reuse that record even if the resolution
	/// has changed since.
	/// </summary>
	public virtual void StoreAndLoadScreenRes()
	{
		if (!PlayerPrefs.HasKey("OrigSceenWidth"))
		{
			PlayerPrefs.SetInt("OrigSceenWidth", Screen.width);
			PlayerPrefs.SetInt("OrigSceenHeight", Screen.height);
			originalScreenSize = new Vector2(Screen.width, Screen.height);
		}
		else
			originalScreenSize = new Vector2(PlayerPrefs.GetInt("OrigSceenWidth"), PlayerPrefs.GetInt("OrigSceenHeight"));
	}

	/// <summary>
	/// Toggles the menu icon every half second. It keeps running until StopBlinkMenuButton, which
	/// OpenMenu calls.
	/// </summary>
	public virtual void BlinkMenuButton()
	{
		if ((double)menuButtonBlinkTimer.Seconds() > 0.5)
		{
			menuButtonBlinkTimer.Reset();
			menuButtonGui.enabled = !menuButtonGui.enabled;
		}
	}

	public virtual void StopBlinkMenuButton()
	{
		menuButtonGui.enabled = true;
		blink = false;
	}

	/// <summary>
	/// Adds 0.2 alpha per scaled second, so from 0 the screen is fully black after 5 seconds. It
	/// keeps adding for as long as blackout stays set.
	/// </summary>
	public virtual void BlackOutTheScreen()
	{
		var alpha = blackScreenGui.color.a + 0.2f * Time.deltaTime;
		var color = blackScreenGui.color;
		color.a = alpha;
		blackScreenGui.color = color;
	}

	public virtual void ShowCross()
	{
		crossGui.enabled = true;
	}

	public virtual void HideCross()
	{
		crossGui.enabled = false;
	}

	/// <summary>
	/// Also creates menuButtonBlinkTimer, which BlinkMenuButton needs once blink is set.
	/// </summary>
	public virtual void SetupWeaponGui()
	{
		weaponIcon = transform.Find("/_global/Gui/Onscreen/WeaponIcon");
		weaponIconGui = weaponIcon.GetComponent<GUITexture>();
		Resize.ScreenRelative(weaponIcon, true);
		weaponIconText = transform.Find("/_global/Gui/Onscreen/WeaponIconText");
		weaponIconTextGui = weaponIconText.GetComponent<GUIText>();
		Resize.Text(weaponIconText);
		
		menuButton = transform.Find("/_global/Gui/Onscreen/MenuIcon");
		menuButtonGui = menuButton.GetComponent<GUITexture>();
		Resize.ScreenRelative(menuButton, true);
		menuButtonBlinkTimer = new Timer();
		menuButtonBlinkTimer.Reset();

		grenadeIcon = transform.Find("/_global/Gui/Onscreen/GrenadeIcon");
		grenadeIconGui = grenadeIcon.GetComponent<GUITexture>();
		Resize.ScreenRelative(grenadeIcon, true);
		grenadeIconText = transform.Find("/_global/Gui/Onscreen/GrenadeIconText");
		grenadeIconTextGui = grenadeIconText.GetComponent<GUIText>();
		Resize.Text(grenadeIconText);

		healthBack = transform.Find("/_global/Gui/Onscreen/HealthBar");
		healthBackGui = healthBack.GetComponent<GUITexture>();
		Resize.ScreenRelative(healthBack, true);
		healthText = transform.Find("/_global/Gui/Onscreen/HealthText");
		healthTextGui = healthText.GetComponent<GUIText>();
		Resize.Text(healthText);
	}

	public virtual void SetNewWeaponIcon(Texture2D newTexture) => weaponIconGui.texture = (Texture) newTexture;

	/// <summary>
	/// Shows the magazine count and the total with a slash, e.g. 12 and 90 give "12/90".
	/// </summary>
	public virtual void SetWeaponBulletText(int mag, int all) =>
		weaponIconTextGui.text = RuntimeServices.op_Addition(RuntimeServices.op_Addition((object) mag, "/"), (object) all);

	/// <summary>
	/// Zero hides the icon and the count; any other value shows them again. The text is still
	/// written, so it reads "0" while hidden.
	/// </summary>
	public virtual void SetGrenadeGui(int val)
	{
		if (val == 0)
		{
			grenadeIconGui.enabled = false;
			grenadeIconTextGui.enabled = false;
		}
		else if (!grenadeIconGui.enabled)
		{
			grenadeIconGui.enabled = true;
			grenadeIconTextGui.enabled = true;
		}
		grenadeIconTextGui.text = RuntimeServices.op_Addition((object) val, string.Empty);
	}

	/// <summary>
	/// SetupWeaponGui and SetupTextGui run from SetGuiToScreenSize before the log animation first
	/// needs these positions.
	/// </summary>
	public virtual void SetupTextGui()
	{
		messageBar = transform.Find("/_global/Gui/Onscreen/MessageBar");
		messageText = transform.Find("/_global/Gui/Onscreen/Message");
		messageTextGui = messageText.GetComponent<GUIText>();
		Resize.ScreenRelative(messageBar, true);
		Resize.Text(messageText);
		
		logBar = transform.Find("/_global/Gui/Onscreen/LogBar");
		Resize.ScreenRelative(logBar, true);
		logBarGui = logBar.GetComponent<GUITexture>();
		logMessage = transform.Find("/_global/Gui/Onscreen/LogMessage");
		logMessageGui = logMessage.GetComponent<GUIText>();
		Resize.Text(logMessage);
		// The positions are read after the Resize calls above. For an inset y of 40 and a height
		// of 30, the bar shows at 40 and hides at 10.
		logHiddenPosY = logBarGui.pixelInset.y - logBarGui.pixelInset.height;
		logShowingPosY = logBarGui.pixelInset.y;
		logMessageHiddenY = logMessageGui.pixelOffset.y - logBarGui.pixelInset.height;
		logMessageShowingY = logMessageGui.pixelOffset.y;
	}

	public virtual void SetMessageText(string text)
	{
		messageBar.gameObject.SetActive(true);
		messageTextGui.text = text;
	}

	public virtual void DisableMessage()
	{
		messageBar.gameObject.SetActive(false);
		messageTextGui.text = string.Empty;
	}

	/// <summary>
	/// When idle, this starts the full cycle at ShowLog. When busy with an ordinary message, it
	/// swaps the text and restarts at the text phase, leaving the bar where it is. When busy with
	/// an important message, the new one is dropped; AddNewObjective holds the log this way for six
	/// seconds.
	/// </summary>
	public virtual void LogMessage(string message, float time, bool importance)
	{
		if (!logIsUpdating)
		{
			importantMessage = importance;
			logMessageGui.text = message;
			logTextTime = time;
			ShowLog();
		}
		else if (logIsUpdating && !importantMessage)
		{
			importantMessage = importance;
			logMessageGui.text = message;
			logTextTime = time;
			logSpeed = 0.2f;
			logTimer.Reset();
			logAction = ShowingMessage;
		}
	}

	public virtual void ShowLog()
	{
		logTimer.Reset();
		logIsUpdating = true;
		logSpeed = 0.1f;
		logAction = ShowingLog;
	}

	/// <summary>
	/// Slides the bar up over logSpeed while its alpha rises to 0.5. At 0.05 s of 0.1 s the bar is
	/// halfway and the alpha is 0.25.
	/// </summary>
	public virtual void ShowingLog()
	{
		if (logTimer.Seconds() < logSpeed)
		{
			float barY = Mathf.Lerp(logHiddenPosY, logShowingPosY, logTimer.Seconds() / logSpeed);
			var pixelInset = logBarGui.pixelInset;
			pixelInset.y = barY;
			logBarGui.pixelInset = pixelInset;
			float barAlpha = logTimer.Seconds() / logSpeed / 2;
			var color = logBarGui.color;
			color.a = barAlpha;
			logBarGui.color = color;
		}
		else
		{
			logTimer.Reset();
			logSpeed = 0.2f;
			logAction = ShowingMessage;
		}
	}

	/// <summary>
	/// The text slides in and fades from 0 to 1 over 0.2 s, then is held until logSpeed plus
	/// logTextTime has passed, e.g. 0.2 + 6 = 6.2 s, before the hide phase.
	/// </summary>
	public virtual void ShowingMessage()
	{
		if (logTimer.Seconds() < logSpeed)
		{
			float textY = Mathf.Lerp(logMessageHiddenY, logMessageShowingY, logTimer.Seconds()/logSpeed);
			var pixelOffset = logMessageGui.pixelOffset;
			pixelOffset.y = textY;
			logMessageGui.pixelOffset = pixelOffset;
			float textAlpha = logTimer.Seconds() / logSpeed;
			var color = logMessageGui.color;
			color.a = textAlpha;
			logMessageGui.color = color;
		}
		else
		{
			if ((double)logTimer.Seconds() <= (double) logSpeed + (double) logTextTime)
				return;
			logTimer.Reset();
			logSpeed = 0.1f;
			logAction = HidingMessage;
		}
	}

	/// <summary>
	/// The alpha starts at 0.5 and drops to 0 over logSpeed (0.1 s). The first frame with a
	/// negative value moves on to hiding the bar and frees the log for ordinary messages.
	/// </summary>
	public virtual void HidingMessage()
	{
		float textAlpha = (float) (0.5 - logTimer.Seconds() / (double)logSpeed / 2.0);
		var color = logMessageGui.color;
		color.a = textAlpha;
		logMessageGui.color = color;
		if (textAlpha >= 0)
			return;
		logTimer.Reset();
		logSpeed = 0.3f;
		logAction = HidingLog;
		importantMessage = false;
	}

	/// <summary>
	/// The reverse of ShowingLog over 0.3 s: the bar slides down and its alpha falls from 0.5 to 0.
	/// logAction stays HidingLog, so the next message restarts through ShowLog.
	/// </summary>
	public virtual void HidingLog()
	{
		if (logTimer.Seconds() < logSpeed)
		{
			float barY = Mathf.Lerp(logShowingPosY, logHiddenPosY, logTimer.Seconds() / logSpeed);
			var pixelInset = logBarGui.pixelInset;
			pixelInset.y = barY;
			logBarGui.pixelInset = pixelInset;
			float barAlpha = (float) (0.5 - logTimer.Seconds() / (double)logSpeed / 2.0);
			var color = logBarGui.color;
			color.a = barAlpha;
			logBarGui.color = color;
		}
		else logIsUpdating = false;
	}

	public virtual void RestartLevel()
	{
		if (SceneParams.arenaStatus)
			Exp.SaveExp();

		// Unpaused first, or the pause menu's slowed time would hold the reload back 100 times longer.
		SetPause(false);
		splash.ShowRestartSplash();
		// Invoke waits splash.fadeTime so the splash can fade in before the reload.
		Invoke("ActualRestart", splash.fadeTime);
	}

	public virtual void ActualRestart() => Application.LoadLevel(Application.loadedLevel);

	public virtual void LoadNextLevel(int next)
	{
		splash.ShowNextLevelSplash(next);
		// Stored in a field because Invoke cannot pass the level index on to ActualLoad.
		nextLevel = next;
		Invoke("ActualLoad", splash.fadeTime);
	}

	public virtual void ActualLoad() => Application.LoadLevel(nextLevel);

	/// <summary>
	/// Sets the overlay alpha to 0.5 whatever its current value, so repeated hits restart the fade
	/// from 0.5.
	/// </summary>
	public virtual void ShowScreenBlood()
	{
		var alpha = 0.0f;
		if (alpha < 0.5)
			alpha = 0.5f;
		var color = screenBloodGui.color;
		color.a = alpha;
		screenBloodGui.color = color;
		screenBloodIsUpdating = true;
	}

	/// <summary>
	/// Fades at 0.5 alpha per second and snaps to 0 once below 0.1, so a fade from 0.5 lasts about
	/// 0.8 s.
	/// </summary>
	public virtual void UpdateScreenBlood()
	{
		var alpha = screenBloodGui.color.a - 0.5f * Time.deltaTime;
		var color = screenBloodGui.color;
		color.a = alpha;
		screenBloodGui.color = color;
		if (!((double)screenBloodGui.color.a < 0.100000001490116))
			return;
		screenBloodIsUpdating = false;
		var cleared = screenBloodGui.color;
		cleared.a = 0;
		screenBloodGui.color = cleared;
	}

	public virtual void ShowScreenHeal()
	{
		var color = screenHealGui.color;
		color.a = 0.5f;
		screenHealGui.color = color;
		screenHealIsUpdating = true;
	}

	/// <summary>
	/// Same fade rate as the blood overlay but a lower cut-off of 0.01, so a fade from 0.5 lasts
	/// about 0.98 s.
	/// </summary>
	public virtual void UpdateScreenHeal()
	{
		var alpha = screenHealGui.color.a - 0.5f * Time.deltaTime;
		var color = screenHealGui.color;
		color.a = alpha;
		screenHealGui.color = color;
		if (!((double)screenHealGui.color.a < 0.00999999977648258))
			return;
		screenHealIsUpdating = false;
		var cleared = screenHealGui.color;
		cleared.a = 0;
		screenHealGui.color = cleared;
	}

	/// <summary>
	/// Each new hit re-aims the ring at the latest source and restarts its 2-second fade at full
	/// alpha.
	/// </summary>
	public virtual void ShowDamageRing(Vector3 sourcePos)
	{
		damageSourcePosition = sourcePos;
		var color = damageRing.color;
		color.a = 1;
		damageRing.color = color;
		updateDamageRing = true;
		damageRingTimer.Reset();
	}

	/// <summary>
	/// The alpha falls linearly, e.g. 0.75 after 0.5 s of 2 s. The direction is recomputed every
	/// frame, so the ring follows camera turns.
	/// </summary>
	public virtual void CalculateDamageRing()
	{
		if (damageRingTimer.Seconds() < damageRingShowTime)
		{
			var alpha = Mathf.Lerp(1, 0, damageRingTimer.Seconds() / damageRingShowTime);
			var color = damageRing.color;
			color.a = alpha;
			damageRing.color = color;
			var from = damageSourcePosition - playerCameraTransform.position;
			// Both vectors are flattened onto the ground plane, so height differences do not tilt
			// the angle.
			from = new Vector3(from.x, 0, from.z);
			var forward = new Vector3(playerCameraTransform.forward.x, 0, playerCameraTransform.forward.z);
			var right = new Vector3(playerCameraTransform.right.x, 0, playerCameraTransform.right.z);
			var forwardAngle = Vector3.Angle(forward, from);
			var rightAngle = Vector3.Angle(right, from);
			// Vector3.Angle is unsigned (0 to 180), so the angle to the right vector picks the
			// side. A source directly right gives forward 90 and right 0, so z is -90; directly
			// left gives right 180, so z is 90.
			if (rightAngle < 90)
			{
				var rotation = damageRing.rectTransform.rotation;
				var eulerAngles = rotation.eulerAngles;
				eulerAngles.z = -forwardAngle;
				rotation.eulerAngles = eulerAngles;
				damageRing.rectTransform.rotation = rotation;
			}
			else
			{
				var rotation = damageRing.rectTransform.rotation;
				var eulerAngles = rotation.eulerAngles;
				eulerAngles.z = forwardAngle;
				rotation.eulerAngles = eulerAngles;
				damageRing.rectTransform.rotation = rotation;
			}
		}
		else
		{
			updateDamageRing = false;
			var color = damageRing.color;
			color.a = 0;
			damageRing.color = color;
		}
	}

	/// <summary>
	/// In arena mode, experience is saved before level 0 is loaded.
	/// </summary>
	public virtual void Quit()
	{
		if (SceneParams.arenaStatus)
			Exp.SaveExp();

		// The slowed time of the pause menu would carry over to the main menu.
		SetPause(false);
		Application.LoadLevel(0);
	}

	/// <summary>
	/// Pausing slows time to 1% instead of freezing it. fixedDeltaTime is cut too, so physics still
	/// steps every 0.1 real seconds.
	/// </summary>
	public virtual void SetPause(bool val)
	{
		if (val == true)
		{
			Time.timeScale = 0.01f;
			Time.fixedDeltaTime = 0.001f;
			pauseStatus = true;
		}
		else
		{
			pauseStatus = false;
			Time.fixedDeltaTime = 0.02f;
			Time.timeScale = 1f;
		}
	}

	/// <summary>
	/// Panel paths are relative to the menu canvas. UpdateValues at the end needs joystick, which
	/// Start finds first.
	/// </summary>
	public virtual void SetMenuVariables()
	{
		menuCanvas = transform.Find("/_global/Menu Canvas");
		skipButton = menuCanvas.Find("SkipButton");
		mainPanel = menuCanvas.Find("MainPanel");
		deathPanel = menuCanvas.Find("DeathPanel");
		arenaEndPanel = menuCanvas.Find("ArenaEndPanel");
		menuDescriptions = mainPanel.Find("MenuDescription");
		settingsPanel = menuCanvas.Find("MainPanel/MenuDescription/Settings");
		notesPanel = menuCanvas.Find("MainPanel/MenuDescription/Notes");
		debugPanel = menuCanvas.Find("MainPanel/MenuDescription/Debug");
		objectivesScroll = menuCanvas.Find("MainPanel/MenuDescription/Notes/ObjectivesPanel/ScrollContent");
		lookSlider = menuDescriptions.Find("Settings/ScrollContent/LookSlider").gameObject.GetComponent<Slider>();
		aimSlider = menuDescriptions.Find("Settings/ScrollContent/AimSlider").gameObject.GetComponent<Slider>();
		autoloadSwitch = menuDescriptions.Find("Debug/ScrollContent/ALToggle").gameObject.GetComponent<Toggle>();
		UpdateValues();
	}

	/// <summary>
	/// Called again whenever the menu opens, so the widgets show values changed elsewhere. Setting
	/// Slider.value and Toggle.isOn also raises their change events.
	/// </summary>
	public virtual void UpdateValues()
	{
		lookSlider.value = joystick.viewSensivity;
		aimSlider.value = joystick.aimSensivity;
		autoloadSwitch.isOn = LevelControl.loadAtStart;
	}

	public virtual void ShowNotesPanel()
	{
		HideAllPanels();
		notesPanel.gameObject.SetActive(true);
	}

	public virtual void ShowSettingsPanel()
	{
		HideAllPanels();
		settingsPanel.gameObject.SetActive(true);
	}

	public virtual void ShowDebugPanel()
	{
		HideAllPanels();
		debugPanel.gameObject.SetActive(true);
	}

	/// <summary>
	/// Hides every child of MenuDescription. The three Show methods then turn on exactly one of
	/// them.
	/// </summary>
	public virtual void HideAllPanels()
	{
		var childCount = menuDescriptions.childCount;
		int index = 0;
		while (index < childCount)
		{
			menuDescriptions.GetChild(index).gameObject.SetActive(false);
			++index;
		}
	}

	/// <summary>
	/// FindComponents must run before the item's fields are used. SetParent keeps the world scale,
	/// so the local scale is reset to 1 afterwards. The new objective then plays a chime, posts a
	/// six-second important log message and starts the menu icon blinking.
	/// </summary>
	public virtual void AddNewObjective(string code, Sprite image)
	{
		var path = "Prefabs/Gui/GameMenu/ObjectiveItem";
		var entry = (GameObject) Object.Instantiate(Resources.Load(path));
		var item = entry.GetComponent<ObjectiveItem>();
		item.FindComponents();
		item.objectiveCode = code;
		item.objectiveText.text = GetTranslatedStringByLevel(code);
		item.objectiveIcon.sprite = image;
		entry.transform.SetParent(objectivesScroll);
		entry.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
		audioSrc.PlayOneShot(notificationSound, 0.2f);
		LogMessage(GetMenuTranslatedString("ADDNEWOBJ"), 6, true);
		blink = true;
	}

	/// <summary>
	/// Same as the overload above, but the item keeps the icon from its prefab.
	/// </summary>
	public virtual void AddNewObjective(string code)
	{
		var path = "Prefabs/Gui/GameMenu/ObjectiveItem";
		var entry = (GameObject) Object.Instantiate(Resources.Load(path));
		var item = entry.GetComponent<ObjectiveItem>();
		item.FindComponents();
		item.objectiveCode = code;
		item.objectiveText.text = GetTranslatedStringByLevel(code);
		entry.transform.SetParent(objectivesScroll);
		entry.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
		audioSrc.PlayOneShot(notificationSound, 0.2f);
		LogMessage(GetMenuTranslatedString("ADDNEWOBJ"), 6, true);
		blink = true;
	}

	/// <summary>
	/// Removes only the first item whose code matches.
	/// </summary>
	public virtual void RemoveObjectiveByCode(string code)
	{
		for (int index = 0; index < objectivesScroll.childCount; ++index)
		{
			if (objectivesScroll.GetChild(index).gameObject.GetComponent<ObjectiveItem>().objectiveCode == code)
			{
				Object.Destroy(objectivesScroll.GetChild(index).gameObject);
				break;
			}
		}
	}

	/// <summary>
	/// Object.Destroy takes effect only after the current frame, so childCount does not shrink
	/// during the loop and every child is visited.
	/// </summary>
	public virtual void RemoveAllObjectives()
	{
		for (int index = 0; index < objectivesScroll.childCount; ++index)
			Object.Destroy(objectivesScroll.GetChild(index).gameObject);
	}

	/// <summary>
	/// Refuses while pausing is not allowed, while the player aims and during a blackout. Otherwise
	/// it pauses, frees the cursor inside the window, hides the HUD and opens on the notes panel.
	/// </summary>
	public virtual void OpenMenu()
	{
		if (!LevelControl.allowPause)
			return;
		if (LevelControl.playerWeapon.state.aimed)
			return;
		if (!blackout)
		{
			SetPause(true);
			Cursor.visible = true;
			Cursor.lockState = CursorLockMode.Confined;
			guiHolder.gameObject.SetActive(false);
			mainPanel.gameObject.SetActive(true);
			UpdateValues();
			ShowNotesPanel();
			StopBlinkMenuButton();
		}
	}

	public virtual void CloseMenu()
	{
		SetPause(false);
		Cursor.lockState = CursorLockMode.Locked;
		guiHolder.gameObject.SetActive(true);
		mainPanel.gameObject.SetActive(false);

	}

	/// <summary>
	/// Must be started as a coroutine. The blackout flag makes Update darken the screen, and the
	/// death panel appears after 2 seconds of scaled time.
	/// </summary>
	public virtual IEnumerator SetDeathScreen()
	{
		blackout = true;
		guiHolder.gameObject.SetActive(false);
		blackScreenGui.transform.gameObject.SetActive(true);
		yield return new WaitForSeconds(2.0f);
		deathPanel.gameObject.SetActive(true);
		HideBossHealthBar();
	}
	
	/// <summary>
	/// Same sequence as SetDeathScreen, ending on the arena end panel.
	/// </summary>
	public virtual IEnumerator SetWinScreen()
	{
		blackout = true;
		guiHolder.gameObject.SetActive(false);
		blackScreenGui.transform.gameObject.SetActive(true);
		yield return new WaitForSeconds(2.0f);
		arenaEndPanel.gameObject.SetActive(true);
		HideBossHealthBar();
	}

	public virtual string GetTranslatedStringByLevel(string code)
	{
		// The table name is the level codename plus the language, e.g. a codename "Lvl1" with
		// English gives "Lvl1English". Unlike the menu lookup, there is no fallback when the text
		// is not found.
		var textManager = new TextManager(RuntimeServices.op_Addition(levelControl.currentLevelCodename, chosenLanguage));
		return textManager.GetText(code);
	}

	/// <summary>
	/// An empty or missing translation returns the code itself, so the result is never null.
	/// </summary>
	public virtual string GetMenuTranslatedString(string code)
	{
		var textManager = new TextManager(chosenLanguage);
		var text = textManager.GetText(code);
		return string.IsNullOrEmpty(text) ? code : text;
	}

	/// <summary>
	/// Covers inactive labels too. Each label's current text is its key, and keys containing
	/// LEVELDESCR use the level table. The text is overwritten, so each load translates only once.
	/// </summary>
	public virtual void TranslateAllMenus()
	{
		foreach (Text label in gameObject.GetComponentsInChildren<Text>(true))
		{
			var key = label.text;
			var menuTranslatedString = GetMenuTranslatedString(key);
			if (key.Contains("LEVELDESCR"))
				menuTranslatedString = GetTranslatedStringByLevel(key);
			if (menuTranslatedString != null)
				label.text = menuTranslatedString;
			else
				print(RuntimeServices.op_Addition(key, " not found in translation"));
		}
	}

	public virtual void SetQualityTo(int level)
	{
		QualitySettings.SetQualityLevel(level, true);
		PlayerPrefs.SetInt("Quality", level);
	}

	public virtual void SetSkipCutsceneButton(CutsceneManager cutsceneManager)
	{
		currentCutscene = cutsceneManager;
		skipButton.gameObject.SetActive(true);
	}

	public virtual void SkipCutscene()
	{
		skipButton.gameObject.SetActive(false);
		currentCutscene.StopCutscene();
	}

	/// <summary>
	/// Fades from the current alpha, so calling it mid-fade goes on smoothly. ScreenFadeOut always
	/// starts from fully black.
	/// </summary>
	public virtual void ScreenFadeIn(float time)
	{
		fadeTime = time;
		fadeTimer.Reset();
		from = blackScreenGui.color.a;
		to = 1;
		updateFading = true;
	}

	public virtual void ScreenFadeOut(float time)
	{
		fadeTime = time;
		fadeTimer.Reset();
		from = 1;
		to = 0;
		updateFading = true;
	}

	/// <summary>
	/// From 1 to 0 over 2 s, the alpha is 0.75 at 0.5 s. When time runs out the flag is cleared
	/// without writing the end value, so the last frame's alpha stays.
	/// </summary>
	public virtual void FadingScreen()
	{
		if (fadeTimer.Seconds() < fadeTime)
		{
			float alpha = Mathf.Lerp(from, to, fadeTimer.Seconds() / fadeTime);
			var color = blackScreenGui.color;
			color.a = alpha;
			blackScreenGui.color = color;
		}
		else updateFading = false;
	}

	/// <summary>
	/// Works on the health text: it shows the text fully and starts the 0.2-second blink.
	/// </summary>
	public virtual void BlinkFindCoverText()
	{
		var color = healthTextGui.color;
		color.a = 1;
		healthTextGui.color = color;
		blinkTextTimer.Reset();
		updateTextBlink = true;
	}

	/// <summary>
	/// Every 0.2 s an alpha of exactly 1 becomes 0, and any other alpha becomes 1.
	/// </summary>
	public virtual void BlinkingText()
	{
		if (blinkTextTimer.Seconds() <= 0.2f)
			return;
		blinkTextTimer.Reset();
		if (healthTextGui.color.a == 1)
		{
			var color = healthTextGui.color;
			color.a = 0;
			healthTextGui.color = color;
		}
		else
		{
			var color = healthTextGui.color;
			color.a = 1;
			healthTextGui.color = color;
		}
	}

	public virtual void StopBlinkingText()
	{
		updateTextBlink = false;
		var color = healthTextGui.color;
		color.a = 1;
		healthTextGui.color = color;
	}

	/// <summary>
	/// Looks the panel up on each call and caches the health bar image that UpdateBossHealth fills.
	/// </summary>
	public virtual void SetBossHealthBar(Sprite face, string bName)
	{
		bossPanel = transform.Find("/_global/Menu Canvas/BossHealth/Panel");
		bossPanel.gameObject.SetActive(true);
		var faceImage = bossPanel.Find("BossFace").GetComponent<Image>();
		faceImage.sprite = face;
		var nameText = bossPanel.Find("BossName").GetComponent<Text>();
		nameText.text = bName;
		bossHealth = bossPanel.Find("HealthBar").gameObject.GetComponent<Image>();
	}

	/// <summary>
	/// Expects a boxed value that the Boo runtime can unbox as a float. It becomes the bar's fill
	/// fraction.
	/// </summary>
	public virtual void UpdateBossHealth(object bHealth) => bossHealth.fillAmount = RuntimeServices.UnboxSingle(bHealth);

	public virtual void HideBossHealthBar()
	{
		// The panel is null until SetBossHealthBar runs, and Unity's truth test also fails for
		// destroyed objects. This lets the end screens call it when there is no boss.
		if ((bool) (Object) bossPanel)
			bossPanel.gameObject.SetActive(false);
	}

	public virtual void SetNewFPS(int val) => Application.targetFrameRate = val;

	public virtual void SetHealthPack(bool val)
	{
		if (val == true)
			healthBackGui.texture = (Texture) healthPackTexture;
		else
			healthBackGui.texture = (Texture) healthSimpleTexture;
	}

	/// <summary>
	/// Mathf.RoundToInt sends halves to the even number, so 72.5 shows as "hp: 72".
	/// </summary>
	public virtual void UpdateHealthText(float val)
	{
		int roundedHealth = Mathf.RoundToInt(val);
		healthTextGui.text = RuntimeServices.op_Addition("hp: ", (object) roundedHealth);
	}

	/// <summary>
	/// Caches one Animation for each child of Messages. ArenaMessage needs this to have run.
	/// </summary>
	public virtual void SetUpArenaLog()
	{
		messageHolder = transform.Find("/_global/Menu Canvas/Messages");
		mesAnimations = new Animation[messageHolder.childCount];

		for (int i = 0; i < messageHolder.childCount; i++)
			mesAnimations[i] = messageHolder.GetChild(i).GetComponent<Animation>();
	}

	/// <summary>
	/// The slots are used in turn, e.g. with three slots the order is 0, 1, 2, 0. All slots are
	/// hidden, then the chosen one is shown with its text and its TextFade clip rewound, so only
	/// the newest message plays.
	/// </summary>
	public static void ArenaMessage(string message)
	{
		if (lastMessage == mesAnimations.Length)
			lastMessage = 0;

		var messageText = mesAnimations[lastMessage].gameObject.GetComponent<Text>();
		messageText.text = message;

		for (int x = 0; x < mesAnimations.Length; x++)
			mesAnimations[x].gameObject.SetActive(false);

		mesAnimations[lastMessage].gameObject.SetActive(true);
		mesAnimations[lastMessage]["TextFade"].normalizedTime = 0;
		mesAnimations[lastMessage].Play();
		lastMessage++;
	}

	/// <summary>
	/// Activates the arena stats panel and caches its widgets in static fields for UpdateArenaStats
	/// and MakeWaveMessage. The wave animation sits on the parent of the wave text.
	/// </summary>
	public virtual void SetUpArenaStats()
	{
		arenaStats = transform.Find("/_global/Menu Canvas/ArenaStats");
		arenaStats.gameObject.SetActive(true);

		cacheText = arenaStats.Find("Cache").GetComponent<Text>();
		enemyLeftText = arenaStats.Find("Enemies").GetComponent<Text>();
		waveText = arenaStats.Find("Wave").GetComponent<Text>();
		expBar = arenaStats.Find("ExpBar").GetComponent<Image>();
		waveMessage = transform.Find("/_global/Menu Canvas/MessagePanel/WaveMessage").GetComponent<Text>();
		waveMesAni = waveMessage.transform.parent.GetComponent<Animation>();
	}

	/// <summary>
	/// Sets the starting display: the saved cache and experience, wave 1 of 10 and zero enemies.
	/// </summary>
	public virtual void LoadArenaStats()
	{
		cacheText.text = "$" + Exp.cache;
		expBar.fillAmount = Exp.currentExp / Exp.expToUpgrade;
		waveText.text = "wave" + "\n" + "1/10";
		enemyLeftText.text = "0";
	}

	/// <summary>
	/// Refreshes only the cache and the experience bar; the wave and enemy texts are set elsewhere.
	/// </summary>
	public static void UpdateArenaStats()
	{
		cacheText.text = "$"+Exp.cache;
		expBar.fillAmount = Exp.currentExp / Exp.expToUpgrade;	
	}

	/// <summary>
	/// Type 0 plays the next-wave clip and type 1 the level-up clip. Any other type only shows the
	/// text. Rewinding before a zero-length CrossFade restarts a clip that is already playing.
	/// </summary>
	public static void MakeWaveMessage(string mes, int type)
	{
		waveMesAni.gameObject.SetActive(true);
		waveMessage.text = mes;

		if (type == 0)
		{
			waveMesAni["ArenaMessageNextwave"].normalizedTime = 0;
			waveMesAni.CrossFade("ArenaMessageNextwave", 0);
		}
		else if (type == 1)
		{
			waveMesAni["ArenaMessageLevelup"].normalizedTime = 0;
			waveMesAni.CrossFade("ArenaMessageLevelup", 0);
		}
	}

	/// <summary>
	/// Turning trigger mode on uses the far camera unless FPS mode is active; turning it off uses
	/// the close camera. The choice is saved and Start reapplies it.
	/// </summary>
	public virtual void TurnTriggerMode(bool val)
	{
		if (val == true)
		{
			PlayerPrefs.SetInt("triggermode", 1);
			if (!LevelControl.playerStateMachine.motion.fpsMode)
				LevelControl.playerStateMachine.FarCameraMode();
			LevelControl.playerStateMachine.TriggerMode(val);

		}
		else
		{
			PlayerPrefs.SetInt("triggermode", 0);
			LevelControl.playerStateMachine.CloseCameraMode();
			LevelControl.playerStateMachine.TriggerMode(val);
		}
	}

	/// <summary>
	/// The choice is saved, and Start reapplies FPS mode on the next load.
	/// </summary>
	public virtual void TurnFPSMode(bool val)
	{
		if (val == true)
		{
			PlayerPrefs.SetInt("fpsmode", 1);
			LevelControl.playerStateMachine.FPSMode();
		}
		else
		{
			PlayerPrefs.SetInt("fpsmode", 0);
			LevelControl.playerStateMachine.TPSMode();
		}
	}
}
