/*
 * Drives a single-shot hitscan gunman on top of ArenaBot. BotAttack starts a chain of steps that
 * are stored in turn in currentAction: AimWeapon, then AimingProcess, then InAiming, which either
 * chases the target or fires when the target is in view and in range. Fire casts one slightly
 * randomised ray, sends GetDamage to what it hits and shows a muzzle flash that TurnLightOff
 * clears 0.05 seconds later. LegacyAwake must run before any shot, because it builds directions
 * and looks up the muzzle, flash and audio source.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class ArenaPistolGuy : ArenaBot
{
    [Header("Pistol Guy Specials")]
    public AnimationClip aimAnimation;
    public AnimationClip shootAnimation;
    [NonSerialized]
    public Transform fleshLight;
    [NonSerialized]
    public Light flash;
    [NonSerialized]
    public Transform muzzle;
    [NonSerialized]
    public Renderer muzzleRenderer;
    public Transform weapon;
    public AudioClip weaponSound;
    public AudioSource sound;
    [HideInInspector]
    public float canShoot;
    [HideInInspector]
    public float disaccuracy;
    [HideInInspector]
    public float lastShotTime;
    [NonSerialized]
    public float customFireRate;
    [HideInInspector]
    public Vector3[] directions;

    public ArenaPistolGuy()
    {
        this.disaccuracy = 0.5f;
        // Starting at -10 lets the first CanShoot check pass at once; customFireRate is the
        // minimum gap in seconds between shots.
        this.lastShotTime = -10f;
        this.customFireRate = 0.7f;
    }

    public override void LegacyAwake()
    {
        if (this.aimAnimation)
        {
            this.thisAnimation.AddClip(this.aimAnimation, this.aimAnimation.name);
            // Layers 5 and 6 outrank lower layers in the legacy Animation system, so aim and shoot
            // take precedence over lower-layer clips.
            this.thisAnimation[this.aimAnimation.name].layer = 5;
        }
        if (this.shootAnimation)
        {
            this.thisAnimation.AddClip(this.shootAnimation, this.shootAnimation.name);
            this.thisAnimation[this.shootAnimation.name].layer = 6;
        }
        // A single entry means Fire casts exactly one ray per shot.
        this.directions = new Vector3[1];
        // The weapon needs children named Muzzle and Flash with a Renderer and a Light, which the
        // flash methods use without null checks.
        this.muzzle = this.weapon.Find("Muzzle");
        this.muzzleRenderer = this.muzzle.GetComponent<Renderer>();
        this.fleshLight = this.weapon.Find("Flash");
        this.flash = this.fleshLight.GetComponent<Light>();
        this.sound = this.GetComponent<AudioSource>();
    }

    public override void BotAttack() => this.AimWeapon();

    public virtual void AimWeapon()
    {
        this.currentAction = this.Wait;
        // Stop is skipped on a disabled agent, because NavMeshAgent reports an error for Stop on
        // an inactive agent.
        if (this.navAgent.enabled)
            this.navAgent.Stop();
        this.thisAnimation.CrossFade(this.aimAnimation.name, 0.2f);
        this.lastMoveTimer.Reset();
        this.currentAction = this.AimingProcess;
    }

    public virtual void AimingProcess()
    {
        this.RotateToTarget();
        // Waits 1.5 times the aim clip length after AimWeapon reset the timer (1.2 s for a 0.8 s
        // clip), turning toward the target meanwhile.
        if (this.lastMoveTimer.Seconds() <= this.thisAnimation[this.aimAnimation.name].length * 1.5)
            return;
        this.currentAction = this.InAiming;
    }

    public virtual void InAiming()
    {
        if (this.InStraightView())
        {
            this.lastMoveTimer.Reset();
            if (!this.InAttackRadius())
            {
                // Blending the aim layer to weight 0 over 0.3 s drops the aim pose before chasing.
                this.thisAnimation.Blend(this.aimAnimation.name, 0.0f, 0.3f);
                this.Follow();
            }
            else
            {
                this.RotateToTarget();
                if (this.CanShoot())
                {
                    this.thisAnimation.CrossFade(this.shootAnimation.name, 0.0f);
                    this.Fire(this.targetObject.position - this.thisTransform.position);
                }
            }
        }
        else
        {
            this.thisAnimation.Blend(this.aimAnimation.name, 0.0f, 0.3f);
            this.Follow();
        }
    }

    public virtual bool CanShoot()
    {
        // Example: last shot at 5.0, a check at 5.6 gives 0.6 and fails, a check at 5.8 gives 0.8,
        // passes and moves lastShotTime to 5.8.
        this.canShoot = Time.time - this.lastShotTime;
        if (this.canShoot <= this.customFireRate)
            return false;
        this.lastShotTime = Time.time;
        return true;
    }

    public virtual void Fire(Vector3 aimDirection)
    {
        int hitMask = 2816;
        Quaternion aimRotation = Quaternion.LookRotation(aimDirection);
        Vector3 eyePoint = this.thisTransform.rotation * new Vector3(0.0f, 1.6f, 0.0f) + this.thisTransform.position;
        // Rotating the zero vector gives zero, so the ray starts at the eye point, 1.6 units up
        // along the bot's own up axis.
        Vector3 rayOrigin = aimRotation * Vector3.zero + eyePoint;
        RaycastHit hitInfo = new RaycastHit();
        // The spread is added to the unnormalised aimDirection, so it shrinks with distance: an
        // offset of 0.5 sideways bends a shot at a target 10 units ahead by about 2.6 degrees, but
        // a shot at a target 2 units ahead by about 9.5.
        this.directions[0] = this.thisTransform.TransformDirection(new Vector3(UnityEngine.Random.Range(-this.disaccuracy, this.disaccuracy), UnityEngine.Random.Range(-this.disaccuracy, this.disaccuracy), 1f));
        this.TurnCollidersOff();
        for (int index = 0; index < Extensions.get_length(this.directions); ++index)
        {
            // Rays reach 30 units; hits on layer 9 deal no damage, and DontRequireReceiver lets
            // hits on objects without GetDamage pass silently.
            if (Physics.Raycast(rayOrigin, aimDirection + this.directions[index], out hitInfo, 30f, hitMask))
            {
                if (hitInfo.collider.gameObject.layer != 9)
                {
                    DamageParams msg = new DamageParams(this.thisTransform, hitInfo.point, 20, this.damage);
                    hitInfo.collider.SendMessage("GetDamage", msg, SendMessageOptions.DontRequireReceiver);
                }
            }
        }
        this.TurnCollidersOn();
        this.TurnLightOn();
        if (!this.weaponSound || !this.sound)
            return;
        this.sound.PlayOneShot(this.weaponSound);
    }

    public virtual void TurnLightOn()
    {
        // CancelInvoke clears every pending Invoke on this component, so quick shots restart the
        // 0.05 s timer instead of an older TurnLightOff cutting the new flash short.
        this.CancelInvoke();
        this.flash.enabled = true;
        // Integer Random.Range excludes the upper bound, giving the muzzle a roll of 0 to 359
        // degrees each shot.
        int roll = UnityEngine.Random.Range(0, 360);
        Vector3 eulerAngles = this.muzzle.localEulerAngles;
        eulerAngles.z = roll;
        this.muzzle.localEulerAngles = eulerAngles;
        this.muzzleRenderer.enabled = true;
        this.Invoke("TurnLightOff", 0.05f);
    }

    public virtual void TurnLightOff()
    {
        this.flash.enabled = false;
        this.muzzleRenderer.enabled = false;
    }

    public override void MainRevive()
    {
        // Fading the aim layer out after re-enabling navigation and picking a target makes the
        // revived bot start by chasing rather than in an aiming pose.
        this.AssignAnimations();
        this.mainDamageRec.Revive();
        this.navAgent.enabled = true;
        this.FindTarget();
        this.thisAnimation.Blend(this.aimAnimation.name, 0.0f, 0.3f);
        this.Follow();
    }
}
