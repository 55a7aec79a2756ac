using UnityEngine;

/// <summary>
/// Central player state switcher. lockedState blocks most actions while a timed animation runs;
/// every path that sets it must reach UnlockState, usually through an Invoke callback timed to the
/// clip length.
/// </summary>
[System.Serializable]
public class PlayerStateMachine : MonoBehaviour
{

	[System.NonSerialized]
	public CharacterController charCont;
	[System.NonSerialized]
	public CharacterMotor charMot;
	[System.NonSerialized]
	public MotorMotionInput motion;
	[System.NonSerialized]
	public AnimationController aniCont;
	[System.NonSerialized]
	public WeaponController weaponCont;
	[System.NonSerialized]
	public GameObject global;
	[System.NonSerialized]
	public InGameGUI inGameGui;
	[System.NonSerialized]
	public UniversalJoystick joystick;
	[System.NonSerialized]
	public PlayerDamageReciever damage;
	[System.NonSerialized]
	public int lastWeaponSlot;


	//integrated rotation
	[System.NonSerialized]
	public bool updateExternalPosition;
	[System.NonSerialized]
	public bool updateExternalRotation;
	[System.NonSerialized]
	public Transform externalTransform;

	[System.NonSerialized]
	public bool lockPhysics;

	[System.NonSerialized]
	public GameObject externalCaller;


	[System.NonSerialized]
	public bool aimed;
	[System.NonSerialized]
	public bool lockedState;
	[System.NonSerialized]
	public bool semiLockedState;

	[System.NonSerialized]
	public float maxRunSpeed;

	public bool cameraIsLocked;

	public bool triggerIsOn;


	[System.NonSerialized]
	public Timer rotationTimer;
	[System.NonSerialized]
	public float rotationTime;
	[System.NonSerialized]
	public bool needRotation;
	[System.NonSerialized]
	public Quaternion rotationTarget;


	//default values
	public PlayerStateMachine ()
	{
		// Base run speed; FreeRun and StartPutDownObject restore movement to this value.
		maxRunSpeed = 6;
		triggerIsOn = true;
	}
	
	public void Awake ()
	{
		rotationTimer = new Timer ();
		// Needs an object named "_global" with InGameGUI and a "Gui/Joystick" child; if either is
		// missing, Awake throws.
		global = GameObject.Find ("_global");
		inGameGui = global.GetComponent<InGameGUI> ();
		damage = GetComponent<PlayerDamageReciever> (); 
		charMot = (CharacterMotor)GetComponent ("CharacterMotor");
		weaponCont = (WeaponController)GetComponent ("WeaponController");
		motion = (MotorMotionInput)GetComponent ("MotorMotionInput");
		aniCont = (AnimationController)GetComponent ("AnimationController");
		joystick = global.transform.Find ("Gui/Joystick").gameObject.GetComponent<UniversalJoystick> ();
		// Runs last because FreeRun uses charMot and aniCont, which are fetched above.
		FreeRun ();
	}
	

	
	public void Update ()
	{
		if (updateExternalPosition || updateExternalRotation)//integrated position and rotation change
			ExternalPositionChange ();
		
		if (needRotation)
			RotatingOvetTime ();
		
		//for testing purposes
		if (Application.isEditor) {
			
			// Editor-only speed boost, three times maxRunSpeed while "v" is held (18 with the
			// default 6); release goes back to maxRunSpeed.
			if (Input.GetKey ("v"))
				SetSpeed (maxRunSpeed * 3);
			else if (Input.GetKeyUp ("v"))
				SetSpeed (maxRunSpeed);
		
		}
	}
	



//STATES=============================================
	
	public void FreeRun ()//free running state
	{
		aimed = false;
		SetSpeed (maxRunSpeed);
		aniCont.currentAnimation = aniCont.Free;
	}
	
    

	public void AimButtonAction ()//free aim button
	{
		if (!lockedState && charMot.canControl)//if state need
			if (weaponCont.FoundEnemyToStab ())//depending on what in the cursor, aim or stab
				weaponCont.StabEnemy ();
	
	}
	
	
	public void FrontMeleeAttack ()//front knife attack
	{
		if (!lockedState && charMot.canControl) {
			
			LockState ();//lock all actions untill attack end
			
			charMot.canControl = false;
			
			// The current slot is saved before switching to slot 0 so EndMeleeAttacks can restore
			// it.
			lastWeaponSlot = weaponCont.currentWeapon;
			weaponCont.SelectWeapon (0);
			aniCont.AnimateFrontMeleeAttack ();
		
			// The unlock is timed to the clip length, so the named clip must exist in
			// thisAnimation or this line throws.
			Invoke ("EndMeleeAttacks", aniCont.thisAnimation ["FrontAttack0"].length);
		
		}
	}
	
	public void BackMeleeAttack ()//back knife attack
	{
		if (!lockedState && charMot.canControl) {
			
			LockState ();//lock all actions untill attack end
			
			charMot.canControl = false;
			
			lastWeaponSlot = weaponCont.currentWeapon;
			weaponCont.SelectWeapon (0);
			aniCont.AnimateBackMeleeAttack ();
			
			Invoke ("EndMeleeAttacks", aniCont.thisAnimation ["BackAttack"].length);
			
			
			
			
		}
	}
	
	
	/// <summary>
	/// Shared end step for both melee attacks; it assumes lastWeaponSlot was stored by the attack
	/// that started it.
	/// </summary>
	public void EndMeleeAttacks ()//End attack state
	{
		weaponCont.SelectWeapon (lastWeaponSlot);
		charMot.canControl = true;
		
		UnlockState ();
	
	}
	
//rotation of the player

	public void RotateToOverTime (Quaternion rot, float time)
	{
		
		// Restarting resets the timer, so a new call replaces any rotation still in progress.
		rotationTimer.Reset ();
		rotationTime = time;
		rotationTarget = rot;
		
		needRotation = true;
	}

	public void RotatingOvetTime ()
	{
		if (rotationTimer.Seconds () < rotationTime) {
			
			Quaternion quat;
			// Slerps from the current rotation each frame, so the fraction grows while the start
			// moves, and it eases in faster than a linear turn.
			quat = Quaternion.Slerp (transform.rotation, rotationTarget, rotationTimer.Seconds () / rotationTime);
			var finalY = quat.eulerAngles.y;
			var rotation = transform.rotation;
			var euler = rotation.eulerAngles;
			// Only yaw is taken from the slerp; pitch and roll stay as they were.
			euler.y = finalY;
			rotation.eulerAngles = euler;
			transform.rotation = rotation;
			
		} else
			
			needRotation = false;
	}






//CAMERA AIMING ===============================================


	
	public void AimCamera ()//far camera aiming
	{
		if (!lockedState && charMot.canControl) {
			//if no third person state, set animation and speed
			if (cameraIsLocked == false) {
				
				// Walking aim only applies in far camera mode; the close camera keeps its own
				// animation and speeds.
				aniCont.currentAnimation = aniCont.SideWalks;
				SetSpeed (1.5f);
				
			}
			
			//aim animation state
			aimed = true;
			
			motion.GetNear ();
			inGameGui.ShowCross ();
		}
	}


	public void CameraDisaim ()//stop far camera aiming
	{
		if (aimed) {
			
			// In close camera mode the crosshair stays on and only the zoom is dropped.
			if (cameraIsLocked == false) {
				inGameGui.HideCross ();//hide gui and transit to FreeRun state
				FreeRun ();		
			} else
				motion.zoomed = false;//else just apply free run and normal answer if SideWalking state
			
			aimed = false;
		}
	}

	
	
	/// <summary>
	/// Can't throw while aimed, so callers run CameraDisaim first, as the "g" key release does, nor
	/// while another action holds the lock.
	/// </summary>
	public void GrenadeDisaim ()//grenade throw action
	{
		if (!aimed && !lockedState) {
			
			LockState ();//blocking all other action untill throw end
			
			charMot.canControl = false;
			
			//start animation and then throw itself
			aniCont.AnimateGrenadeThrow ();
			weaponCont.ThrowGrenade ();
			
			// Controls come back at 80% of the throw clip so the tail of the animation can blend
			// out.
			Invoke ("UnlockAfterGrenadeDisaim", aniCont.thisAnimation ["ThrowGrenade"].length * 0.8f);//release all actions
			
		}
	}

	
	public void UnlockAfterGrenadeDisaim ()//release all actions after throw
	{
		aniCont.thisAnimation.Blend ("ThrowGrenade", 0, 0.2f);
		charMot.canControl = true;
		UnlockState ();
		if (cameraIsLocked == false)
			FreeRun ();
	
	}
	
//STATES AND ACTIONS===========================================

	
	public void SetSpeed (float speed)//simple speed set
	{
		charMot.movement.maxForwardSpeed = speed;
		charMot.movement.maxSidewaysSpeed = speed;
		charMot.movement.maxBackwardsSpeed = speed;
	}
	
	
	public void TryToReload ()
	{
		weaponCont.weapons [weaponCont.currentWeapon].SendMessage ("CheckBullets", SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Leaves the state locked; EndReloading must be called later to unlock it.
	/// </summary>
	public void ReloadState ()//reload action (try to reload if there's enought bullets)
	{
		if (!lockedState && charMot.canControl) {
			
			LockState ();
			
			weaponCont.weapons [weaponCont.currentWeapon].SendMessage ("Reload", SendMessageOptions.DontRequireReceiver);
			aniCont.AnimateReloading ();
			
		}
	}

	public void EndReloading ()//end of reload action
	{
		
		aniCont.EndReloading ();
		UnlockState ();
	
	}
	

	/// <summary>
	/// Locks and freezes control, then after time seconds tells caller "EndAction". Control is
	/// given back only by EndExternalAction.
	/// </summary>
	public void ExternalAction (AnimationClip ani, float time, GameObject caller, bool hideWeapon)//perform action via animation callback (door opener)
	{
		if (!lockedState) {
			
			LockState ();
			
			charMot.canControl = false;
			
			// The weapon is hidden when hideWeapon is true; EndExternalAction sets active to its
			// own argument, so callers pass the opposite value there.
			weaponCont.weapons [weaponCont.currentWeapon].gameObject.SetActive (!hideWeapon);
			
			aniCont.AnimateAction (ani);
			
			externalCaller = caller;
			
			Invoke ("SendToEndAction", time);
		}
	}

	
	public void ExternalAction (AnimationClip ani, float time, float fadeTime, GameObject caller, bool hideWeapon)
	{
		if (!lockedState) {
			
			LockState ();
			
			charMot.canControl = false;
			
			weaponCont.weapons [weaponCont.currentWeapon].gameObject.SetActive (!hideWeapon);
			
			aniCont.AnimateAction (ani, fadeTime);
			
			externalCaller = caller;
			
			Invoke ("SendToEndAction", time);
		}
	}
	
	

	public void SendToEndAction ()//send callback to object's script
	{
		// Uses SendMessage with its default options, so the caller must have an EndAction
		// receiver.
		externalCaller.SendMessage ("EndAction");
		UnlockState ();
	}
	

	public void EndExternalAction (bool hideWeapon)//stop external action
	{
		
		weaponCont.weapons [weaponCont.currentWeapon].gameObject.SetActive (hideWeapon);
		
		charMot.canControl = true;
		UnlockState ();
	
	}
	

	public void PlaceRelativeExternal (Transform external, bool position, bool rotation)//setting up the ext. action parameters
	{
		externalTransform = external;
		updateExternalPosition = position;
		updateExternalRotation = rotation;
	}
	

	public void ExternalPositionChange ()//applying ext. transform to character
	{
		
		if (updateExternalPosition)
			transform.position = Vector3.Lerp (transform.position, externalTransform.position, Time.deltaTime * 5);
		
		if (updateExternalRotation) {
			
			Quaternion quat;
			quat = Quaternion.Slerp (transform.rotation, externalTransform.rotation, Time.deltaTime * 5);
			var finalY = quat.eulerAngles.y;
			var rotation = transform.rotation;
			var euler = rotation.eulerAngles;
			euler.y = finalY;
			rotation.eulerAngles = euler;
			transform.rotation = rotation;
		
		}
		
	
	}
	

	/// <summary>
	/// Callers must call this to end the follow; Update keeps pulling toward externalTransform
	/// while either flag is set.
	/// </summary>
	public void StopExternalPositionChange ()//clear all values
	{
		updateExternalPosition = false;
		updateExternalRotation = false;
		externalTransform = null;
	}
	
	
//FIRE-FIRE!!!=========================================


	public void FireState ()//fireing state
	{
		if (!lockedState && charMot.canControl)
		
			weaponCont.Fire ();
		
	}	//try to fire


//trigger state

	
	public void WeaponSwitchState ()//weapon switch state
	{
		if (!lockedState && !aimed && charMot.canControl)
			weaponCont.SwitchWeapon ();
	}


//preventing other state while doing something with animation
	public void LockState ()
	{
		lockedState = true;
	}

	public void UnlockState ()
	{
		lockedState = false;
	}








	

	/// <summary>
	/// Cancels the action callbacks still pending and disables joystick, animation, weapons and this
	/// component for good; nothing here turns them back on.
	/// </summary>
	public void KillMain ()
	{
		CancelInvoke ();
		joystick.enabled = false;
		charMot.canControl = false;
		aniCont.enabled = false;
		weaponCont.enabled = false;
		enabled = false;
	}
	
	public void DisablePlayerAndCameraControl ()//inactivation
	{
		motion.enabled = false;
	}
	
	public void EnablePlayerAndCameraControl ()//activation
	{
		motion.enabled = true;
	}
	
	
//CARABINE's OBJECT PICKUP

	public void StartPickObject (AnimationClip aniclip)
	{
		weaponCont.weapons [weaponCont.currentWeapon].gameObject.SetActive (false);
		// semiLockedState stays true while the object is carried and hides the grenade and aim
		// buttons until ReleaseObject.
		LockState ();//lock all actions untill attack end
		
		charMot.canControl = false;
		aniCont.SetPickUpAnimation (aniclip);
		Invoke ("HoldObject", aniclip.length);
		SetSpeed (2.0f);
		semiLockedState = true;
	}
	
	
	public void HoldObject ()
	{
		// The player can walk at speed 2 while holding, but lockedState stays on until the object
		// is put down.
		charMot.canControl = true;
		aniCont.SetOnlyHoldAnimation ();
	}
	
	public void StartPutDownObject (AnimationClip aniclip)
	{
		SetSpeed (maxRunSpeed);
		LockState ();//lock all actions untill attack end
		charMot.canControl = false;
		// The invoke is scheduled before the animation starts; both use the same clip length.
		Invoke ("ReleaseObject", aniclip.length);
		aniCont.PutDownAnimation (aniclip);
	}
	
	public void ReleaseObject ()
	{
		weaponCont.weapons [weaponCont.currentWeapon].gameObject.SetActive (true);
		aniCont.BlendOutHoldAnimation ();
		charMot.canControl = true;
		UnlockState ();
		semiLockedState = false; 
	
	}
	
//HEALTH PACK ACTION
	
	public void StartHealing ()
	{
		weaponCont.weapons [weaponCont.currentWeapon].gameObject.SetActive (false);
		LockState ();//lock all actions untill attack end
		charMot.canControl = false;
		aniCont.HealAnimation ();
		
		Invoke ("EndHealing", aniCont.thisAnimation ["UseHealthPackInj"].length);
		
		
		
	}
	
	public void EndHealing ()
	{
		weaponCont.weapons [weaponCont.currentWeapon].gameObject.SetActive (true);
		// Unlocks before restoring control; no Update runs between them, so the order has no
		// effect.
		UnlockState ();
		charMot.canControl = true;
	}
	

	
//TPS CAMERA MODE =====================================================
	
	public void CloseCameraMode ()//camera will not zoom, dont allow to leave small radius, good for TPS view
	{
		aniCont.currentAnimation = aniCont.NonTriggerWalks;
		cameraIsLocked = true;
		motion.GetNearNoZoom ();
		inGameGui.ShowCross ();
		// Only sideways and backward speeds drop; forward speed keeps its current value.
		charMot.movement.maxSidewaysSpeed = 2.5f;
		charMot.movement.maxBackwardsSpeed = 2.5f;
	}
	
	public void FarCameraMode ()
	{
		cameraIsLocked = false;
		FreeRun ();
		// Aim then disaim leaves a clean free run with the crosshair hidden, but only if nothing
		// is locked.
		AimCamera ();
		CameraDisaim ();
	}
	
	public void FPSMode ()
	{
		
		CloseCameraMode ();
		motion.fpsMode = true;
		
		            // The camera holder is snapped to the head at once for first-person view.
		            MotorMotionInput.cameraHolder.position = motion.playerHead.position;
		            aniCont.shrinkNeck = true;
	}
	
	public void TPSMode ()
	{
		motion.fpsMode = false;
		aniCont.shrinkNeck = false;
		
		// A missing "triggermode" preference counts as on (1).
		if (PlayerPrefs.HasKey ("triggermode") == false || PlayerPrefs.GetInt ("triggermode") == 1) {
			FarCameraMode ();
			TriggerMode (true);
		}
		
	}
	
	public void TriggerMode (bool val)
	{
		triggerIsOn = val;
	}
}
