using UnityEngine;

[System.Serializable]
public partial class UniversalJoystick : MonoBehaviour
{
	[System.NonSerialized]
	public MotorMotionInput motionInput;
	//View script				
	[System.NonSerialized]
	public WeaponController weaponScript;
	//Weapon script
	[System.NonSerialized]
	public PlayerStateMachine state;
	//PlayerState script
	[System.NonSerialized]
	public GameObject player;
	//Player object
		
		
	[System.NonSerialized]
	public Transform joystickFrame;
	[System.NonSerialized]
	public Transform joystickButton;
	[System.NonSerialized]
	public GUITexture joystickButtonGui;
	[System.NonSerialized]
	public Transform joystickArea;		

		
	[System.NonSerialized]
	public Transform aimArea;
	[System.NonSerialized]
	public Transform aimButton;
	
	public GUITexture aimButtonGui;
	
	[System.NonSerialized]
	public Texture2D aimButtonAimTexture;
	[System.NonSerialized]
	public Texture2D aimButtonStabTexture;
	
	[System.NonSerialized]
	public int lastAimButtonStatus = 10;
	
	[System.NonSerialized]
	public Transform actionButton;
	[System.NonSerialized]
	public Transform actionArea;
	
	[System.NonSerialized]
	public GUITexture actionButtonGui;
	
	[System.NonSerialized]
	public Transform grenadeButton;
	
	[System.NonSerialized]
	public GUITexture grenadeButtonGui;
	
	[System.NonSerialized]
	public Transform weaponChangeButton;
	
	[System.NonSerialized]
	public Vector2 frameCenter;
	
	[System.NonSerialized]
	public Vector2 buttonCenter;
	
	[System.NonSerialized]
	public float joystickHalfsize;
	[System.NonSerialized]
	public	Vector2 joystickData;
	
	[System.NonSerialized]
	public bool inMovement;
	
	[System.NonSerialized]
	public int moveTouchId = -1;
	
	[System.NonSerialized]
	public bool inTouchpad;
	[System.NonSerialized]
	public bool inAiming;
	public bool inActionAiming;
	
	public bool touchTheScreen;
	
	public bool changingWeapon;
	public float weaponChangeSensivity;
	
	
	[System.NonSerialized]
	public int aimTouchId = -1;
	[System.NonSerialized]
	public Vector2 direction;
	public float sensivity = 2f;
	public float viewSensivity = 2f;
	public float aimSensivity = 1f;

	public bool  joyTriggerAim;
	
	[System.NonSerialized]
	public Vector2 aimingData;//degrees depend on pixel, i need this only at start, when change view
	
	[System.NonSerialized]
	public bool switchingWeapon;


	public InGameGUI mainGui;
	public ControlKeys controlKeys;
	
	/// <summary>
	/// Reads the saved sensitivities; look sensitivity becomes the working value.
	/// </summary>
	public void Awake(){
		
		if (PlayerPrefs.HasKey ("LookSens"))
			viewSensivity = PlayerPrefs.GetFloat ("LookSens");
		
		if (PlayerPrefs.HasKey ("AimSens"))
			aimSensivity = PlayerPrefs.GetFloat ("AimSens");

		sensivity = viewSensivity;

		mainGui = transform.root.gameObject.GetComponent<InGameGUI>();

		// Needs objects named "Player" and the listed child transforms; a missing one throws here.
		player = GameObject.Find ("Player");	//Player's components are to be found
		motionInput = (MotorMotionInput)player.GetComponent ("MotorMotionInput");
		weaponScript = (WeaponController)player.GetComponent ("WeaponController");
		state = (PlayerStateMachine)player.GetComponent("PlayerStateMachine");
		
		joystickFrame = transform.Find ("JoystickFrame");
		joystickButton = transform.Find ("JoystickButton");
		joystickButtonGui = joystickButton.GetComponent<GUITexture> ();
		joystickArea = transform.Find ("JoystickArea");

		aimArea = transform.Find ("AimArea");
		aimButton = transform.Find ("AimButton");
		aimButtonGui = aimButton.GetComponent<GUITexture> ();
		aimButtonAimTexture = Resources.Load ("Textures/Gui/AimButton") as Texture2D;
		aimButtonStabTexture = Resources.Load ("Textures/Gui/StabButton") as Texture2D;
		
		
		actionButton = transform.Find ("ActionButton");
		actionArea = transform.Find ("ActionArea");
		actionButtonGui = actionButton.GetComponent<GUITexture> ();
		
		grenadeButton = transform.Find ("GrenadeButton");
		grenadeButtonGui = grenadeButton.GetComponent<GUITexture> ();
		
		
		weaponChangeButton = transform.root.Find ("/_global/Gui/Onscreen/WeaponIcon");
		
		
		//resize all elemnts depending on screen+scale setting from ADD_TO_GLOBAL_OBJECT scrip
		Resize.WidthRelative (joystickFrame, true);
		Resize.WidthRelative (joystickButton, true);
		Resize.WidthRelative (joystickArea, true);
		Resize.WidthRelative (aimArea, true);
		Resize.WidthRelative (aimButton, true);
		Resize.WidthRelative (actionButton, true);
		Resize.WidthRelative (actionArea, true);
		Resize.WidthRelative (grenadeButton, true);
		
		
		joystickHalfsize = joystickFrame.GetComponent<GUITexture>().pixelInset.width / 2;//recieve x-axis of joystick frame width to calculate half of it
		
	
		
		// Integer division: a 1366-pixel screen gives 13, not 13.66.
		weaponChangeSensivity = Screen.width / 100;
		
		
	}
	
	public void Start(){
				
		// Set in Start so MotorMotionInput has its camera vector from its own Awake.
		SetAimingData ();
		
		if (Application.isEditor){
			aimButton.gameObject.SetActive(false);
			grenadeButton.gameObject.SetActive(false);
		}
			
		
	}
	
	
	public void SetAimingData(){
		
		aimingData.x = motionInput.cameraVector.x;
		aimingData.y = motionInput.cameraVector.y;
		
	}
	
	
	public void Update ()
	{
		if (!mainGui.pauseStatus){

			KeyBoardInput ();
			
			AimButtonStatus ();
			
			ActionButtonStatus ();
			
			
			GrenadeButtonStatus ();
			OnScreenJoystick ();		

			// With touch, the camera takes the accumulated aimingData; without it, the mouse
			// drives it.
			if (touchTheScreen)
				motionInput.cameraVector = new Vector3 (aimingData.x, aimingData.y, 0);
			
			if (!touchTheScreen)
				MouseInput ();
				
			
			JoystickInput ();
			
		}
		
	}
	

	public bool IsTouchInsideList (Vector2 touchPos, Transform element)
	{
		return element.GetComponent<GUITexture>().pixelInset.Contains (touchPos);
	}
	

	public void CalculateJoystickData ()
	{
		
		// Dead sets zero here, but the lines below overwrite it from the button position.
		if (state.damage.dead == true)//zero values if player dead
			joystickData = new Vector2 (0, 0);
		
		//we need the direction from frame center to joystickButton center
		float x = (buttonCenter.x - frameCenter.x) / joystickHalfsize;
		float y = (buttonCenter.y - frameCenter.y) / joystickHalfsize;
		
		//(-x and -y can exist but only from -1f to 1f, so clamp it)
		x = Mathf.Clamp (x, -1f, 1f);
		y = Mathf.Clamp (y, -1f, 1f);
		// Scaled by 1.5, so each axis reaches ±1.5. Alpha goes negative past magnitude 1, so the
		// knob fades as it is pushed.
		joystickData = new Vector2 (x * 1.5f, y * 1.5f);
		
		float alpha = 1 - joystickData.magnitude;
		
		Color tempColor = joystickButtonGui.color;
		tempColor.a = alpha;
		
		
		joystickButtonGui.color = tempColor;
		
		
	}
	
	public Vector2 CalculateDelta (Touch touch)
	{
		// Rescales the touch delta to this frame's length. A zero touch.deltaTime gives NaN or
		// infinity, so the ratio falls back to 1.
		float deltaRatio = Time.deltaTime / touch.deltaTime;
		if (float.IsNaN (deltaRatio) || float.IsInfinity (deltaRatio))
			deltaRatio = 1f;
		return touch.deltaPosition * deltaRatio;
	}
	
	
	public void CalculateAimingData (){
		
		// Pixels per degree: a 1080 width gives 3, so a 30-pixel drag at sensitivity 2 turns 20
		// degrees.
		float deg = Screen.width / 360f;
		float xAngle = (motionInput.cameraVector.x + direction.x / deg * sensivity);
		float yAngle = (motionInput.cameraVector.y - direction.y / deg * sensivity);
		
		aimingData = new Vector2(xAngle, yAngle);
	}
	
	
	
	
	public void KeyBoardInput (){

		// Keyboard axes and joystick add together, so the sum can go past 1.
		motionInput.movementVector = new Vector3 (Input.GetAxis ("Horizontal") + joystickData.x,//set new movement vector values depending on pressed key or joystick values
		                                          Input.GetAxis ("Vertical") + joystickData.y, 0);
		

		if (Input.GetKeyDown (KeyCode.LeftShift))//shift pressed
			state.SetSpeed (2.5f);//slow down
		
		if (Input.GetKeyUp (KeyCode.LeftShift))//when key released
			state.FreeRun ();//release

		
		
		if (Input.GetKeyDown ("f"))//commit action
			CommitAction ();
		
		if (Input.GetKey ("g") && !inAiming && !state.semiLockedState && state.weaponCont.grenades > 0) {
			state.AimCamera ();//prepare for grenade throw
			state.weaponCont.AimGrenade ();
			inActionAiming = true;
		}
		
		// A throw happens only if the grenade aim was started by the "g" key.
		if (Input.GetKeyUp ("g") && inActionAiming && !inTouchpad && !inAiming) {
			inActionAiming = false;
			state.CameraDisaim ();
			state.GrenadeDisaim ();//throw!
		}
		
		if (Input.GetKeyDown ("r") && !inActionAiming)//try to reload
			state.TryToReload ();
		
		if (Input.GetKeyDown ("q"))//switch weapon
			state.WeaponSwitchState ();
		
		
		if (Input.GetKeyDown (controlKeys.healKey.keyboardKey))
			HealAction ();
		
		
		
	}
	
	
	
	
	
	
	
	public void AimButtonStatus ()
	{
		
		//if we don't have a problems:
		if (!state.semiLockedState && !state.lockedState)//when everything be done
		
			if (!state.weaponCont.FoundEnemyToStab () && state.weaponCont.currentWeapon == 0)//whether its stab or aiming
				aimButtonGui.enabled = false;//other way
			else
				aimButtonGui.enabled = true;//stabbing
		
		else {
			aimButtonGui.enabled = false;
			return;//if blocked all actions - disable visual aiming elements and exit
		}
		
		if (state.weaponCont.FoundEnemyToStab ()) {
			
			// lastAimButtonStatus starts at 10, so the first pass always sets a texture; after
			// that the texture is set only on change.
			if (lastAimButtonStatus != 0) {
				aimButtonGui.enabled = true;
				aimButtonGui.texture = aimButtonStabTexture;
				lastAimButtonStatus = 0;
			}
			
		} else {
			
			if (lastAimButtonStatus != 1) {
				aimButtonGui.texture = aimButtonAimTexture;
				aimButtonGui.enabled = true;
				lastAimButtonStatus = 1;
			}
			
		}
		
		

	}
	

	public void ActionButtonStatus ()
	{
		
		if (weaponScript.actionButtonIsActive == true)
			actionButtonGui.enabled = true;
		else
			actionButtonGui.enabled = false;
	}
	
	public void GrenadeButtonStatus (){
		if (!state.semiLockedState)
		if (weaponScript.grenades > 0)
			grenadeButtonGui.enabled = true;
		else
			grenadeButtonGui.enabled = false;
		else
			grenadeButtonGui.enabled = false;
		
	}
	
	
	
	//if the player do something - stop blend far camera idle mode and return to idle run
	public void CheckBeforeAim (){
		state.AimButtonAction ();	
	}
	

	public void SetLookSensivity(float newValue){
		viewSensivity = newValue;
		sensivity = newValue;
		PlayerPrefs.SetFloat ("LookSens", newValue);
	}
		
	public void SetAimSensivity(float newValue){
		aimSensivity = newValue;
		
		PlayerPrefs.SetFloat ("AimSens", newValue);
		
	}
	
	
	
	
public void HealAction ()
	{
		state.weaponCont.UseHealthPack ();
	}
	
	
	
	
	public void OnDisable ()//zero movement vector
	{
		// Clears movement so the player doesn't keep walking once input is disabled.
		joystickData = new Vector2 (0, 0);
		motionInput.movementVector = new Vector3 (0, 0, 0);
	}
	
	

	public void LookByPlayerSight ()
	{
		
		print ("reset camera");
		
		motionInput.SetCameraRotation (player.transform.rotation);
		// Syncs aimingData to the new camera so the next touch frame doesn't undo the reset.
		SetAimingData ();	//zero rotation changes
		
	}
}
