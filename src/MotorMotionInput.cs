using UnityEngine;

/// <summary>
/// Awake reads the CharacterMotor through GetComponent, so the attribute keeps it present on the
/// same object.
/// </summary>
[RequireComponent(typeof(CharacterMotor))]
[System.Serializable] public class MotorMotionInput : MonoBehaviour {
	public CharacterMotor motor;
	[System.NonSerialized] public Vector3 movementVector;
	[System.NonSerialized] public Vector3 cameraVector;
	public Transform root;
	public bool autoRotate = true;
	[System.NonSerialized] public float maxRotationSpeed = 360.0f;
	/// <summary>
	/// Static, so the last instance to run Awake owns the camera rig for every instance.
	/// </summary>
	[System.NonSerialized] public static Transform cameraHolder;
	[System.NonSerialized] public static Transform cameraObject;
	public Vector3 angles;
	// Layer for ray casting detection zone
	[System.NonSerialized] public int ignoringLayer = 1 << 12 | 1 << 8;
	public Vector3 cameraPosition;
	// Use the following vars to control the camera
	[System.NonSerialized] public Vector3 orbitCenter;
	[System.NonSerialized] public float cameraDistance = 10.0f;
	[System.NonSerialized] public float cameraZoomDisplaceX = 0.6f;
	private float startTime; // Zoom time calculation
	public float camSpeed = 0.1f; // Camera zoom speed
	[System.NonSerialized] public bool zoomed;
	// Use the following vars to adjust the camera distance
	private float floatingDist = 2;
	private float nearDist = 0.2f;
	private float aimDist = 0.7f;
	private float farDist;
	// Use these vars to check if the camera touches the wall
	private RaycastHit hit;
	private RaycastHit sideHit;
	private float wallDist = 1.0f;
	public bool canControl = true;
	public bool springCamera = true; // Camera follows the player smoothly
	public float springCameraSpeed = 20;
	public bool springZoom = true;
	public float springZoomSpeed = 10;
	public bool needCameraShaking;
	public Timer cameraShakeTimer;
	[System.NonSerialized] public float shakeTime = 0.3f;
	[System.NonSerialized] public float shakePart = 0.2f;
	public float amplitude;
	public float upperAmplitude;	// Helper variable
	public float returnAmplitude; 	// Helper variable
	public float upperShakeTime;	// Helper variable
	public bool fpsMode;
	public Transform playerHead;
	public int inverse = 1;
	
    public virtual void Awake () {
		// Finding the main player object which should be in the scene
		root = transform.root;
		// Take all the components
		motor = (CharacterMotor)GetComponent(typeof(CharacterMotor));
		cameraHolder = transform.Find("PlayerCameraHolder");
		cameraObject = cameraHolder.Find("PlayerCamera");
		// Detached from the player so the holder keeps its own world position and can spring
		// toward its target instead of moving rigidly with the body.
		cameraHolder.parent = null;
		// Start the camera with the orientation of the root
		angles = root.rotation.eulerAngles;
		
		// Yaw comes from the Euler y angle and pitch from x; cameraVector keeps x as yaw and y as
		// pitch throughout.
		cameraVector.x = angles.y;
		cameraVector.y = angles.x;
		
		// Take care of the camera rotation so it can be different
		CameraMovement();
		
		cameraShakeTimer = new Timer();
	}
	
    public virtual void Start () {
	
	}
	
	public virtual void SetCameraRotation (Quaternion rot) {
		angles = rot.eulerAngles;
		cameraVector.x = angles.y;
		cameraVector.y = angles.x;
		CameraMovement();
	}
	
	/// <summary>
	/// amp is the kick speed, retAmp scales the return speed, and shakePt is the share of time
	/// spent kicking. For time 0.3 and shakePt 0.2, the kick lasts 0.06 s and the return lasts 0.24
	/// s.
	/// </summary>
	public virtual void ShakeCamera (float amp, float time, float retAmp, float shakePt) {
		needCameraShaking = true;
		cameraShakeTimer.Reset();
		shakePart = shakePt;
		upperAmplitude = amp;
		returnAmplitude = amp * retAmp;
		shakeTime = time;
		upperShakeTime = shakeTime * shakePart;
	}
	
	public virtual void ShakingCamera () {
		// Kick phase. Dividing by shakePart makes a short phase move faster so it still covers the
		// intended angle.
		if(cameraShakeTimer.Seconds() < upperShakeTime) {
			cameraVector.y -= amplitude * Time.deltaTime;
			amplitude = Mathf.Lerp(upperAmplitude, 0, (cameraShakeTimer.Seconds() / upperShakeTime)) / shakePart;
		}
		else if(cameraShakeTimer.Seconds() < shakeTime) {
			// Return phase. The sign is reversed so the pitch drifts back, with the speed scaled
			// up by 1/(1 - shakePart). A shakePart of 1 would divide by zero.
			cameraVector.y += amplitude * Time.deltaTime;
			amplitude = Mathf.Lerp(returnAmplitude, 0, (cameraShakeTimer.Seconds() - upperShakeTime) / (shakeTime - upperShakeTime)) / (1.0f - shakePart);
		}
		else {
			needCameraShaking = false;
		}
	}
	
	public virtual void RecoilToCamera (float force) {
		// Pitch is clamped only in the next CameraMovement or FPSCameraRotation, so a large force
		// can push it briefly past the limits.
		cameraVector.y -= force;
	}
	
	// Main update
	// Movement is going first
    public virtual void Update () {
		// Takes player input
		if (motor.canControl) Movement();
		
		if (fpsMode == false) {
			// Helps the camera to act smart in certain environment and situations
			WallDistance();
		
			// Set camera scene position and rotation
			CameraMovement();
		} else FPSCameraRotation();
	}
	
	// Main late update
  	public virtual void LateUpdate () {
		// Keep the body facing the camera direction when not rotating automatically
		if (autoRotate == false) 
			transform.eulerAngles = new Vector3(0.0f, cameraObject.eulerAngles.y, 0.0f);

		// Runs in LateUpdate, after Update has set the rotation, so shake offsets land on
		// cameraVector in time for the next frame.
		if (needCameraShaking) {
			ShakingCamera();
		}
	}
	
	// Discribes the player's movement - input depended
	public virtual void Movement () {
		// Get the input vector from kayboard or analog stick
		Vector3 directionVector = new Vector3(movementVector.x, movementVector.y, 0.0f);
		float directionLength;
		
		// A zero input is left alone because dividing by its zero magnitude would give NaN.
		if (directionVector != Vector3.zero) {
			// Get the length of the directon vector and then normalize it
			// Dividing by the length is cheaper than normalizing when we already have the length anyway
			directionLength = directionVector.magnitude;
			
			// we need to normalize our variable directionVector (vector3)
			// so we divide each component individually by directionLength
			directionVector = directionVector / directionLength;
			// Make sure the length is no bigger than 1
			directionLength = Mathf.Min(1, directionLength);
			
			// Make the input vector more sensitive towards the extremes and less sensitive in the middle
			// This makes it easier to control slow speeds when using analog sticks
			directionLength = directionLength * directionLength;
			
			// Multiply the normalized direction vector by the modified length
			directionVector = directionVector * directionLength;
		}
		
		// Apply the direction to the CharacterMotor
		directionVector = cameraHolder.rotation * directionVector;
		
		// Tilts camera-relative input onto the player's up axis, so pitching the camera does not
		// turn stick input into vertical motion.
		Quaternion adjust = Quaternion.FromToRotation(- cameraHolder.forward, transform.up);
		
		directionVector = adjust * directionVector;
		
		// Control the movement
		motor.inputMoveDirection = directionVector;
		
		// Rotate player's body towards the movement direction
		if (autoRotate && directionVector.sqrMagnitude > 0.01f) {
			// Limits turning to maxRotationSpeed degrees per second. At 360 and 60 fps, the body
			// turns at most 6 degrees per frame.
			Vector3 newForward = ConstantSlerp(transform.forward, directionVector, maxRotationSpeed * Time.deltaTime);
			newForward = ProjectOntoPlane(newForward, transform.up);
			transform.rotation = Quaternion.LookRotation(newForward, transform.up);
		}
	}
	
	// project the heading onto the plane specified by its normal
	public virtual Vector3 ProjectOntoPlane (Vector3 v, Vector3 normal) {
		return v - Vector3.Project(v,normal);
	}
	
	public virtual Vector3 ConstantSlerp (Vector3 from, Vector3 to, float angle) {
		// If from equals to, the angle is 0 and the division gives infinity. Min brings it back to
		// 1, so Slerp returns the target.
		float value = Mathf.Min(1, angle / Vector3.Angle(from, to));
		return Vector3.Slerp(from, to, value);
	}
	
	public virtual void CameraMovement () {
		// Setting limites on how low or how high players camera can nod
		cameraVector.y = ClampAngle(cameraVector.y, -50, 80); 
		
		// The inverse of -1 flips the pitch sign after clamping, so the clamp range applies to the
		// unflipped value.
		Quaternion rotation = Quaternion.Euler(cameraVector.y * inverse, cameraVector.x, 0);

        // Calculate the direction and multiply by distance for position
		// Where camera will orbit
		// Orbital center is corrected by camera [height] position(zero.y) + character global transform
		orbitCenter = transform.rotation 
			* new Vector3(0.0f, cameraPosition.y, 0.0f) 
			+ transform.position;
		
		// The position of the camera in the scene
		Vector3 position = rotation 
			* new Vector3(cameraPosition.x, 0.0f, -cameraDistance )
			+ orbitCenter;
		
		// Actual rotation of the camera holder
		cameraHolder.rotation = rotation;
		
		// Position also depends on orbital center
		if (springCamera == false) cameraHolder.position = position;
		else cameraHolder.position = 
		Vector3.Lerp(cameraHolder.position, position, Time.deltaTime * springCameraSpeed);
	}
	
	public static float ClampAngle (float angle, float min, float max) {
	    // Only a single wrap is applied, and the value is then clamped to a far narrower range
	    // anyway.
	    if (angle < -360) angle += 360;
	    if (angle > 360) angle -= 360;
	    return Mathf.Clamp (angle, min, max);
	}
	
	public virtual void FPSCameraRotation () {
		cameraVector.y = ClampAngle(cameraVector.y, -50, 70); 
		Quaternion rotation = Quaternion.Euler(cameraVector.y * inverse, cameraVector.x, 0);
		cameraHolder.rotation = rotation;
	}
	
	public virtual void FPSCameraMovement () {
		// Meant to be called from elsewhere. It places the camera slightly left of and above the
		// head when in first-person mode.
		if (fpsMode == false) return;
		cameraHolder.position = 
			playerHead.position 
			+ (- transform.right) * 0.1f
			+ new Vector3(0, 0.05f, 0);
	}
	
	public virtual void WallDistance() {
		int wallMask = ~ignoringLayer;
		
		float targetDist = cameraDistance;
		
		// Check for a wall behind the camera
		bool wallFound = Physics.SphereCast(orbitCenter, 0.3f, 
			cameraHolder.transform.TransformDirection(Vector3.back), 
			out hit, 20.0f, wallMask);
		
		// Check for a wall at the side
		bool sideWallFound = Physics.Raycast(orbitCenter, 
			root.rotation * (-Vector3.left),
			out sideHit, 1, wallMask);

		if (wallFound) {
			// farDist becomes the zoom-out target in GetFar, kept between nearDist and 2.
			farDist = Mathf.Clamp(hit.distance, nearDist, 2);
			
			// Keeps the camera wallDist in front of the hit point, then clamps it to the range
			// from nearDist to the current floatingDist.
			targetDist = Vector3.Distance(orbitCenter, hit.point) - wallDist;
			targetDist = Mathf.Clamp(targetDist, nearDist, floatingDist);
		}
		else {
			targetDist = floatingDist;
			farDist = 2;
		}
		
		// Base camera correction
		if (springZoom) cameraDistance = Mathf.Lerp(cameraDistance, targetDist, 
				Time.deltaTime * springZoomSpeed);
		else cameraDistance = targetDist;
		
		// Camera displace
		if (sideWallFound) cameraZoomDisplaceX = Mathf.Lerp(0.6f, 0, 1 - sideHit.distance);
		else cameraZoomDisplaceX = 0.6f;
	}
	
	public virtual void GetNear () {
		// Stuff starts if zoom button is clicked
		if (zoomed == false) {
			// startTime is captured only on the first call of a press, so the lerp factor keeps
			// growing while the button is held. Time is real time and ignores timeScale.
			startTime = Time.realtimeSinceStartup;
			zoomed = true;
			autoRotate = false;
		}
		floatingDist = Mathf.Lerp(floatingDist, aimDist, 
			(Time.realtimeSinceStartup - startTime) / camSpeed);
		cameraPosition.x = Mathf.Lerp(cameraPosition.x, cameraZoomDisplaceX, 
			(Time.realtimeSinceStartup - startTime) / camSpeed);
	}
	
	/// <summary>
	/// Reuses startTime from the last GetNear or GetFar transition without resetting it.
	/// </summary>
	public virtual void GetNearNoZoom () {
		autoRotate = false;
		floatingDist = Mathf.Lerp(floatingDist, aimDist, 
			(Time.realtimeSinceStartup - startTime) / camSpeed);
		cameraPosition.x = Mathf.Lerp(cameraPosition.x, cameraZoomDisplaceX, 
			(Time.realtimeSinceStartup - startTime) / camSpeed);
	}
	
	public virtual void GetFar () {
		// Stuff starts if zoom button is released
		if (zoomed == true) {
			startTime = Time.realtimeSinceStartup;
			zoomed = false;
			autoRotate = true;
		}
		// Starts from aimDist rather than the current distance, so releasing zoom jumps to aimDist
		// and then eases out to farDist.
		floatingDist = Mathf.Lerp(aimDist, farDist, 
			(Time.realtimeSinceStartup - startTime) / camSpeed);
		cameraPosition.x = Mathf.Lerp(cameraPosition.x, 0.3f, 
			(Time.realtimeSinceStartup - startTime) / camSpeed);
	}
}
