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
	public int lookTouchId = -1;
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
		
		//we need the direction from frame center to joystickButton center
		float x = (buttonCenter.x - frameCenter.x) / joystickHalfsize;
		float y = (buttonCenter.y - frameCenter.y) / joystickHalfsize;
		
		//(-x and -y can exist but only from -1f to 1f, so clamp it)
		x = Mathf.Clamp (x, -1f, 1f);
		y = Mathf.Clamp (y, -1f, 1f);
		// Scaled by 1.5, so each axis reaches ±1.5. Alpha goes negative past magnitude 1, so the
		// knob fades as it is pushed.
		joystickData = new Vector2 (x * 1.5f, y * 1.5f);
		if (state.damage.dead == true)//zero values if player dead
			joystickData = new Vector2 (0, 0);
		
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
		float pixelsPerDegree = Screen.width / 360f;
		float xAngle = (motionInput.cameraVector.x + direction.x / pixelsPerDegree * sensivity);
		float yAngle = (motionInput.cameraVector.y - direction.y / pixelsPerDegree * sensivity);
		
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

	/// <summary>
	/// Touch: the stick (a finger put down on the joystick area), the look pad (a finger put down
	/// off every control), the aim button (stab, or aim while held: with trigger mode on the shot
	/// goes off when it is let go, without it the gun fires while it is held), the grenade button
	/// (aim while held, throw when let go), and the action, weapon, heal, menu and view buttons.
	/// The aim and grenade fingers steer the view at aim sensitivity.
	/// </summary>
	public void OnScreenJoystick ()
	{
		Rect frame = joystickFrame.GetComponent<GUITexture> ().pixelInset;
		frameCenter = new Vector2 (frame.x + frame.width / 2, frame.y + frame.height / 2);
		SetAimingData ();
		for (int i = 0; i < Input.touchCount; i++) {
			Touch touch = Input.GetTouch (i);
			Vector2 pos = touch.position;
			if (touch.phase == TouchPhase.Began) {
				if (IsTouchInsideList (pos, joystickArea)) {
					moveTouchId = touch.fingerId;
					inMovement = true;
				} else if (grenadeButtonGui.enabled && IsTouchInsideList (pos, grenadeButton)) {
					aimTouchId = touch.fingerId;
					inTouchpad = true;
					inActionAiming = true;
				} else if (actionButtonGui.enabled && IsTouchInsideList (pos, actionArea))
					CommitAction ();
				else if (IsTouchInsideList (pos, weaponChangeButton))
					state.WeaponSwitchState ();
				else if (IsTouchInsideList (pos, controlKeys.healKey.buttonRect.transform))
					HealAction ();
				else if (IsTouchInsideList (pos, controlKeys.menuKey.buttonRect.transform))
					mainGui.OpenMenu ();
				else if (IsTouchInsideList (pos, controlKeys.resetView.buttonRect.transform))
					LookByPlayerSight ();
				else if (aimButtonGui.enabled && IsTouchInsideList (pos, aimArea)) {
					// The aim area lies around the other buttons: they come first.
					aimTouchId = touch.fingerId;
					CheckBeforeAim ();
					inAiming = weaponScript.shootingAim;
				} else
					lookTouchId = touch.fingerId;
			} else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
				if (touch.fingerId == moveTouchId) {
					moveTouchId = -1;
					inMovement = false;
					buttonCenter = frameCenter;
					CalculateJoystickData ();
					Resize.CenteredPosition (joystickButton, buttonCenter);
				} else if (touch.fingerId == aimTouchId) {
					aimTouchId = -1;
					if (inActionAiming) {
						inActionAiming = false;
						inTouchpad = false;
						state.CameraDisaim ();
						state.GrenadeDisaim ();
					} else if (inAiming) {
						if (state.triggerIsOn)
							state.FireState ();
						inAiming = false;
						state.CameraDisaim ();
					}
				} else if (touch.fingerId == lookTouchId)
					lookTouchId = -1;
			} else if (touch.fingerId == moveTouchId) {
				// The knob follows the finger, held inside the frame.
				buttonCenter = new Vector2 (Mathf.Clamp (pos.x, frame.x, frame.x + frame.width), Mathf.Clamp (pos.y, frame.y, frame.y + frame.height));
				CalculateJoystickData ();
				Resize.CenteredPosition (joystickButton, buttonCenter);
			} else if (touch.phase == TouchPhase.Moved && (touch.fingerId == aimTouchId || touch.fingerId == lookTouchId)) {
				sensivity = touch.fingerId == aimTouchId ? aimSensivity : viewSensivity;
				direction = CalculateDelta (touch);
				CalculateAimingData ();
			}
		}
		if (inActionAiming && inTouchpad && !state.semiLockedState && weaponScript.grenades > 0) {
			state.AimCamera ();
			weaponScript.AimGrenade ();
		} else if (inAiming && aimTouchId >= 0) {
			state.AimCamera ();
			if (!state.triggerIsOn)
				state.FireState ();
		}
		sensivity = viewSensivity;
		touchTheScreen = Input.touchCount > 0;
	}

	/// <summary>
	/// Mouse: the axes turn the view (slower while aiming); a click first tries a stab; the right
	/// button aims the gun; the left one fires while aimed or in the close camera.
	/// </summary>
	public void MouseInput ()
	{
		if (Input.GetMouseButtonDown (0) || Input.GetMouseButtonDown (1))
			CheckBeforeAim ();
		if (Input.GetMouseButton (1) && weaponScript.shootingAim && !inActionAiming) {
			state.AimCamera ();
			inAiming = true;
		} else if (inAiming) {
			inAiming = false;
			state.CameraDisaim ();
		}
		sensivity = inAiming ? aimSensivity : viewSensivity;
		motionInput.cameraVector.x += Input.GetAxis ("Mouse X") * sensivity;
		motionInput.cameraVector.y -= Input.GetAxis ("Mouse Y") * sensivity;
		if (Input.GetMouseButton (0) && (state.aimed || state.cameraIsLocked))
			state.FireState ();
	}

	/// <summary>
	/// Gamepad: the right stick ("Joystick Look X/Y") turns the view, button 4 aims, button 5 fires
	/// (a press first tries a stab), 0 acts, 2 reloads, 3 switches weapon, and the controlKeys
	/// buttons heal, open the menu and reset the view. Runs last: when nothing aims, the camera
	/// moves back out.
	/// </summary>
	public void JoystickInput ()
	{
		if (Input.GetKeyDown (KeyCode.JoystickButton4) || Input.GetKeyDown (KeyCode.JoystickButton5))
			CheckBeforeAim ();
		if (Input.GetKey (KeyCode.JoystickButton4) && weaponScript.shootingAim && !inActionAiming) {
			state.AimCamera ();
			joyTriggerAim = true;
		} else if (joyTriggerAim) {
			joyTriggerAim = false;
			state.CameraDisaim ();
		}
		float joySensivity = joyTriggerAim ? aimSensivity : viewSensivity;
		motionInput.cameraVector.x += Input.GetAxis ("Joystick Look X") * joySensivity;
		motionInput.cameraVector.y -= Input.GetAxis ("Joystick Look Y") * joySensivity;
		if (Input.GetKey (KeyCode.JoystickButton5) && (state.aimed || state.cameraIsLocked))
			state.FireState ();
		if (Input.GetKeyDown (KeyCode.JoystickButton0))
			CommitAction ();
		if (Input.GetKeyDown (KeyCode.JoystickButton2) && !inActionAiming)
			state.TryToReload ();
		if (Input.GetKeyDown (KeyCode.JoystickButton3))
			state.WeaponSwitchState ();
		if (Input.GetKeyDown (controlKeys.healKey.joystickKey))
			HealAction ();
		if (Input.GetKeyDown (controlKeys.menuKey.joystickKey))
			mainGui.OpenMenu ();
		if (Input.GetKeyDown (controlKeys.resetView.joystickKey))
			LookByPlayerSight ();
		if (!inAiming && !inActionAiming && !joyTriggerAim && !state.cameraIsLocked)
			motionInput.GetFar ();
	}

	/// <summary>
	/// The action button: the object the weapon controller found (or holds pinned) gets StartAction,
	/// also while the state is locked, so a carried battery can be put down and the closet left.
	/// </summary>
	public void CommitAction ()
	{
		if (weaponScript.actionButtonIsActive)
			weaponScript.actionObject.SendMessage ("StartAction", player.transform, SendMessageOptions.DontRequireReceiver);
	}
}
