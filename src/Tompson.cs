/*
 * Drives one hitscan automatic weapon held by a character that carries a WeaponController. Setup
 * attaches it to the hand, wires the GUI and animations and loads the magazine, and Disable parks
 * it on the back holder. Fire casts a ray from the player camera with random spread, damages a
 * DamageReciever or places a bullet hole, then spends one round from both the magazine and the
 * controller's shared bullets pool. Reload starts a timed reload that Update polls through
 * CheckReloading until LoadBullets refills the magazine. While lying in the world, the same object
 * also serves as an ammo pickup through Renew and PickAmmo.
 */
using UnityEngine;

public class Tompson : MonoBehaviour {
	[System.NonSerialized]
	public	Transform				owner;
	[System.NonSerialized]
	public	WeaponController		weaponController;
	[System.NonSerialized]
	public	Transform				playerCam;
	[System.NonSerialized]
	public	Transform				weaponHolder;
	[System.NonSerialized]
	public	float					damage					= 25;
	[System.NonSerialized]
	public	float					fireRate				= .11f;
	[System.NonSerialized]
	public	int						magazineSize			= 50;
	[System.NonSerialized]
	public	float					disaccuracy				= .05f;
	[System.NonSerialized]
	public	float					maxDistance		 		= 20;
	
	/// <summary>
	/// Cache of the last collider hit and its DamageReciever, so consecutive hits on the same
	/// collider skip the GetComponent lookup; damageRec stays null while that collider has none.
	/// </summary>
	[System.NonSerialized]
	public	Collider				lastHitCollider;
	[System.NonSerialized]
	public	DamageReciever			damageRec;
	
	public	Transform				weaponSpot;
	
	public	AnimationClip			stayAnimation;
	public	AnimationClip			walkAnimation;
	public	AnimationClip			runAnimation;
	public	AnimationClip			aimAnimation;
	public	AnimationClip			shootAnimation;
	public	AnimationClip			reloadAnimation;
	public	Texture2D				weaponIcon;
	public	int						lasH;
	[System.NonSerialized]
	public	Transform				mesh;
	[System.NonSerialized]
	public	Animation				meshAni;
	
	
	//bullet params
	[System.NonSerialized]
	public	float			lastShotTime			= -10;
	/// <summary>
	/// Like lastShotTime, starts at -10 s so the first timing check treats the weapon as long idle.
	/// </summary>
	[System.NonSerialized]
	public	float			lastRealodTime			= -10;
	[System.NonSerialized]
	public	bool			reloading;
	
	//light
	[System.NonSerialized]
	public	Transform		fleshLight;
	[System.NonSerialized]
	public	Light			flash;
	[System.NonSerialized]
	public	Transform		muzzle;
	[System.NonSerialized]
	public	Renderer		muzzleRenderer;
	[System.NonSerialized]
	public	Transform		ammoIcon;
	
	
	[System.NonSerialized]
	public	int				loudRadius				= 35;
	
	public	AudioClip		weaponSound;
	public	AudioClip		weaponReloadSound;
	
	[System.NonSerialized]
	public	int				bulletsToAdd;
	/// <summary>
	/// Magazine rounds are also counted inside weaponController.bullets, because Fire lowers both;
	/// totalBulletsOfType is that pool minus the magazine.
	/// </summary>
	[System.NonSerialized]
	public	int				bulletsInMag;
	[System.NonSerialized]
	public	int				totalBulletsOfType;
	/// <summary>
	/// Rounds handed over when this weapon is picked up as loot; PrepareToLoad zeroes it once
	/// equipped, and Renew sets it to 8.
	/// </summary>
	public	int				bulletsToPickUp			= 15;
	
	
	
	/// <summary>
	/// Lookups by child name; Setup and the light methods use these results, so the prefab needs
	/// WeaponSpot, Flash, Muzzle and AmmoIcon children.
	/// </summary>
	public virtual	void Awake() {
		weaponSpot = transform.Find("WeaponSpot");
		weaponSpot.gameObject.SetActive(false);		
		
		fleshLight = transform.Find("Flash");
		flash = fleshLight.GetComponent<Light>();

		muzzle = transform.Find("Muzzle");
		muzzleRenderer = muzzle.GetComponent<Renderer>();
		
		ammoIcon = transform.Find("AmmoIcon");
	}
	public virtual  void Update () {
		if(reloading) {
			CheckReloading();	
		}
	}
	
	public virtual  void Setup () {
		weaponSpot.gameObject.SetActive(false);		
		
		mesh = transform.Find("Mesh");
		meshAni = mesh.GetComponent("Animation") as Animation;
		
		// The hierarchy root is taken as the owner, so Setup must run while the weapon already
		// sits under the character holding the WeaponController.
		owner = transform.root;
		weaponController = owner.GetComponent("WeaponController") as WeaponController;
		weaponController.state.inGameGui.SetNewWeaponIcon(weaponIcon);
		transform.parent = weaponController.handTransform;
		transform.localPosition = new Vector3(0,0,0);
		// Rotated (0, 90, 90) relative to the hand; Disable sets zero rotation relative to the
		// holder instead.
		Quaternion rotation = transform.localRotation;
		rotation.eulerAngles = new Vector3(0, 90, 90);
		transform.localRotation = rotation;
		playerCam = MotorMotionInput.cameraObject;
		weaponController.SetAimToShooting();
		weaponController.state.aniCont.ReplaceAnimations(stayAnimation, walkAnimation, runAnimation, aimAnimation, shootAnimation, reloadAnimation);
		weaponHolder = weaponController.backHolder;
		GetComponent<Collider>().enabled = false;
		
		// Fills the magazine from the pool, then PrepareToLoad zeroes the pickup amount so the
		// held weapon gives no more ammo.
		LoadBullets();
		UpdateBulletGui();
		PrepareToLoad();
	}
	
	public virtual  void Disable () {
		transform.parent = weaponHolder;
		transform.localPosition = new Vector3(0,0,0);
		Quaternion rotation = transform.localRotation;
		rotation.eulerAngles = new Vector3(0, 0, 0);
		transform.localRotation = rotation;
	}
	
	public virtual  void Fire () {
		// Ray mask covering every layer except the single bit 256.
		int mask = 256;
		mask = ~mask;
		RaycastHit hit;
		// With fireRate 0.11, a call 0.10 s after the last shot is dropped and one at 0.12 s
		// fires, capping the rate near nine shots per second.
		float shotDelay = Time.time - lastShotTime;
		lasH = bulletsInMag;
		// Random x and y offsets up to ±disaccuracy on a forward unit z in camera space; 0.05
		// gives roughly ±2.9 degrees per axis.
		Vector3 direction = playerCam.TransformDirection(
		new Vector3(Random.Range(-disaccuracy, disaccuracy), Random.Range(-disaccuracy, disaccuracy), 1));	

		// The empty check comes before the cooldown, so every trigger call on an empty magazine
		// asks the state machine to reload.
		if(bulletsInMag <= 0) {
			weaponController.state.TryToReload();
			return;
		}
	
		
				
		if(shotDelay <= fireRate) {
			return;	
		}
		
		if(Physics.Raycast(playerCam.position, direction, out hit, maxDistance, mask)) {
			if(hit.collider != lastHitCollider) {
				damageRec = hit.collider.gameObject.GetComponent<DamageReciever>();
				lastHitCollider = hit.collider;
			}
			if(damageRec) {
				// Damage is 25 scaled by the controller's overallDamage, e.g. 25 × 1.2 = 30.
				DamageParams damageParameters = new DamageParams(playerCam, hit.point, 15, damage * weaponController.overallDamage);
				damageRec.GetDamage(damageParameters);
			}
			else LevelControl.objPools.PlaceNewHole(hit.point, Quaternion.LookRotation(direction));
		}
		
		// Runs for hits and misses alike: noise, cooldown stamp, sound, and one round taken from
		// both the magazine and the pool, keeping the two counts in step.
		weaponController.LoudSphere(loudRadius, 5);			
		lastShotTime = Time.time;
		weaponController.sound.PlayOneShot(weaponSound);
		bulletsInMag--;
		weaponController.bullets -= 1;
		UpdateBulletGui();
		
		weaponController.state.aniCont.AnimateFire();
		TurnLightOn();
		Recoil();
	}
	
	public virtual  void CheckBullets () {
		// Requests a reload only when reserve rounds exist and the magazine is not full.
		if(totalBulletsOfType > 0 && bulletsInMag < magazineSize) {
			weaponController.state.ReloadState();
		}
	}
	public virtual  void Reload () {
		// The reloading guard keeps repeated calls from replaying the sound or resetting the
		// timer; the mesh Reload clip is rewound to 0 before the cross-fade.
		if(!reloading) {
			weaponController.sound.PlayOneShot(weaponReloadSound, .5f);
			meshAni["Reload"].normalizedTime = 0;
			meshAni.CrossFade("Reload", .2f);
			lastRealodTime = Time.time;
			reloading = true;	
		}
	}
	public virtual  void CheckReloading () {
		float timeDelay = Time.time - lastRealodTime;

		// Completion is timed by the character's reloadAnimation length, not by the mesh clip;
		// with a 2 s clip the first Update more than 2 s after Reload finishes it.
		if(timeDelay <= reloadAnimation.length) {
			return;
		}
		
		weaponController.state.EndReloading();
		reloading = false;
		LoadBullets();
	}

	public virtual  void LoadBullets () {
		// Refills to min(magazineSize, pool). With 70 in the pool, the magazine gets 50 and 20
		// show as reserve; with 30, it gets 30 and the reserve is 0.
		bulletsToAdd = magazineSize;
		bulletsToAdd = Mathf.Clamp(bulletsToAdd, 0, weaponController.bullets);
		bulletsInMag = bulletsToAdd;
		totalBulletsOfType = weaponController.bullets - bulletsToAdd;
		UpdateBulletGui();
	}
	public virtual  void UpdateBulletGui () {
		weaponController.state.inGameGui.SetWeaponBulletText(bulletsInMag, totalBulletsOfType);	
	}
	
	public virtual  void UpdateTotalBullets () {
		// Recomputes the reserve after the pool changes, clamped to 0..maximumBullets.autoBullets;
		// e.g. pool 120 and magazine 50 give 70 before the clamp.
		totalBulletsOfType = weaponController.bullets - bulletsInMag;
		totalBulletsOfType = (int)Mathf.Clamp(totalBulletsOfType, 0, weaponController.maximumBullets.autoBullets);
		UpdateBulletGui();

	}
	public virtual  void PickAmmo (GameObject picker) {
		// Nothing happens when this pickup is already spent or the picker's pool is at its cap.
		// Otherwise all 15 rounds go to AddBullets at once, and weaponController is rebound to the
		// picker's controller.
		if(bulletsToPickUp <= 0) {
			return;	
		}
		
		weaponController = picker.GetComponent<WeaponController>();
		if (weaponController.bullets >= weaponController.maximumBullets.autoBullets) {
			return;
		}

		weaponController.AddBullets(bulletsToPickUp);
		bulletsToPickUp = 0;
		ammoIcon.gameObject.SetActive(false);
		weaponSpot.gameObject.SetActive(true);
	}
	public virtual  void PrepareToLoad () {
		bulletsToPickUp = 0;
		ammoIcon.gameObject.SetActive(false);
		weaponSpot.gameObject.SetActive(false);
	}
	public virtual  void TurnLightOn () {
		if(lasH < bulletsInMag) {
			transform.localScale = transform.localScale + new Vector3(.01f, .01f, .01f);
		}
		// CancelInvoke drops a pending TurnLightOff, so each shot restarts the 0.05 s flash
		// window; the muzzle gets a random roll so the flash looks different each time.
		CancelInvoke();
		flash.enabled = true;
		int randomRot = Random.Range(0, 360);
		Vector3 muzzleAngles = muzzle.localEulerAngles;
		muzzleAngles.z = randomRot;
		muzzle.localEulerAngles = muzzleAngles;
		muzzleRenderer.enabled = true;
		Invoke("TurnLightOff", .05f);
	}

	public virtual  void TurnLightOff () {
		flash.enabled = false;
		muzzleRenderer.enabled = false;
	}
	/// <summary>
	/// Turns the weapon back into a pickup worth 8 rounds and shows its ammo icon.
	/// </summary>
	public virtual  void Renew () {
		ammoIcon.gameObject.SetActive(true);
		bulletsToPickUp = 8;
	}
	/// <summary>
	/// Fixed shake values passed to the camera motion input on every shot.
	/// </summary>
	public virtual  void Recoil () {
		float amount = 15;
		float shakeTime = .2f;
		float returnScale = .3f;
		float kickShare = .3f;
		weaponController.motionInput.ShakeCamera(amount, shakeTime, returnScale, kickShare);
	}
}
