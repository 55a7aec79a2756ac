/*
 * Drives a two-shell shotgunner on top of ArenaBot, using the same aim-then-fire chain as the
 * pistol bot: AimWeapon, AimingProcess and InAiming are stored in turn in currentAction. Each Fire
 * casts seven rays, one loose centre pellet and six fanned around it, and spends a shell. A
 * trigger pull with no shells left becomes Reload, which refills both shells at once and holds the
 * bot in Reloading for the reload clip's length before it follows again. Front and back stabs
 * share one stagger that turns navigation off and calls EndStab near the end of the stab clip.
 * LegacyAwake must run first, since it sizes directions and finds the muzzle, flash and audio
 * source.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class ArenaShotgunGuy : ArenaBot
{
    [Header("Pistol Guy Specials")]
    public AnimationClip aimAnimation;
    public AnimationClip shootAnimation;
    public AnimationClip reloadAnimation;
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
    public AudioClip weaponReloadSound;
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
    [HideInInspector]
    public int radius;
    [HideInInspector]
    public int shootRadius;
    [NonSerialized]
    public int bulletsLeft;

    public ArenaShotgunGuy()
    {
        this.disaccuracy = 0.5f;
        this.lastShotTime = -10f;
        // Trigger pulls need more than 1.5 s between them; shootRadius sets the forward length of
        // the six outer pellet vectors, and bulletsLeft counts shells, refilled to 2 by Reload.
        this.customFireRate = 1.5f;
        this.radius = 14;
        this.shootRadius = 14;
        this.bulletsLeft = 2;
    }

    public override void LegacyAwake()
    {
        if ((bool)(UnityEngine.Object)this.aimAnimation)
        {
            this.thisAnimation.AddClip(this.aimAnimation, ((UnityEngine.Object)this.aimAnimation).name);
            this.thisAnimation[((UnityEngine.Object)this.aimAnimation).name].layer = 5;
        }
        if ((bool)(UnityEngine.Object)this.shootAnimation)
        {
            this.thisAnimation.AddClip(this.shootAnimation, ((UnityEngine.Object)this.shootAnimation).name);
            this.thisAnimation[((UnityEngine.Object)this.shootAnimation).name].layer = 6;
        }
        if ((bool)(UnityEngine.Object)this.reloadAnimation)
        {
            this.thisAnimation.AddClip(this.reloadAnimation, ((UnityEngine.Object)this.reloadAnimation).name);
            // Reload on layer 7 sits above shoot (6) and aim (5), so it takes precedence while it
            // plays.
            this.thisAnimation[((UnityEngine.Object)this.reloadAnimation).name].layer = 7;
        }
        // Index 0 is the centre pellet and indices 1 to 6 the fan.
        this.directions = new Vector3[7];
        this.muzzle = this.weapon.Find("Muzzle");
        this.muzzleRenderer = ((UnityEngine.Component)this.muzzle).GetComponent<Renderer>();
        this.fleshLight = this.weapon.Find("Flash");
        this.flash = ((UnityEngine.Component)this.fleshLight).GetComponent<Light>();
        this.sound = ((UnityEngine.Component)this).GetComponent<AudioSource>();
    }

    public override void BotAttack() => this.AimWeapon();

    public virtual void AimWeapon()
    {
        this.currentAction = this.Wait;
        if (((UnityEngine.Behaviour)this.navAgent).enabled)
            this.navAgent.Stop();
        this.thisAnimation.CrossFade(((UnityEngine.Object)this.aimAnimation).name, 0.2f);
        this.lastMoveTimer.Reset();
        this.currentAction = this.AimingProcess;
    }

    public virtual void AimingProcess()
    {
        this.RotateToTarget();
        // The bot keeps turning until 1.5 times the aim clip length has passed since AimWeapon
        // reset lastMoveTimer.
        if ((double)this.lastMoveTimer.Seconds() <= (double)this.thisAnimation[((UnityEngine.Object)this.aimAnimation).name].length * 1.5)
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
                this.thisAnimation.Blend(((UnityEngine.Object)this.aimAnimation).name, 0.0f, 0.3f);
                this.Follow();
            }
            else
            {
                this.RotateToTarget();
                if (this.CanShoot())
                {
                    this.thisAnimation.CrossFade(((UnityEngine.Object)this.shootAnimation).name, 0.0f);
                    this.Fire(this.targetObject.position - this.thisTransform.position);
                }
            }
        }
        else
        {
            this.thisAnimation.Blend(((UnityEngine.Object)this.aimAnimation).name, 0.0f, 0.3f);
            this.Follow();
        }
    }

    public virtual bool CanShoot()
    {
        // Example: last pull at 4.0, a check at 5.2 gives 1.2 and fails, a check at 5.6 gives 1.6
        // and passes.
        this.canShoot = Time.time - this.lastShotTime;
        if (this.canShoot <= this.customFireRate)
            return false;
        this.lastShotTime = Time.time;
        return true;
    }

    public virtual void Fire(Vector3 aimDirection)
    {
        // With no shells, the pull that CanShoot already allowed (timestamp set, shoot clip
        // started) is spent on reloading instead of firing.
        if (this.bulletsLeft > 0)
        {
            int hitMask = 2816;
            Quaternion aimRotation = Quaternion.LookRotation(aimDirection);
            Vector3 eyePoint = this.thisTransform.rotation * new Vector3(0.0f, 1.6f, 0.0f) + this.thisTransform.position;
            // The ray starts at the eye point, 1.6 units up along the bot's up axis, since a
            // rotated zero vector stays zero.
            Vector3 rayOrigin = aimRotation * Vector3.zero + eyePoint;
            RaycastHit hitInfo = new RaycastHit();
            this.directions[0] = this.thisTransform.TransformDirection(new Vector3(UnityEngine.Random.Range(-this.disaccuracy, this.disaccuracy), UnityEngine.Random.Range(-this.disaccuracy, this.disaccuracy), 1f));
            this.TurnCollidersOff();
            // True whenever LegacyAwake has allocated the seven slots.
            if (Extensions.get_length((Array)this.directions) > 1)
            {
                // Integer Random.Range excludes the upper bound, so with shootRadius 14 radius is
                // 11 to 16.
                this.radius = UnityEngine.Random.Range(this.shootRadius - 3, this.shootRadius + 3);
                // Pellets 1 and 2 point up and down and 3 to 6 diagonally at a fixed 0.4 vertical
                // offset; a range such as (-0.5, -1) yields values between -1 and -0.5. The
                // vectors are long, so a target 10 units ahead plus (0, 0.75, 14) gives (0, 0.75,
                // 24), only about 1.8 degrees up.
                this.directions[1] = this.transform.TransformDirection(0.0f, UnityEngine.Random.Range(this.disaccuracy, 1f), (float)this.radius);
                this.directions[2] = this.transform.TransformDirection(0.0f, UnityEngine.Random.Range(-this.disaccuracy, -1f), (float)this.radius);
                this.directions[3] = this.transform.TransformDirection(UnityEngine.Random.Range(this.disaccuracy, 1f), 0.4f, (float)this.radius);
                this.directions[4] = this.transform.TransformDirection(UnityEngine.Random.Range(this.disaccuracy, 1f), -0.4f, (float)this.radius);
                this.directions[5] = this.transform.TransformDirection(UnityEngine.Random.Range(-this.disaccuracy, -1f), 0.4f, (float)this.radius);
                this.directions[6] = this.transform.TransformDirection(UnityEngine.Random.Range(-this.disaccuracy, -1f), -0.4f, (float)this.radius);
            }
            for (int index = 0; index < Extensions.get_length((Array)this.directions); ++index)
            {
                // Each pellet reaches 30 units and damages anything hit except objects on layer 9.
                if (Physics.Raycast(rayOrigin, aimDirection + this.directions[index], out hitInfo, 30f, hitMask) &&
                    hitInfo.collider.gameObject.layer != 9)
                {
                    DamageParams msg = new DamageParams(this.thisTransform, hitInfo.point, 20, this.damage);
                    hitInfo.collider.SendMessage("GetDamage", msg, SendMessageOptions.DontRequireReceiver);
                }
            }
            this.TurnCollidersOn();
            this.TurnLightOn();
            if ((bool)(UnityEngine.Object)this.weaponSound &&
                (bool)(UnityEngine.Object)this.sound)
                this.sound.PlayOneShot(this.weaponSound);
            // A shell is spent only after a shot has actually fired.
            --this.bulletsLeft;
        }
        else
            this.Reload();
    }

    public virtual void Reload()
    {
        if ((bool)(UnityEngine.Object)this.weaponReloadSound && (bool)(UnityEngine.Object)this.sound)
            this.sound.PlayOneShot(this.weaponReloadSound, 0.5f);
        this.thisAnimation.CrossFade(((UnityEngine.Object)this.reloadAnimation).name);
        // If the weapon has its own Animation, a clip named Reload is crossfaded on it too.
        Animation weaponAnimation = this.weapon.GetComponent<Animation>();
        if (weaponAnimation)
            weaponAnimation.CrossFade("Reload");
        // Shells refill at the start of the reload, not at its end, so the first pull after
        // Reloading can fire.
        this.bulletsLeft = 2;
        this.lastActionTimer.Reset();
        this.currentAction = this.Reloading;
    }

    public virtual void Reloading()
    {
        // Waits the full reload clip length on lastActionTimer, which Reload reset.
        if ((double)this.lastActionTimer.Seconds() <= (double)this.thisAnimation[((UnityEngine.Object)this.reloadAnimation).name].length)
            return;
        this.Follow();
    }

    public virtual void TurnLightOn()
    {
        // Clears every pending Invoke on this component, so each shot restarts the 0.05 s flash
        // timer.
        this.CancelInvoke();
        ((UnityEngine.Behaviour)this.flash).enabled = true;
        int roll = UnityEngine.Random.Range(0, 360);
        Vector3 eulerAngles = this.muzzle.localEulerAngles;
        eulerAngles.z = roll;
        this.muzzle.localEulerAngles = eulerAngles;
        this.muzzleRenderer.enabled = true;
        this.Invoke("TurnLightOff", 0.05f);
    }

    public virtual void TurnLightOff()
    {
        ((UnityEngine.Behaviour)this.flash).enabled = false;
        this.muzzleRenderer.enabled = false;
    }

    public override void MainRevive()
    {
        this.AssignAnimations();
        this.mainDamageRec.Revive();
        ((UnityEngine.Behaviour)this.navAgent).enabled = true;
        this.FindTarget();
        this.thisAnimation.Blend(((UnityEngine.Object)this.aimAnimation).name, 0.0f, 0.3f);
        this.Follow();
    }

    /// <summary>
    /// Neither stab method yields: FrontStab runs its body when called and returns an empty
    /// enumerator, so the coroutine ends at once and a back stab acts exactly like a front one.
    /// </summary>
    public override IEnumerator BackStab(Transform shooter)
    {
        this.StartCoroutine(FrontStab(shooter));
        return UnityRuntimeServices.EmptyEnumerator;
    }

    public override IEnumerator FrontStab(Transform shooter)
    {
        // A dead bot is left alone.
        if (!this.mainDamageRec.dead)
        {
            this.currentAction = this.Wait;
            if (((UnityEngine.Behaviour)this.navAgent).enabled)
                this.navAgent.Stop();
            ((UnityEngine.Behaviour)this.navAgent).enabled = false;
            this.thisAnimation.CrossFade(((UnityEngine.Object)this.frontStabAnimation).name, 0.2f);
            // EndStab runs at 90% of the stab clip (0.9 s into a 1 s clip), so recovery blends in
            // before the clip ends.
            this.Invoke("EndStab", this.thisAnimation[((UnityEngine.Object)this.frontStabAnimation).name].length * 0.9f);
        }
        return UnityRuntimeServices.EmptyEnumerator;
    }

    public virtual void EndStab()
    {
        this.thisAnimation.Blend(((UnityEngine.Object)this.frontStabAnimation).name, 0.0f, 0.3f);
        ((UnityEngine.Behaviour)this.navAgent).enabled = true;
        this.navAgent.Resume();
        this.ReviveAnimations();
        this.Follow();
    }
}
