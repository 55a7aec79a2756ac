/*
 * Runs one held hitscan weapon. Setup equips it and resolves its controller, camera, animation,
 * flash and muzzle. Fire casts one ray per shot, and Reload starts a timer that Update checks each
 * frame. There is no Awake, so the flash and muzzle are found only in Setup. TurnLightOn and
 * TurnLightOff therefore depend on Setup having run. Ammo lives in the controller's bullets pool:
 * LoadBullets fills the magazine from it, and both are lowered on each shot.
 */
using System;
using UnityEngine;

[Serializable]
public class ScarL : MonoBehaviour
{
    public AnimationClip stayAnimation;

    public AnimationClip walkAnimation;

    public AnimationClip runAnimation;

    public AnimationClip aimAnimation;

    public AnimationClip shootAnimation;

    public AnimationClip reloadAnimation;


    public Texture2D weaponIcon;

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
    /// Base damage per hit, scaled by overallDamage in Fire: 40 with overallDamage 0.5 deals 20.
    /// </summary>
    [NonSerialized]
    public float damage = 40f;

    [NonSerialized]
    public float fireRate = 0.07f;

    [NonSerialized]
    public int magazineSize = 30;

    /// <summary>
    /// Spread half-width: offsets in -0.01..0.01 against a forward of 1 tilt the ray by up to about
    /// 0.6 degrees per axis.
    /// </summary>
    [NonSerialized]
    public float disaccuracy = 0.01f;

    [NonSerialized]
    public Transform mesh;

    [NonSerialized]
    public Animation meshAni;

    /// <summary>
    /// Ten seconds in the past, so the first shot isn't blocked by fireRate.
    /// </summary>
    [NonSerialized]
    public float lastShotTime = -10f;

    [NonSerialized]
    public float lastRealodTime = -10f;

    /// <summary>
    /// Raycast length. A target beyond 20 units takes no damage and gets no hole, but the shot
    /// still spends a round.
    /// </summary>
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

    [NonSerialized]
    public int loudRadius = 2;

    [NonSerialized]
    public int bulletsToAdd;

    [NonSerialized]
    public int bulletsInMag;

    [NonSerialized]
    public int totalBulletsOfType;

    /// <summary>
    /// Drop size offered by PickAmmo. Setup zeroes it and Renew restores 8.
    /// </summary>
    [NonSerialized]
    public int bulletsToPickUp = 8;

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
        mesh = transform.Find("Mesh");
        meshAni = (Animation)mesh.GetComponent("Animation");
        owner = transform.root;
        weaponController = (WeaponController)owner.GetComponent("WeaponController");
        weaponController.state.inGameGui.SetNewWeaponIcon(weaponIcon);
        // Attach to the hand with zero offset and a fixed local rotation of (0, 90, 90).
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
        fleshLight = transform.Find("Flash");
        flash = fleshLight.GetComponent<Light>();
        muzzle = transform.Find("Muzzle");
        muzzleRenderer = muzzle.GetComponent<Renderer>();
        GetComponent<Collider>().enabled = false;
        // Filling the magazine comes first. PrepareToLoad then zeroes the drop so an equipped
        // weapon gives no ammo.
        LoadBullets();
        UpdateBulletGui();
        PrepareToLoad();
    }

    /// <summary>
    /// Moves the weapon to the back holder from Setup with zero offset and rotation. Reload and
    /// ammo state are untouched.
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
        // Inverting 256 gives a mask that hits every layer except that one bit.
        int layerMask = 256;
        layerMask = ~layerMask;
        float sinceLastShot = Time.time - lastShotTime;
        lasH = bulletsInMag;
        // The jitter is applied in camera space, so it stays centred on where the camera looks.
        Vector3 direction = playerCam.TransformDirection(new Vector3(UnityEngine.Random.Range(0f - disaccuracy, disaccuracy), UnityEngine.Random.Range(0f - disaccuracy, disaccuracy), 1f));
        RaycastHit hitInfo = default(RaycastHit);
        if (bulletsInMag > 0)
        {
            // Strict check: with fireRate 0.07, a call 0.07 s after the last shot does nothing.
            if (!(sinceLastShot <= fireRate))
            {
                if (Physics.Raycast(playerCam.position, direction, out hitInfo, maxDistance, layerMask))
                {
                    // The receiver is looked up on every hit, with no cache.
                    DamageReciever receiver = hitInfo.collider.gameObject.GetComponent<DamageReciever>();
                    if (receiver)
                    {
                        DamageParams @params = new DamageParams(playerCam, hitInfo.point, 10, damage * weaponController.overallDamage);
                        receiver.GetDamage(@params);
                    }
                    else LevelControl.objPools.PlaceNewHole(hitInfo.point, Quaternion.LookRotation(direction));
                }
                // Noise, timer, sound and ammo use follow every allowed shot, hit or miss.
                weaponController.LoudSphere(loudRadius, 2);
                lastShotTime = Time.time;
                weaponController.sound.PlayOneShot(weaponSound);
                // The magazine and the pool drop together, so the reserve (pool minus magazine) is
                // unchanged.
                bulletsInMag--;
                weaponController.bullets--;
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

    /// <summary>
    /// Reloads only with reserve ammo and a magazine below 30. A full magazine or an empty reserve
    /// does nothing.
    /// </summary>
    public virtual void CheckBullets()
    {
        if (totalBulletsOfType > 0 && bulletsInMag < magazineSize)
        {
            weaponController.state.ReloadState();
        }
    }

    /// <summary>
    /// The guard prevents restarts mid-reload. The Reload clip is rewound to the start and
    /// cross-faded in over 0.2 s, and the timer starts now.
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
    /// Ends once strictly more than the clip length has passed. A 1.5 s clip started at time 4
    /// completes on the first frame after 5.5.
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
    /// Loads min(30, pool) and keeps the rest as reserve. A pool of 70 gives 30 and 40, and a pool
    /// of 7 gives 7 and 0.
    /// </summary>
    public virtual void LoadBullets()
    {
        bulletsToAdd = magazineSize;
        bulletsToAdd = (int)Mathf.Clamp(bulletsToAdd, 0f, weaponController.bullets);
        bulletsInMag = bulletsToAdd;
        totalBulletsOfType = weaponController.bullets - bulletsToAdd;
        UpdateBulletGui();
    }

    public virtual void UpdateBulletGui()
    {
        weaponController.state.inGameGui.SetWeaponBulletText(bulletsInMag, totalBulletsOfType);
    }

    /// <summary>
    /// Reserve is clamped to 0..autoBullets, the maximum of the bullets pool it draws from.
    /// </summary>
    public virtual void UpdateTotalBullets()
    {
        totalBulletsOfType = weaponController.bullets - bulletsInMag;
        totalBulletsOfType = (int)Mathf.Clamp(totalBulletsOfType, 0f, weaponController.maximumBullets.autoBullets);
        UpdateBulletGui();
    }

    /// <summary>
    /// The pickup is refused once the pool reaches autoBullets. A successful pickup consumes the
    /// whole drop.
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
            }
        }
    }

    /// <summary>
    /// This class keeps no icon objects, so only the drop count changes.
    /// </summary>
    public virtual void PrepareToLoad()
    {
        bulletsToPickUp = 0;
    }

    /// <summary>
    /// CancelInvoke clears the pending TurnLightOff, along with any other Invoke here, so rapid
    /// shots restart the 0.05 s flash. Each flash gets a random muzzle roll.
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
    /// Restores an 8-round drop for PickAmmo.
    /// </summary>
    public virtual void Renew()
    {
        bulletsToPickUp = 8;
    }

    /// <summary>
    /// All ShakeCamera arguments are fixed per call.
    /// </summary>
    public virtual void Recoil()
    {
        float force = 4f;
        float horizontalShakeForce = 0.3f;
        float verticalShakeForce = 1f;
        if (lasH < bulletsInMag)
        {
            float z = owner.localScale.z * 0.95f;
            Vector3 localScale = owner.localScale;
            localScale.z = z;
            owner.localScale = localScale;
        }
        float time = 0.2f;
        weaponController.motionInput.ShakeCamera(force, horizontalShakeForce, verticalShakeForce, time);
    }

    public virtual void Main()
    {
    }
}
