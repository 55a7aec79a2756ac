/*
 * Runs an automatic weapon with the same lifecycle as DoubleGun, but it fires one ray per shot.
 * Rounds come from the controller's mm42 pool and are capped by its pistolBullets maximum. The
 * weapon has no Awake, so Setup also looks up the flash and the muzzle, and every other method
 * depends on Setup having run. Update polls CheckReloading while a reload is in progress. Disable
 * parks the weapon on the pistol holder.
 */
using System;
using UnityEngine;

[Serializable]
public class MicroUZI : MonoBehaviour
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
	public float damage = 20f;

	[NonSerialized]
	public float fireRate = 0.05f;

	[NonSerialized]
	public int magazineSize = 20;

	[NonSerialized]
	public float disaccuracy = 0.07f;

	[NonSerialized]
	public float maxDistance = 20f;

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
	public int loudRadius = 2;

	public AudioClip weaponSound;

	public AudioClip weaponReloadSound;

	[NonSerialized]
	public int bulletsToAdd;

	[NonSerialized]
	public int bulletsInMag;

	[NonSerialized]
	public int totalBulletsOfType;

	[NonSerialized]
	public int bulletsToPickUp = 8;

	public virtual void Update()
	{
		if (reloading) {
			CheckReloading();
		}
	}

	public virtual void Setup()
	{
		mesh = base.transform.Find("Mesh");
		meshAni = (Animation)mesh.GetComponent("Animation");
		owner = base.transform.root;
		weaponController = (WeaponController)owner.GetComponent("WeaponController");
		weaponController.state.inGameGui.SetNewWeaponIcon(weaponIcon);
		base.transform.parent = weaponController.handTransform;
		base.transform.localPosition = new Vector3(0f, 0f, 0f);
		Quaternion rotation = base.transform.localRotation;
		Vector3 eulerAngles = new Vector3(0f, 90f, 90f);
		rotation.eulerAngles = eulerAngles;
		base.transform.localRotation = rotation;
		playerCam = MotorMotionInput.cameraObject;
		weaponController.SetAimToShooting();
		weaponController.state.aniCont.ReplaceAnimations(stayAnimation, walkAnimation, runAnimation, aimAnimation, shootAnimation, reloadAnimation);
		weaponHolder = weaponController.pistolHolder;
		fleshLight = base.transform.Find("Flash");
		flash = fleshLight.GetComponent<Light>();
		muzzle = base.transform.Find("Muzzle");
		muzzleRenderer = muzzle.GetComponent<Renderer>();
		GetComponent<Collider>().enabled = false;
		LoadBullets();
		UpdateBulletGui();
		PrepareToLoad();
	}

	public virtual void Disable()
	{
		base.transform.parent = weaponHolder;
		base.transform.localPosition = new Vector3(0f, 0f, 0f);
		Quaternion rotation = base.transform.localRotation;
		Vector3 eulerAngles = new Vector3(0f, 0f, 0f);
		rotation.eulerAngles = eulerAngles;
		base.transform.localRotation = rotation;
	}

	public virtual void Fire()
	{
		// The mask is rebuilt on every call. Inverting it excludes only the bits set in the
		// starting value.
		int layerMask = 256;
		layerMask = ~layerMask;
		float sinceLastShot = Time.time - lastShotTime;
		lasH = bulletsInMag;
		// The random offsets of ±0.07 against a forward component of 1 tilt the ray by at most
		// about 4 degrees on each axis.
		Vector3 direction = playerCam.TransformDirection(new Vector3(UnityEngine.Random.Range(0f - disaccuracy, disaccuracy), UnityEngine.Random.Range(0f - disaccuracy, disaccuracy), 1f));
		RaycastHit hitInfo = default(RaycastHit);
		if (bulletsInMag > 0) {
			// A fireRate of 0.05 s allows at most one shot per 0.05 s, and faster calls are
			// ignored.
			if (!(sinceLastShot <= fireRate)) {
				if (Physics.Raycast(playerCam.position, direction, out hitInfo, maxDistance, layerMask)) {
					DamageReciever receiver = hitInfo.collider.gameObject.GetComponent<DamageReciever>();
					if (receiver) {
						DamageParams damageParams = new DamageParams(playerCam, hitInfo.point, 10f, damage * weaponController.overallDamage);
						receiver.GetDamage(damageParams);
					}
					else LevelControl.objPools.PlaceNewHole(hitInfo.point, Quaternion.LookRotation(direction));
				}
				// A loud radius of 2 draws far less attention than the shotgun's 40.
				weaponController.LoudSphere(loudRadius, 2);
				lastShotTime = Time.time;
				weaponController.sound.PlayOneShot(weaponSound);
				// The magazine and mm42 both go down by one, so the reserve stays mm42 −
				// bulletsInMag.
				bulletsInMag--;
				weaponController.mm42--;
				UpdateBulletGui();
				weaponController.state.aniCont.AnimateFire();
				TurnLightOn();
				Recoil();
			}
		}
		else {
			weaponController.state.TryToReload();
		}
	}

	public virtual void CheckBullets()
	{
		if (0 < totalBulletsOfType && magazineSize > bulletsInMag) {
			weaponController.state.ReloadState();
		}
	}

	public virtual void Reload()
	{
		if (!reloading) {
			weaponController.sound.PlayOneShot(weaponReloadSound, 0.5f);
			meshAni["Reload"].normalizedTime = 0f;
			meshAni.CrossFade("Reload", 0.2f);
			lastRealodTime = Time.time;
			reloading = true;
		}
	}

	public virtual void CheckReloading()
	{
		float sinceReloadStart = Time.time - lastRealodTime;
		if (!(sinceReloadStart <= reloadAnimation.length)) {
			weaponController.state.EndReloading();
			reloading = false;
			// Refilling happens only once the reload clip's length has passed, not when the reload
			// starts.
			LoadBullets();
		}
	}

	public virtual void LoadBullets()
	{
		bulletsToAdd = magazineSize;
		// mm42 of 35 gives a magazine of 20 and a reserve of 15; mm42 of 7 gives 7 and 0.
		bulletsToAdd = Mathf.Clamp(bulletsToAdd, 0, weaponController.mm42);
		bulletsInMag = bulletsToAdd;
		totalBulletsOfType = weaponController.mm42 - bulletsToAdd;
		UpdateBulletGui();
	}

	public virtual void UpdateBulletGui()
	{
		weaponController.state.inGameGui.SetWeaponBulletText(bulletsInMag, totalBulletsOfType);
	}

	public virtual void UpdateTotalBullets()
	{
		totalBulletsOfType = weaponController.mm42 - bulletsInMag;
		totalBulletsOfType = (int)Mathf.Clamp(totalBulletsOfType, 0f, weaponController.maximumBullets.pistolBullets);
		UpdateBulletGui();
	}

	public virtual void PickAmmo(GameObject picker)
	{
		if (0 < bulletsToPickUp) {
			weaponController = picker.GetComponent<WeaponController>();
			// Unlike DoubleGun, this pickup changes no icon or spot object; only the count is
			// zeroed.
			if (weaponController.mm42 < weaponController.maximumBullets.pistolBullets) {
				weaponController.AddMm42(bulletsToPickUp);
				bulletsToPickUp = 0;
			}
		}
	}

	public virtual void PrepareToLoad()
	{
		bulletsToPickUp = 0;
	}

	public virtual void TurnLightOn()
	{
		// Cancelling first keeps the flash on for 0.05 s after the most recent shot during rapid
		// fire.
		CancelInvoke();
		flash.enabled = true;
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
		// Re-arms the weapon as a pickup holding 8 rounds.
		bulletsToPickUp = 8;
	}

	public virtual void Recoil()
	{
		float speed = 4f;
		float shakeTime = 0.3f;
		float recovery = 1f;
		if (lasH < bulletsInMag) {
			Vector3 localScale = owner.localScale;
			localScale.z *= 0.95f;
			owner.localScale = localScale;
		}
		float kickShare = 0.2f;
		// The shake is gentler and shorter than DoubleGun's (speed 4 for 0.3 s against 30 for 1
		// s), which suits the higher rate of fire.
		weaponController.motionInput.ShakeCamera(speed, shakeTime, recovery, kickShare);
	}

	public virtual void Main()
	{
	}
}
