/*
 * Runs one held hitscan weapon: Setup equips it, Fire shoots, Reload and CheckReloading handle
 * reloads, and PickAmmo, PrepareToLoad and Renew manage its world ammo drop. Awake finds the child
 * objects by name. Setup must run before Fire, because it resolves the owner's WeaponController,
 * the camera and the mesh animation. Fire casts one slightly randomized ray, then either damages a
 * DamageReciever or places a bullet hole. Each shot lowers both the magazine count and the
 * controller's shared bullets pool. Update polls CheckReloading during a reload, and it refills
 * the magazine from that pool through LoadBullets.
 */
using System;
using UnityEngine;

[Serializable]
public class Mp5 : MonoBehaviour
{
    public Transform weaponSpot;

    public AnimationClip stayAnimation;

    public AnimationClip walkAnimation;

    public AnimationClip runAnimation;

    public AnimationClip aimAnimation;

    public AnimationClip shootAnimation;

    public AnimationClip reloadAnimation;


    public Texture2D weaponIcon;

    /// <summary>
    /// Fire sets this to the magazine count just before the shot is counted.
    /// </summary>
    public int lasH;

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

    /// <summary>
    /// Base damage per hit, which Fire multiplies by the controller's overallDamage: 20 with
    /// overallDamage 1.5 deals 30.
    /// </summary>
    [NonSerialized]
    public float damage = 20f;

    /// <summary>
    /// Minimum gap between shots. Fire needs strictly more than this, which caps fire at about 14
    /// shots per second.
    /// </summary>
    [NonSerialized]
    public float fireRate = 0.07f;

    [NonSerialized]
    public int magazineSize = 30;

    [NonSerialized]
    public Transform mesh;

    [NonSerialized]
    public Animation meshAni;

    /// <summary>
    /// Starting ten seconds in the past lets the first Fire pass the fire-rate check at once.
    /// </summary>
    [NonSerialized]
    public float lastShotTime = -10f;

    [NonSerialized]
    public float lastRealodTime = -10f;

    /// <summary>
    /// Half-width of the random spread in camera space: X and Y offsets in -0.03..0.03 against a
    /// forward of 1 tilt the ray by up to about 1.7 degrees per axis.
    /// </summary>
    [NonSerialized]
    public float dis = 0.03f;

    /// <summary>
    /// Recoil strength that Recoil hands to ShakeCamera.
    /// </summary>
    [NonSerialized]
    public float force = 3f;

    [NonSerialized]
    public float maxDistance = 40f;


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
    /// Cache key for damageRec: GetComponent runs only when the ray hits a different collider than
    /// last time.
    /// </summary>
    [NonSerialized]
    public Collider lastHitCollider;

    [NonSerialized]
    public DamageReciever damageRec;

    [NonSerialized]
    public Transform ammoIcon;

    [NonSerialized]
    public int loudRadius = 20;

    [NonSerialized]
    public int bulletsToAdd;

    /// <summary>
    /// The controller's bullets pool includes these loaded rounds, and totalBulletsOfType is the
    /// reserve shown beside them.
    /// </summary>
    [NonSerialized]
    public int bulletsInMag;

    [NonSerialized]
    public int totalBulletsOfType;

    /// <summary>
    /// Size of the ammo drop PickAmmo gives. Zero means nothing is left to pick up.
    /// </summary>
    [NonSerialized]
    public int bulletsToPickUp = 8;

    public virtual void Awake()
    {
        weaponSpot = transform.Find("WeaponSpot");
        weaponSpot.gameObject.SetActive(false);
        fleshLight = transform.Find("Flash");
        flash = fleshLight.GetComponent<Light>();
        muzzle = transform.Find("Muzzle");
        muzzleRenderer = muzzle.GetComponent<Renderer>();
        ammoIcon = transform.Find("AmmoIcon");
    }

    /// <summary>
    /// Reload completion is polled every frame, but only while reloading is set.
    /// </summary>
    public virtual void Update()
    {
        if (reloading)
        {
            CheckReloading();
        }
    }

    /// <summary>
    /// owner is the transform root, so the weapon must already sit under a player whose root
    /// carries WeaponController.
    /// </summary>
    public virtual void Setup()
    {
        weaponSpot.gameObject.SetActive(false);
        mesh = transform.Find("Mesh");
        meshAni = (Animation)mesh.GetComponent("Animation");
        owner = transform.root;
        weaponController = (WeaponController)owner.GetComponent("WeaponController");
        weaponController.state.inGameGui.SetNewWeaponIcon(weaponIcon);
        // Parent to the hand, then zero the local position and apply a fixed local rotation of (0,
        // 90, 90).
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
        GetComponent<Collider>().enabled = false;
        // Fill the magazine from the pool first. PrepareToLoad then clears the drop and hides the
        // pickup markers.
        LoadBullets();
        UpdateBulletGui();
        PrepareToLoad();
    }

    /// <summary>
    /// Moves the weapon to the back holder recorded in Setup, with zero offset and rotation. Ammo
    /// and reload state are left as they are.
    /// </summary>
    public virtual void Disable()
    {
        transform.parent = weaponHolder;
        transform.localPosition = new Vector3(0f, 0f, 0f);
        Vector3 eulerAngles = new Vector3(0f, 0f, 0f);
        Quaternion localRotation = transform.localRotation;
        localRotation.eulerAngles = eulerAngles;
        transform.localRotation = localRotation;
    }

    public virtual void Fire()
    {
        // 256 has a single bit set, so inverting it gives a mask that hits every layer except that
        // one.
        int layerMask = 256;
        layerMask = ~layerMask;
        float sinceLastShot = Time.time - lastShotTime;
        // The spread is built in camera space and converted to world space, so it follows the
        // view.
        Vector3 direction = playerCam.TransformDirection(new Vector3(UnityEngine.Random.Range(0f - dis, dis), UnityEngine.Random.Range(0f - dis, dis), 1f));
        lasH = bulletsInMag;
        RaycastHit hitInfo = default(RaycastHit);
        if (bulletsInMag > 0)
        {
            // The check is strict. With fireRate 0.07, a call 0.07 s after the last shot fails and
            // one 0.08 s after fires.
            if (!(sinceLastShot <= fireRate))
            {
                if (Physics.Raycast(playerCam.position, direction, out hitInfo, maxDistance, layerMask))
                {
                    if (hitInfo.collider != lastHitCollider)
                    {
                        damageRec = hitInfo.collider.gameObject.GetComponent<DamageReciever>();
                        lastHitCollider = hitInfo.collider;
                    }
                    // Colliders without a DamageReciever get a bullet hole instead of damage; the
                    // noise, sound and ammo use below happen either way.
                    if (damageRec)
                    {
                        DamageParams @params = new DamageParams(playerCam, hitInfo.point, 10, damage * weaponController.overallDamage);
                        damageRec.GetDamage(@params);
                    }
                    else LevelControl.objPools.PlaceNewHole(hitInfo.point, Quaternion.LookRotation(direction));
                }
                // Noise, timer, sound and ammo use happen whether or not the ray hit, so a miss
                // still spends a round.
                weaponController.LoudSphere(loudRadius, 2);
                lastShotTime = Time.time;
                weaponController.sound.PlayOneShot(weaponSound);
                // Both counters drop together, so pool minus magazine stays equal to the reserve.
                bulletsInMag--;
                weaponController.bullets--;
                UpdateBulletGui();
                weaponController.state.aniCont.AnimateFire();
                TurnLightOn();
                if (lasH < bulletsInMag)
                {
                    force *= 1.03f;
                }
                Recoil();
            }
        }
        else
        {
            // An empty magazine asks the state to reload instead of shooting, on every call and
            // regardless of fire rate.
            weaponController.state.TryToReload();
        }
    }

    public virtual void UpdateBulletGui()
    {
        weaponController.state.inGameGui.SetWeaponBulletText(bulletsInMag, totalBulletsOfType);
    }

    /// <summary>
    /// Recomputes the reserve as pool minus magazine, then clamps it to 0..autoBullets. For
    /// example, 50 in the pool with 30 loaded gives 20.
    /// </summary>
    public virtual void UpdateTotalBullets()
    {
        totalBulletsOfType = weaponController.bullets - bulletsInMag;
        totalBulletsOfType = (int)Mathf.Clamp(totalBulletsOfType, 0f, weaponController.maximumBullets.autoBullets);
        UpdateBulletGui();
    }

    /// <summary>
    /// The guard stops a second call from restarting the sound and the clip mid-reload. Setting
    /// normalizedTime to 0 rewinds the Reload clip before the 0.2 s cross-fade.
    /// </summary>
    public virtual void Reload()
    {
        if (!reloading)
        {
            weaponController.sound.PlayOneShot(weaponReloadSound, 0.5f);
            meshAni["Reload"].normalizedTime = 0f;
            meshAni.CrossFade("Reload", 0.2f);
            lastRealodTime = Time.time;
            reloading = true;
        }
    }

    /// <summary>
    /// Enters the reload state only with reserve ammo and a magazine that isn't full. For example,
    /// 30 of 30 loaded does nothing.
    /// </summary>
    public virtual void CheckBullets()
    {
        if (totalBulletsOfType > 0 && bulletsInMag < magazineSize)
        {
            weaponController.state.ReloadState();
        }
    }

    /// <summary>
    /// Completes once strictly more than the clip length has passed. A 2 s clip started at time 10
    /// ends on the first frame after 12. Ammo is credited only here.
    /// </summary>
    public virtual void CheckReloading()
    {
        float sinceReloadStart = Time.time - lastRealodTime;
        if (!(sinceReloadStart <= reloadAnimation.length))
        {
            weaponController.state.EndReloading();
            reloading = false;
            LoadBullets();
        }
    }

    /// <summary>
    /// Loads min(magazineSize, pool) and leaves the rest as reserve. A pool of 45 gives 30 and 15,
    /// and a pool of 12 gives 12 and 0.
    /// </summary>
    public virtual void LoadBullets()
    {
        bulletsToAdd = magazineSize;
        bulletsToAdd = (int)Mathf.Clamp(bulletsToAdd, 0f, weaponController.bullets);
        bulletsInMag = bulletsToAdd;
        totalBulletsOfType = weaponController.bullets - bulletsToAdd;
        UpdateBulletGui();
    }

    /// <summary>
    /// This overwrites weaponController with the picker's controller. The drop is refused while
    /// that pool is at or above autoBullets.
    /// </summary>
    public virtual void PickAmmo(GameObject picker)
    {
        if (bulletsToPickUp > 0)
        {
            weaponController = picker.GetComponent<WeaponController>();
            if (!(weaponController.bullets >= weaponController.maximumBullets.autoBullets))
            {
                weaponController.AddBullets(bulletsToPickUp);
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
    /// CancelInvoke drops the pending TurnLightOff, along with any other Invoke on this component,
    /// so each shot restarts the 0.05 s flash. The muzzle gets a random roll of 0 to 359 degrees.
    /// </summary>
    public virtual void TurnLightOn()
    {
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

    /// <summary>
    /// Restores an 8-round drop and shows the icon. PrepareToLoad undoes both.
    /// </summary>
    public virtual void Renew()
    {
        ammoIcon.gameObject.SetActive(true);
        bulletsToPickUp = 8;
    }

    /// <summary>
    /// Only force comes from a field; the other ShakeCamera arguments are fixed.
    /// </summary>
    public virtual void Recoil()
    {
        float shakeTime = 0.3f;
        float returnScale = 1f;
        float kickShare = 0.2f;
        weaponController.motionInput.ShakeCamera(force, shakeTime, returnScale, kickShare);
    }

    public virtual void Main()
    {
    }
}
