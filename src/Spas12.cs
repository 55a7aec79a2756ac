/*
 * Runs one held weapon that fires seven rays per shot from the camera: one nearly straight and six
 * fanned around it. Each ray damages or marks whatever it hits. Awake finds the child objects and
 * inverts the layer mask once. Setup equips the weapon and must run before Fire. Ammo comes from
 * the controller's shells pool, which LoadBullets splits into magazine and reserve, and each shot
 * spends one shell however many rays hit. Reload shortens the wait by the shells still loaded.
 * CheckReloading, polled from Update, refills the magazine when that wait ends.
 */
using System;
using UnityEngine;

[Serializable]
public class Spas12 : MonoBehaviour
{
    /// <summary>
    /// Seconds cut from the reload wait. Reload sets it from the shells still loaded.
    /// </summary>
    public float reloadingTimeFix;

    public Transform weaponSpot;

    public AnimationClip stayAnimation;

    public AnimationClip walkAnimation;

    public AnimationClip runAnimation;

    public AnimationClip aimAnimation;

    public AnimationClip shootAnimation;

    public AnimationClip reloadAnimation;


    public Texture2D weaponIcon;

    public int lasH;

    /// <summary>
    /// Shared by all pellets of a shot; each Raycast overwrites it.
    /// </summary>
    public RaycastHit hit;

    /// <summary>
    /// Seven pellet directions, allocated in Awake and rewritten at the start of every Fire call.
    /// </summary>
    public Vector3[] directions;

    /// <summary>
    /// Centre of the random range for radius: each redraw picks an integer from shootRadius-3 to
    /// shootRadius+2.
    /// </summary>
    public int shootRadius = 30;

    public AudioClip weaponSound;

    public AudioClip weaponReloadSound;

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

    /// <summary>
    /// At least 0.7 s must pass between shots, checked strictly.
    /// </summary>
    [NonSerialized]
    public float fireRate = 0.7f;

    [NonSerialized]
    public int magazineSize = 8;

    /// <summary>
    /// Inner bound of the sideways offset for the six outer pellets. Each one picks a magnitude
    /// between this and 1.
    /// </summary>
    [NonSerialized]
    public float disaccuracy = 0.5f;

    [NonSerialized]
    public Transform mesh;

    [NonSerialized]
    public Animation meshAni;

    [NonSerialized]
    public float lastShotTime = -10f;

    [NonSerialized]
    public float lastRealodTime = -10f;

    [NonSerialized]
    public float maxDistance = 20f;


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

    /// <summary>
    /// The damageRec cache is shared across pellets, so several pellets on one collider cost a
    /// single GetComponent.
    /// </summary>
    [NonSerialized]
    public Collider lastHitCollider;

    [NonSerialized]
    public DamageReciever damageRec;

    [NonSerialized]
    public Transform ammoIcon;

    /// <summary>
    /// After Awake inverts it in place, this holds the mask of every layer but the 256 bit, which
    /// Fire passes to Raycast.
    /// </summary>
    [NonSerialized]
    public int ignoreWpSplitter = 256;

    /// <summary>
    /// Forward component of the six outer pellet directions. A larger value narrows the fan.
    /// </summary>
    [NonSerialized]
    public int radius = 30;

    [NonSerialized]
    public int loudRadius = 30;

    [NonSerialized]
    public int bulletsToAdd;

    [NonSerialized]
    public int bulletsInMag;

    [NonSerialized]
    public int totalBulletsOfType;

    /// <summary>
    /// Size of the shells drop PickAmmo gives. Setup zeroes it and Renew restores 5.
    /// </summary>
    [NonSerialized]
    public int bulletsToPickUp = 5;

    public virtual void Awake()
    {
        weaponSpot = transform.Find("WeaponSpot");
        weaponSpot.gameObject.SetActive(false);
        // Inverted once here, so Fire can use the field as is.
        ignoreWpSplitter = ~ignoreWpSplitter;
        directions = new Vector3[7];
        ammoIcon = transform.Find("AmmoIcon");
        fleshLight = transform.Find("Flash");
        flash = fleshLight.GetComponent<Light>();
        muzzle = transform.Find("Muzzle");
        muzzleRenderer = muzzle.GetComponent<Renderer>();
    }

    /// <summary>
    /// Reload completion is polled every frame only while reloading is set.
    /// </summary>
    public virtual void Update()
    {
        if (reloading)
        {
            CheckReloading();
        }
    }

    /// <summary>
    /// owner is the transform root, so the weapon must already be under a player whose root has
    /// WeaponController.
    /// </summary>
    public virtual void Setup()
    {
        weaponSpot.gameObject.SetActive(false);
        mesh = transform.Find("Mesh");
        meshAni = (Animation)mesh.GetComponent("Animation");
        owner = transform.root;
        weaponController = (WeaponController)owner.GetComponent("WeaponController");
        weaponController.state.inGameGui.SetNewWeaponIcon(weaponIcon);
        transform.parent = weaponController.handTransform;
        transform.localPosition = new Vector3(0f, 0f, 0f);
        Vector3 eulerAngles = new Vector3(0f, 90f, 90f);
        Quaternion localRotation = transform.localRotation;
        localRotation.eulerAngles = eulerAngles;
        transform.localRotation = localRotation;
        playerCam = MotorMotionInput.cameraObject;
        weaponController.SetAimToShooting();
        weaponController.state.aniCont.ReplaceAnimations(stayAnimation, walkAnimation, runAnimation, aimAnimation, shootAnimation, reloadAnimation);
        weaponHolder = weaponController.backHolder;
        // Filling the magazine precedes PrepareToLoad, which zeroes the drop and hides the pickup
        // markers.
        GetComponent<Collider>().enabled = false;
        LoadBullets();
        UpdateBulletGui();
        PrepareToLoad();
    }

    /// <summary>
    /// Moves the weapon to the back holder, set 0.07 units back along local Z.
    /// </summary>
    public virtual void Disable()
    {
        transform.parent = weaponHolder;
        transform.localPosition = new Vector3(0f, 0f, -0.07f);
        Vector3 eulerAngles = new Vector3(0f, 0f, 0f);
        Quaternion localRotation = transform.localRotation;
        localRotation.eulerAngles = eulerAngles;
        transform.localRotation = localRotation;
    }

    public virtual void Fire()
    {
        float sinceLastShot = Time.time - lastShotTime;
        lasH = bulletsInMag;
        // Pellet 0 gets a tight ±0.01 jitter around straight ahead.
        directions[0] = playerCam.TransformDirection(new Vector3(UnityEngine.Random.Range(-0.01f, 0.01f), UnityEngine.Random.Range(-0.01f, 0.01f), 1f));
        // Pellets 1 and 2 go up and down. Pellets 3 to 6 go to four diagonals with a fixed ±0.4
        // vertical offset. With radius 30 and a side offset of 0.75, a pellet leaves about 0.025
        // rad, roughly 1.4 degrees, off centre.
        directions[1] = playerCam.TransformDirection(0f, UnityEngine.Random.Range(disaccuracy, 1f), radius);
        directions[2] = playerCam.TransformDirection(0f, UnityEngine.Random.Range(0f - disaccuracy, -1f), radius);
        directions[3] = playerCam.TransformDirection(UnityEngine.Random.Range(disaccuracy, 1f), 0.4f, radius);
        directions[4] = playerCam.TransformDirection(UnityEngine.Random.Range(disaccuracy, 1f), -0.4f, radius);
        directions[5] = playerCam.TransformDirection(UnityEngine.Random.Range(0f - disaccuracy, -1f), 0.4f, radius);
        directions[6] = playerCam.TransformDirection(UnityEngine.Random.Range(0f - disaccuracy, -1f), -0.4f, radius);
        // radius is redrawn after the directions are built, so the new value (27 to 32) shapes the
        // next call's fan. The directions are rebuilt even when the shot is then blocked.
        radius = UnityEngine.Random.Range(shootRadius - 3, shootRadius + 3);
        if (bulletsInMag > 0)
        {
            if (!(sinceLastShot <= fireRate))
            {
                // Each pellet is handled separately, and every one that reaches a DamageReciever
                // deals full damage. Seven hits give 7 × 20 = 140 before overallDamage.
                for (int pellet = 0; pellet < directions.Length; pellet++)
                {
                    if (Physics.Raycast(playerCam.transform.position, directions[pellet], out hit, maxDistance, ignoreWpSplitter))
                    {
                        if (hit.collider != lastHitCollider)
                        {
                            damageRec = hit.collider.gameObject.GetComponent<DamageReciever>();
                            lastHitCollider = hit.collider;
                        }
                        if (damageRec)
                        {
                            DamageParams @params = new DamageParams(playerCam, hit.point, 20, damage * weaponController.overallDamage);
                            damageRec.GetDamage(@params);
                        }
                        else LevelControl.objPools.PlaceNewHole(hit.point, Quaternion.LookRotation(directions[pellet]));
                    }
                }
                weaponController.LoudSphere(loudRadius, 15);
                lastShotTime = Time.time;
                weaponController.sound.PlayOneShot(weaponSound);
                // One shell per shot, not per pellet. The magazine and the shells pool drop
                // together, so the reserve is unchanged.
                bulletsInMag--;
                weaponController.shells--;
                UpdateBulletGui();
                weaponController.state.aniCont.AnimateFire();
                TurnLightOn();
                Recoil();
            }
        }
        else
        {
            // With an empty magazine, each call asks the state to reload, whatever the fire rate.
            weaponController.state.TryToReload();
        }
    }

    public virtual void CheckBullets()
    {
        if (totalBulletsOfType > 0 && bulletsInMag < magazineSize)
        {
            weaponController.state.ReloadState();
        }
    }

    /// <summary>
    /// Reserve is shells minus magazine, clamped to 0..shotgunBullets. For example, 20 shells with
    /// 8 loaded gives 12.
    /// </summary>
    public virtual void UpdateTotalBullets()
    {
        totalBulletsOfType = weaponController.shells - bulletsInMag;
        totalBulletsOfType = (int)Mathf.Clamp(totalBulletsOfType, 0f, weaponController.maximumBullets.shotgunBullets);
        UpdateBulletGui();
    }

    /// <summary>
    /// No mesh animation is started here. Each shell still loaded takes 0.2 s off the wait, capped
    /// at 3 s, so 3 shells left gives 0.6 s.
    /// </summary>
    public virtual void Reload()
    {
        if (!reloading)
        {
            weaponController.sound.PlayOneShot(weaponReloadSound, 0.5f);
            reloadingTimeFix = (float)bulletsInMag * 0.2f;
            reloadingTimeFix = Mathf.Clamp(reloadingTimeFix, 0f, 3f);
            lastRealodTime = Time.time;
            reloading = true;
        }
    }

    /// <summary>
    /// With a 2.5 s clip and 3 shells loaded, the reload ends once more than 1.9 s have passed.
    /// </summary>
    public virtual void CheckReloading()
    {
        float sinceReloadStart = Time.time - lastRealodTime;
        if (!(sinceReloadStart <= reloadAnimation.length - reloadingTimeFix))
        {
            weaponController.state.EndReloading();
            reloading = false;
            LoadBullets();
        }
    }

    /// <summary>
    /// Loads min(8, shells) and keeps the rest as reserve. Shells of 5 give 5 and 0, and 20 give 8
    /// and 12.
    /// </summary>
    public virtual void LoadBullets()
    {
        bulletsToAdd = magazineSize;
        bulletsToAdd = (int)Mathf.Clamp(bulletsToAdd, 0f, weaponController.shells);
        bulletsInMag = bulletsToAdd;
        totalBulletsOfType = weaponController.shells - bulletsToAdd;
        UpdateBulletGui();
    }

    public virtual void UpdateBulletGui()
    {
        weaponController.state.inGameGui.SetWeaponBulletText(bulletsInMag, totalBulletsOfType);
    }

    /// <summary>
    /// This overwrites weaponController with the picker's. The drop is refused while the picker's
    /// shells are at or above shotgunBullets; otherwise all of it is handed over and the markers
    /// swap.
    /// </summary>
    public virtual void PickAmmo(GameObject picker)
    {
        if (bulletsToPickUp > 0)
        {
            weaponController = picker.GetComponent<WeaponController>();
            if (!(weaponController.shells >= weaponController.maximumBullets.shotgunBullets))
            {
                weaponController.AddShells(bulletsToPickUp);
                bulletsToPickUp = 0;
                ammoIcon.gameObject.SetActive(false);
                weaponSpot.gameObject.SetActive(true);
            }
        }
    }

    public virtual void PrepareToLoad()
    {
        bulletsToPickUp = 0;
        ammoIcon.gameObject.SetActive(false);
        weaponSpot.gameObject.SetActive(false);
    }

    /// <summary>
    /// CancelInvoke clears the pending TurnLightOff and any other Invoke here, then the flash shows
    /// for 0.05 s with a random muzzle roll.
    /// </summary>
    public virtual void TurnLightOn()
    {
        CancelInvoke();
        flash.enabled = true;
        int z = UnityEngine.Random.Range(0, 360);
        Vector3 localEulerAngles = muzzle.localEulerAngles;
        localEulerAngles.z = z;
        muzzle.localEulerAngles = localEulerAngles;
        muzzleRenderer.enabled = true;
        Invoke("TurnLightOff", 0.05f);
    }

    public virtual void TurnLightOff()
    {
        flash.enabled = false;
        muzzleRenderer.enabled = false;
    }

    /// <summary>
    /// Restores a 5-shell drop and shows the icon. PrepareToLoad undoes both.
    /// </summary>
    public virtual void Renew()
    {
        ammoIcon.gameObject.SetActive(true);
        bulletsToPickUp = 5;
    }

    /// <summary>
    /// Sends a fixed camera shake whose arguments don't depend on the weapon's state.
    /// </summary>
    public virtual void Recoil()
    {
        float force = 20f;
        float horizontalShakeForce = 0.7f;
        float verticalShakeForce = 0.8f;
        float time = 0.3f;
        weaponController.motionInput.ShakeCamera(force, horizontalShakeForce, verticalShakeForce, time);
        if (lasH < bulletsInMag)
        {
            weaponController.SelectWeapon(0);
        }
    }

    public virtual void Main()
    {
    }
}
