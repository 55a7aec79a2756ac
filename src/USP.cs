/*
 * Drives a semi-automatic hitscan pistol held by a character that carries a WeaponController,
 * using the mm42 ammo pool. Setup hangs it on the hand, fetches flash and muzzle parts, swaps the
 * character animations and fills the magazine, and Disable returns it to the pistol holder. Fire
 * applies a 0.33 s cooldown, casts a narrow-spread ray from the camera, damages a DamageReciever
 * or places a hole, and spends one round from both the magazine and mm42. Reload and
 * CheckReloading run a timed reload polled from Update, and Renew and PickAmmo let a dropped
 * pistol serve as an ammo pickup.
 */
using UnityEngine;

public class USP : MonoBehaviour {
	[System.NonSerialized]
	public	Transform				owner;
	[System.NonSerialized]
	public	WeaponController		weaponController;
	[System.NonSerialized]
	public	Transform				playerCam;
	[System.NonSerialized]
	public	Transform				weaponHolder;
	[System.NonSerialized]
	public	float					damage					= 35;
	[System.NonSerialized]
	public	float					fireRate				= .33f;
	[System.NonSerialized]
	public	int						magazineSize			= 12;
	[System.NonSerialized]
	public	float					disaccuracy				= .01f;
	[System.NonSerialized]
	public	float					maxDistance				= 70;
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
	public	int				loudRadius				= 2;
	
	public	AudioClip		weaponSound;
	public	AudioClip		weaponReloadSound;
	
	[System.NonSerialized]
	public	int				bulletsToAdd;
	[System.NonSerialized]
	public	int				bulletsInMag;
	[System.NonSerialized]
	public	int				totalBulletsOfType;
	/// <summary>
	/// Rounds given when picked up; PrepareToLoad zeroes it for the equipped pistol, and Renew
	/// restores 8.
	/// </summary>
	[System.NonSerialized]
	public	int				bulletsToPickUp			= 8;
	
	
/// <summary>
/// Only WeaponSpot and AmmoIcon are found here; Flash and Muzzle are found in Setup, so TurnLightOn
/// needs Setup to have run first.
/// </summary>
public	virtual	void Awake() {
		weaponSpot = transform.Find("WeaponSpot");
		weaponSpot.gameObject.SetActive(false);		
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
		
		owner = transform.root;
		weaponController = owner.GetComponent("WeaponController") as WeaponController;
		weaponController.state.inGameGui.SetNewWeaponIcon(weaponIcon);
		transform.parent = weaponController.handTransform;
		transform.localPosition = new Vector3(0,0,0);
		Quaternion rotation = transform.localRotation;
		rotation.eulerAngles = new Vector3(0, 90, 90);
		transform.localRotation = rotation;
		playerCam = MotorMotionInput.cameraObject;
		weaponController.SetAimToShooting();
		weaponController.state.aniCont.ReplaceAnimations(stayAnimation, walkAnimation, runAnimation, aimAnimation, shootAnimation, reloadAnimation);
		// Disable later parks the pistol on this holder.
		weaponHolder = weaponController.pistolHolder;
		
		fleshLight = transform.Find("Flash");
		flash = fleshLight.GetComponent<Light>();
		muzzle = transform.Find("Muzzle");
		muzzleRenderer = muzzle.GetComponent<Renderer>();
		GetComponent<Collider>().enabled = false;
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
		// With fireRate 0.33, a call 0.30 s after the last shot is dropped, capping the rate near
		// three shots per second.
		float shotDelay = Time.time - lastShotTime;
		lasH = bulletsInMag;
		// Spread of ±0.01 on a forward unit z gives roughly ±0.57 degrees per axis.
		Vector3 direction = playerCam.TransformDirection(
		new Vector3(Random.Range(-disaccuracy, disaccuracy), Random.Range(-disaccuracy, disaccuracy), 1));	

		// Checked before the cooldown, so every trigger call on an empty magazine asks for a
		// reload.
		if(bulletsInMag <= 0) {
			weaponController.state.TryToReload();
			return;
		}
	
		
				
		if(shotDelay <= fireRate) {
			return;	
		}
		
		if(Physics.Raycast(playerCam.position, direction, out hit, maxDistance, mask)) {
			// Looked up on every hit, with no cache.
			DamageReciever damageRec = hit.collider.gameObject.GetComponent<DamageReciever>();
			
			if(damageRec) {
				// Damage is 35 scaled by overallDamage, e.g. 35 × 1.2 = 42.
				DamageParams damageParameters = new DamageParams(playerCam, hit.point, 10, damage * weaponController.overallDamage);
				damageRec.GetDamage(damageParameters);
			}
			else LevelControl.objPools.PlaceNewHole(hit.point, Quaternion.LookRotation(direction));
		}
		
		// Much smaller noise sphere than the automatic weapon's radius of 35.
		weaponController.LoudSphere(loudRadius, 2);			
		lastShotTime = Time.time;
		weaponController.sound.PlayOneShot(weaponSound);
		bulletsInMag--;
		// The magazine round is also counted in mm42, so both drop together.
		weaponController.mm42 -= 1;
		UpdateBulletGui();
		weaponController.state.aniCont.AnimateFire();
		TurnLightOn();
		Recoil();
	}
	
	public virtual  void CheckBullets () {
		// Reloads only with reserve rounds and a magazine that is not full.
		if(totalBulletsOfType > 0 && bulletsInMag < magazineSize) {
			weaponController.state.ReloadState();
		}
	}
	public virtual  void Reload () {
		// The guard keeps repeated calls from restarting the sound or the timer.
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

		// Ends once the character's reloadAnimation length has passed since Reload.
		if(timeDelay <= reloadAnimation.length) {
			return;
		}
		
		weaponController.state.EndReloading();
		reloading = false;
		LoadBullets();
	}

	public virtual  void LoadBullets () {
		// Refills to min(12, mm42); e.g. with mm42 at 30, the magazine gets 12 and 18 show as
		// reserve, and with 5 it gets 5 and 0.
		bulletsToAdd = magazineSize;
		bulletsToAdd = Mathf.Clamp(bulletsToAdd, 0, weaponController.mm42);
		bulletsInMag = bulletsToAdd;
		totalBulletsOfType = weaponController.mm42 - bulletsToAdd;
		UpdateBulletGui();
	}
	public virtual  void UpdateBulletGui () {
		weaponController.state.inGameGui.SetWeaponBulletText(bulletsInMag, totalBulletsOfType);	
	}
	
	public virtual  void UpdateTotalBullets () {
		totalBulletsOfType = weaponController.mm42 - bulletsInMag;
		// Reserve is clamped to 0..maximumBullets.pistolBullets.
		totalBulletsOfType = (int)Mathf.Clamp(totalBulletsOfType, 0, weaponController.maximumBullets.pistolBullets);
		UpdateBulletGui();

	}
	public virtual  void PickAmmo (GameObject picker) {
		// No ammo is given once spent or when the picker's mm42 is at its cap; otherwise all
		// rounds go through AddMm42 at once and weaponController is rebound to the picker's
		// controller.
		if(bulletsToPickUp <= 0) {
			return;	
		}
		
		weaponController = picker.GetComponent<WeaponController>();
		if (weaponController.mm42 >= weaponController.maximumBullets.pistolBullets) {
			return;
		}

		weaponController.AddMm42(bulletsToPickUp);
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
		// Cancelling the pending TurnLightOff restarts the 0.05 s flash window on each shot; the
		// random muzzle roll varies the flash.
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
	/// Makes the pistol a pickup worth 8 rounds again.
	/// </summary>
	public virtual  void Renew () {
		ammoIcon.gameObject.SetActive(true);
		bulletsToPickUp = 8;
	}
	public virtual  void Recoil () {
		float amount = 6;
		float dampening = .30f;
		float frq = 1;
		float decay = .2f;
		if(lasH < bulletsInMag) {
			Vector3 ownerScale = owner.localScale;
			ownerScale.z *= .95f;
			owner.localScale = ownerScale;
		}
		// Lighter shake than the automatic weapon's values.
		weaponController.motionInput.ShakeCamera(amount, dampening, frq, decay);
	}
}
