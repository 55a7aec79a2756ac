/*
 * A six-round pistol. Setup attaches it to the owner's hand, swaps the owner's animations and
 * fills the magazine. Fire raycasts from the player camera and either damages a DamageReciever or
 * places a bullet hole. Reload, together with the Update polling of CheckReloading, refills the
 * magazine once the reload animation length has passed. Ammo is shared with the WeaponController
 * through mm42, which counts loaded rounds as well as reserve ones; bulletsInMag and
 * totalBulletsOfType are derived from it. PickAmmo, Renew and PrepareToLoad manage bulletsToPickUp
 * and the AmmoIcon and WeaponSpot markers.
 */
using System;
using UnityEngine;

[Serializable]
public class ColtMK5 : MonoBehaviour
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
    public float damage = 70f;

    [NonSerialized]
    public float fireRate = 0.33f;

    [NonSerialized]
    public int magazineSize = 6;

    /// <summary>
    /// This is the half-width of the random aim spread that Fire applies to the x and y of the
    /// camera-space shot direction.
    /// </summary>
    [NonSerialized]
    public float dis = 0.01f;

    [NonSerialized]
    public float maxDistance = 70f;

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

    /// <summary>
    /// Starting at -10 makes Time.time - lastShotTime exceed fireRate on the first Fire, so the
    /// first shot is not held back by the rate gate.
    /// </summary>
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
    public int loudRadius = 30;

    [NonSerialized]
    public int bulletsToAdd;

    [NonSerialized]
    public int bulletsInMag;

    [NonSerialized]
    public int totalBulletsOfType;

    public int bulletsToPickUp = 15;

    public AudioClip weaponSound;

    public AudioClip weaponReloadSound;

    public virtual void Awake()
    {
        weaponSpot = transform.Find( "WeaponSpot" );
        weaponSpot.gameObject.SetActive( false );
        ammoIcon = transform.Find( "AmmoIcon" );

        weaponSound =
            ( (AudioClip) Resources.Load( "Sounds/Weapons/PistolShot" ) );
    }

    public virtual void Update()
    {
        // Reload only starts the animation and timer, so this per-frame poll is what ends the
        // reload.
        if ( reloading )
            CheckReloading();
    }

    /// <summary>
    /// Setup expects transform.root to carry a WeaponController with its state, hand and pistol
    /// holder set. It must run before Fire, Reload or Disable, because it fills mesh, meshAni,
    /// playerCam, weaponHolder, flash and muzzle.
    /// </summary>
    public virtual void Setup()
    {
        weaponSpot.gameObject.SetActive( false );

        mesh = transform.Find( "Mesh" );
        meshAni = (Animation) mesh.GetComponent( "Animation" );

        owner = transform.root;

        weaponController =
            (WeaponController) owner.GetComponent( "WeaponController" );
        weaponController.state.inGameGui.SetNewWeaponIcon( weaponIcon );
        transform.parent = weaponController.handTransform;
        transform.localPosition = new Vector3( 0f, 0f, 0f );
    

        Vector3 newRotation =  new Vector3(0f, 90f, 90f);

        Quaternion localRot = transform.localRotation;
        localRot.eulerAngles = newRotation;
        transform.localRotation = localRot;

        playerCam = MotorMotionInput.cameraObject;

        weaponController.SetAimToShooting();

        weaponController.state.aniCont.ReplaceAnimations( stayAnimation, walkAnimation, runAnimation,
            aimAnimation, shootAnimation, reloadAnimation );

        weaponHolder = weaponController.pistolHolder;

        fleshLight = transform.Find( "Flash" );
        flash = (Light) fleshLight.GetComponent( "Light" );
        muzzle = transform.Find( "Muzzle" );

        muzzleRenderer = muzzle.GetComponent<Renderer>();

        ( (Collider) GetComponent( typeof(Collider) ) ).enabled = false;

        // LoadBullets fills the magazine from mm42. PrepareToLoad then zeroes bulletsToPickUp, so
        // PickAmmo returns at once for an equipped pistol.
        LoadBullets();
        UpdateBulletGui();

        PrepareToLoad();
    }

    public virtual void Disable()
        {
        // The pistol goes back to the holder saved by Setup, and its local pose is reset.
        transform.parent = weaponHolder;
        transform.localPosition = new Vector3( 0f, 0f, 0f );

            Vector3 newRotation = new Vector3(0f, 0f, 0f);

            Quaternion localRot = transform.localRotation;
            localRot.eulerAngles = newRotation;
            transform.localRotation = localRot;
    }

    public virtual void Fire()
        {
        // 256 is bit 8, so inverting it gives a mask that lets the raycast hit every layer except
        // layer 8.
        int layer = 256;

        layer = ~layer;

        float sinceLastShot = Time.time - lastShotTime;
        lasH = bulletsInMag;

      // The spread is applied in camera space. With dis 0.01, the direction leans at most 0.01
      // units sideways and vertically per unit forward.
      Vector3 direction = playerCam.TransformDirection( new Vector3( UnityEngine.Random.Range( -dis, dis ),
                UnityEngine.Random.Range( -dis, dis ), 1f ) );

      RaycastHit hit;
      hit = new RaycastHit();

      // With an empty magazine, the method only asks the state to reload and fires nothing.
      if ( bulletsInMag <= 0 )
        {
        weaponController.state.TryToReload();
    }

        else
        {
            // With fireRate 0.33, a call made 0.33 seconds or less after the last shot returns,
            // which allows about three shots a second.
            if ( sinceLastShot <= fireRate )
    return;

                // Only the first hit within maxDistance counts, so one shot affects at most one
                // collider.
                if ( Physics.Raycast( playerCam.position, direction, out hit, maxDistance, layer ) )
                {
                    DamageReciever reciever =
                        (DamageReciever) hit.collider.gameObject
                            .GetComponent( typeof(DamageReciever) );

                // Colliders without a DamageReciever take no damage and get a bullet hole.
                if ( reciever )
                    {
                        // Damage is the base 70 scaled by the controller's overallDamage; for
                        // example, an overallDamage of 1.5 gives 105.
                        DamageParams damageParams = new DamageParams( playerCam, hit.point, 30f,
                            damage * weaponController.overallDamage );
                        reciever.GetDamage( damageParams );
                    }
                else LevelControl.objPools.PlaceNewHole( hit.point, Quaternion.LookRotation( direction ) );
                }

          // The noise, ammo use, animation, flash and recoil below run whether or not the ray hit
          // anything.
          weaponController.LoudSphere( loudRadius, 2 );
            lastShotTime = Time.time;
            weaponController.sound.PlayOneShot( weaponSound );
                bulletsInMag--;
            // mm42 drops together with the magazine because it holds all of the owner's pistol
            // rounds, loaded ones included.
            weaponController.mm42--;

                if ( lasH < bulletsInMag )
                    dis *= 1.1f;

                UpdateBulletGui();
    weaponController.state.aniCont.AnimateFire();
        TurnLightOn();
        Recoil();
            }
        }

    public virtual void CheckBullets()
        {
    // A reload is requested only when there are reserve rounds and room in the magazine. A full
    // magazine or an empty reserve does nothing.
    if ( ( totalBulletsOfType > 0 ) && ( bulletsInMag < magazineSize ) )
        weaponController.state.ReloadState();
        }

    public virtual void Reload()
        {
        // This guard stops a repeated call from restarting the sound, animation and timer in the
        // middle of a reload.
        if ( !reloading )
        {
            weaponController.sound.PlayOneShot( weaponReloadSound, 0.5f );

            // Resetting normalizedTime makes the clip play from its start even if it was last left
            // partway through.
            meshAni["Reload"].normalizedTime = 0f;
            meshAni.CrossFade( "Reload", 0.2f );
            lastRealodTime = Time.time;
            reloading = true;
        }
        }

    public virtual void CheckReloading()
        {
    float sinceReloadStart = Time.time - lastRealodTime;

            // The wait is measured against the owner-facing reloadAnimation length, not against
            // the mesh's Reload clip.
            if ( sinceReloadStart <= reloadAnimation.length )
    return;

        weaponController.state.EndReloading();
            reloading = false;
            LoadBullets();
        }

    public virtual void LoadBullets()
        {
        // Pistol Magazine

        bulletsToAdd = magazineSize;
        // The magazine gets the smaller of magazineSize and mm42. With mm42 at 20 it holds 6 and
        // the reserve is 14; with mm42 at 4 it holds 4 and the reserve is 0. Rounds left in the
        // old magazine need no separate handling, because mm42 already counts them.
        bulletsToAdd = Mathf.Clamp( bulletsToAdd, 0, weaponController.mm42 );
            bulletsInMag = bulletsToAdd;
            totalBulletsOfType = weaponController.mm42 - bulletsToAdd;
            UpdateBulletGui();
        }

    public virtual void UpdateBulletGui()
    {
        weaponController.state.inGameGui.SetWeaponBulletText( bulletsInMag, totalBulletsOfType );
    }

    public virtual void UpdateTotalBullets()
    {
        totalBulletsOfType = weaponController.mm42 - bulletsInMag;

        // The reserve is kept between 0 and the controller's pistolBullets maximum before it is
        // displayed.
        totalBulletsOfType = (int) Mathf.Clamp( totalBulletsOfType, 0f, weaponController.maximumBullets.pistolBullets );

        UpdateBulletGui();
    }

    public virtual void PickAmmo( GameObject picker )
        {
            // A count of zero means this pickup has already been taken or was cleared by
            // PrepareToLoad.
            if ( bulletsToPickUp <= 0 )
                return;

            // This replaces weaponController with the picker's controller, so later calls on this
            // object use that controller.
            weaponController = (WeaponController) picker.GetComponent( typeof(WeaponController) );

        // If the picker is already at the pistol maximum, the pickup is left untouched and can
        // still be taken later.
        if ( weaponController.mm42 >= weaponController.maximumBullets.pistolBullets )
            return;

        weaponController.AddMm42( bulletsToPickUp );
            bulletsToPickUp = 0;

            // Once the ammo is taken, the ammo marker is swapped for the weapon marker.
            ammoIcon.gameObject.SetActive( false );
        weaponSpot.gameObject.SetActive( true );
        }

    public virtual void PrepareToLoad()
        {
            bulletsToPickUp = 0;

            ammoIcon.gameObject.SetActive( false );
        weaponSpot.gameObject.SetActive( false );
        }

    public virtual void TurnLightOn()
        {
    // Cancelling the pending TurnLightOff means rapid shots keep the flash on for a full 0.05
    // seconds after the latest shot.
    CancelInvoke();

    flash.enabled = true;
        // Range with int arguments gives a roll of 0 to 359 degrees, so each muzzle flash is
        // turned differently.
        int randomRotation = UnityEngine.Random.Range( 0, 360 );

        muzzle.localEulerAngles = new Vector3( muzzle.localEulerAngles.x, muzzle.localEulerAngles.y, randomRotation );
            muzzleRenderer.enabled = true;

    Invoke( "TurnLightOff", 0.05f );
        }

    public virtual void TurnLightOff()
        {
        flash.enabled = false;
        muzzleRenderer.enabled = false;
        }

    public virtual void Renew()
        {
        ammoIcon.gameObject.SetActive( true );
        // This re-arms the pickup with 5 rounds, fewer than the initial 15.
        bulletsToPickUp = 5;
    }

    public virtual void Recoil()
        {
        float intensity = 10f;
        float duration = 0.5f;
        float smoothness = 0.9f;
        float smoothnessV = 0.3f;

        // Every shot shakes the camera with the same fixed intensity, duration and smoothing
        // values.
        weaponController.motionInput.ShakeCamera( intensity, duration, smoothness, smoothnessV );
    }

    public virtual void Main()
    {
    }
}
