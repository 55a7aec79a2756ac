/*
 * Runs a shotgun-style weapon held by the owner of a WeaponController. Awake finds the child
 * objects, and Setup must run after it: Setup attaches the gun to the hand, wires the camera,
 * animations and GUI, and fills the magazine from the controller's shared shells count. Each Fire
 * casts seven rays from the camera, one near the centre and six spread around it. Each ray either
 * damages a DamageReciever or places a hole, and the shot spends one round from both the magazine
 * and controller.shells. Reload starts a timed animation, and Update polls CheckReloading until it
 * ends. PickAmmo and Renew handle the gun as a pickup lying in the world.
 */
using System;
using UnityEngine;

[Serializable]
public class DoubleGun : MonoBehaviour
{
	[NonSerialized]
	public Transform owner;

	[NonSerialized]
	public WeaponController weaponController;

	[NonSerialized]
	public Transform playerCam;

	[NonSerialized]
	public Transform weaponHolder;

	[NonSerialized]
	public float damage = 50f;

	[NonSerialized]
	public float fireRate = 0.5f;

	[NonSerialized]
	public int magazineSize = 2;

	[NonSerialized]
	public float disaccuracy = 0.5f;

	[NonSerialized]
	public float maxDistance = 20f;

	[NonSerialized]
	public Collider lastHitCollider;

	[NonSerialized]
	public DamageReciever damageRec;

	public Transform weaponSpot;

	public AnimationClip stayAnimation;

	public AnimationClip walkAnimation;

	public AnimationClip runAnimation;

	public AnimationClip aimAnimation;

	public AnimationClip shootAnimation;

	public AnimationClip reloadAnimation;

	public Texture2D weaponIcon;

	public int lasH;

	[NonSerialized]
	public Transform mesh;

	[NonSerialized]
	public Animation meshAni;

	[NonSerialized]
	public float lastShotTime = -10f;

	[NonSerialized]
	public float lastRealodTime = -10f;

	[NonSerialized]
	public bool reloading;

	[NonSerialized]
	public Transform fleshLight;

	[NonSerialized]
	public Light flash;

	[NonSerialized]
	public Transform muzzle;

	[NonSerialized]
	public Renderer muzzleRenderer;

	[NonSerialized]
	public Transform ammoIcon;

	[NonSerialized]
	public int ignoreWpSplitter = 256;

	public RaycastHit hit;

	public Vector3[] directions;

	public int shootRadius = 14;

	[NonSerialized]
	public int radius = 14;

	[NonSerialized]
	public int loudRadius = 40;

	[NonSerialized]
	public int bulletsToAdd;

	[NonSerialized]
	public int bulletsInMag;

	[NonSerialized]
	public int totalBulletsOfType;

	public int bulletsToPickUp = 10;

	public AudioClip weaponSound;

	public AudioClip weaponReloadSound;

	public virtual void Awake()
	{
		weaponSpot = base.transform.Find("WeaponSpot");
		weaponSpot.gameObject.SetActive(false);
		// Inverting the starting value once gives a mask that hits every layer except the bits set
		// in that value. A second Awake on the same object would flip it back.
		ignoreWpSplitter = ~ignoreWpSplitter;
		// One entry per ray in Fire, and Fire rewrites all seven on every call.
		directions = new Vector3[7];
		ammoIcon = base.transform.Find("AmmoIcon");
		fleshLight = base.transform.Find("Flash");
		flash = fleshLight.GetComponent<Light>();
		muzzle = base.transform.Find("Muzzle");
		muzzleRenderer = muzzle.GetComponent<Renderer>();
	}

	public virtual void Update()
	{
		if (reloading) {
			CheckReloading();
		}
	}

	public virtual void Setup()
	{
		weaponSpot.gameObject.SetActive(false);
		mesh = base.transform.Find("Mesh");
		meshAni = (Animation)mesh.GetComponent("Animation");
		owner = base.transform.root;
		weaponController = (WeaponController)owner.GetComponent("WeaponController");
		weaponController.state.inGameGui.SetNewWeaponIcon(weaponIcon);
		base.transform.parent = weaponController.handTransform;
		base.transform.localPosition = new Vector3(0f, 0f, 0f);
		Quaternion rotation = base.transform.localRotation;
		rotation.eulerAngles = new Vector3(0f, 90f, 90f);
		base.transform.localRotation = rotation;
		playerCam = MotorMotionInput.cameraObject;
		weaponController.SetAimToShooting();
		weaponController.state.aniCont.ReplaceAnimations(stayAnimation, walkAnimation, runAnimation, aimAnimation, shootAnimation, reloadAnimation);
		weaponHolder = weaponController.backHolder;
		GetComponent<Collider>().enabled = false;
		LoadBullets();
		UpdateBulletGui();
		PrepareToLoad();
	}

	public virtual void Disable()
	{
		base.transform.parent = weaponHolder;
		base.transform.localPosition = new Vector3(0f, 0f, -0.07f);
		Quaternion rotation = base.transform.localRotation;
		rotation.eulerAngles = new Vector3(0f, 0f, 0f);
		base.transform.localRotation = rotation;
	}

	public virtual void Fire()
	{
		float sinceLastShot = Time.time - lastShotTime;
		lasH = bulletsInMag;
		// The integer Range excludes its upper bound, so with shootRadius 14 the forward component
		// of the side rays is 11 to 16.
		radius = UnityEngine.Random.Range(shootRadius - 3, shootRadius + 3);
		// The centre ray has a forward component of 1 and a jitter of only ±0.01.
		directions[0] = playerCam.TransformDirection(new Vector3(UnityEngine.Random.Range(-0.01f, 0.01f), UnityEngine.Random.Range(-0.01f, 0.01f), 1f));
		// The six side rays push sideways by at most 1 against a forward component of 11–16. For
		// example, an offset of 1 with radius 14 points about 4 degrees off centre.
		directions[1] = playerCam.TransformDirection(new Vector3(0f, UnityEngine.Random.Range(disaccuracy, 1f), radius));
		directions[2] = playerCam.TransformDirection(new Vector3(0f, UnityEngine.Random.Range(0f - disaccuracy, -1f), radius));
		directions[3] = playerCam.TransformDirection(new Vector3(UnityEngine.Random.Range(disaccuracy, 1f), 0.4f, radius));
		directions[4] = playerCam.TransformDirection(new Vector3(UnityEngine.Random.Range(disaccuracy, 1f), -0.4f, radius));
		directions[5] = playerCam.TransformDirection(new Vector3(UnityEngine.Random.Range(0f - disaccuracy, -1f), 0.4f, radius));
		directions[6] = playerCam.TransformDirection(new Vector3(UnityEngine.Random.Range(0f - disaccuracy, -1f), -0.4f, radius));
		// The directions are recomputed even when the shot is refused below.
		if (bulletsInMag > 0) {
			// A call within fireRate (0.5 s) of the last shot does nothing at all. For example, a
			// call 0.4 s after the last shot neither fires nor asks to reload.
			if (!(sinceLastShot <= fireRate)) {
				for (int i = 0; directions.Length > i; i++) {
					// Each ray is tested on its own, so a target struck by several rays receives
					// damage * overallDamage once per ray.
					if (!Physics.Raycast(playerCam.transform.position, directions[i], out hit, maxDistance, ignoreWpSplitter)) {
						continue;
					}
					damageRec = hit.collider.gameObject.GetComponent<DamageReciever>();
					if (damageRec) {
						DamageParams damageParams = new DamageParams(playerCam, hit.point, 30f, damage * weaponController.overallDamage);
						damageRec.GetDamage(damageParams);
					}
					else LevelControl.objPools.PlaceNewHole(hit.point, Quaternion.LookRotation(directions[i]));
				}
				weaponController.LoudSphere(loudRadius, 30);
				lastShotTime = Time.time;
				weaponController.sound.PlayOneShot(weaponSound);
				// Both the magazine and the shared pool go down, which keeps the relation
				// totalBulletsOfType = shells − bulletsInMag that LoadBullets sets.
				bulletsInMag--;
				weaponController.shells--;
				UpdateBulletGui();
				weaponController.state.aniCont.AnimateFire();
				TurnLightOn();
				Recoil();
			}
		}
		else {
			// An empty magazine does not reload here. The controller's state decides whether to
			// reload.
			weaponController.state.TryToReload();
		}
	}

	public virtual void CheckBullets()
	{
		// A reload is requested only when the reserve is non-empty and the magazine is not full.
		if (0 < totalBulletsOfType && magazineSize > bulletsInMag) {
			weaponController.state.ReloadState();
		}
	}

	public virtual void Reload()
	{
		// While a reload is running, repeated calls are ignored, so the sound and the timer
		// restart only once.
		if (!reloading) {
			weaponController.sound.PlayOneShot(weaponReloadSound, 0.5f);
			// Rewinding the mesh clip makes every reload play from its first frame.
			meshAni["Reload"].normalizedTime = 0f;
			meshAni.CrossFade("Reload", 0.2f);
			lastRealodTime = Time.time;
			reloading = true;
		}
	}

	public virtual void CheckReloading()
	{
		float sinceReloadStart = Time.time - lastRealodTime;
		// The timer uses the length of reloadAnimation, not the mesh "Reload" clip. With a 1.2 s
		// clip, a reload started at t = 10 finishes on the first Update after t = 11.2.
		if (!(sinceReloadStart <= reloadAnimation.length)) {
			weaponController.state.EndReloading();
			reloading = false;
			LoadBullets();
		}
	}

	public virtual void LoadBullets()
	{
		bulletsToAdd = magazineSize;
		// The magazine is set to the full size, capped by the pool. Shells 5 gives a magazine of 2
		// and a reserve of 3; shells 1 gives 1 and 0; shells 0 gives an empty magazine.
		bulletsToAdd = Mathf.Clamp(bulletsToAdd, 0, weaponController.shells);
		bulletsInMag = bulletsToAdd;
		totalBulletsOfType = weaponController.shells - bulletsToAdd;
		UpdateBulletGui();
	}

	public virtual void UpdateBulletGui()
	{
		weaponController.state.inGameGui.SetWeaponBulletText(bulletsInMag, totalBulletsOfType);
	}

	public virtual void UpdateTotalBullets()
	{
		totalBulletsOfType = weaponController.shells - bulletsInMag;
		// The reserve is clamped to the controller's shotgun maximum and never shown negative.
		totalBulletsOfType = (int)Mathf.Clamp(totalBulletsOfType, 0f, weaponController.maximumBullets.shotgunBullets);
		UpdateBulletGui();
	}

	public virtual void PickAmmo(GameObject picker)
	{
		// The pickup works once. It needs shells left to give and a picker below the shotgun
		// maximum; a full picker leaves it available. Note that weaponController is replaced by
		// the picker's.
		if (0 < bulletsToPickUp) {
			weaponController = picker.GetComponent<WeaponController>();
			if (weaponController.shells < weaponController.maximumBullets.shotgunBullets) {
				weaponController.AddShells(bulletsToPickUp);
				bulletsToPickUp = 0;
				ammoIcon.gameObject.SetActive(false);
				weaponSpot.gameObject.SetActive(true);
			}
		}
	}

	public virtual void PrepareToLoad()
	{
		// Called at the end of Setup so that a gun in hand cannot also be collected as ammo.
		bulletsToPickUp = 0;
		ammoIcon.gameObject.SetActive(false);
		weaponSpot.gameObject.SetActive(false);
	}

	public virtual void TurnLightOn()
	{
		if (lasH < bulletsInMag) {
			weaponController.motionInput.springCamera = true;
			weaponController.motionInput.springCameraSpeed -= 2;
		}
		// Cancelling the pending TurnLightOff means the flash lasts 0.05 s after the latest shot,
		// not the first.
		CancelInvoke();
		flash.enabled = true;
		// A random roll of the muzzle object varies the flash from shot to shot.
		int roll = UnityEngine.Random.Range(0, 360);
		Vector3 localEulerAngles = muzzle.localEulerAngles;
		localEulerAngles.z = roll;
		muzzle.localEulerAngles = localEulerAngles;
		muzzleRenderer.enabled = true;
		Invoke("TurnLightOff", 0.05f);
	}

	public virtual void TurnLightOff()
	{
		flash.enabled = false;
		muzzleRenderer.enabled = false;
	}

	public virtual void Renew()
	{
		ammoIcon.gameObject.SetActive(true);
		// Re-arms the weapon as a pickup holding 10 shells.
		bulletsToPickUp = 10;
	}

	public virtual void Recoil()
	{
		float speed = 30f;
		float duration = 1f;
		float recovery = 0.9f;
		float kickShare = 0.3f;
		weaponController.motionInput.ShakeCamera(speed, duration, recovery, kickShare);
	}

	public virtual void Main()
	{
	}
}
