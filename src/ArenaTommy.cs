/*
 * Runs a grenade-throwing enemy as a state machine held in currentAction. BotAttack calls
 * AimWeapon, which stops the nav agent, fades in the aim clip, resets lastMoveTimer and hands
 * control to AimingProcess. After turning for 1.5 aim-clip lengths, InAiming takes over: it
 * follows when the target is out of view or out of attack radius, and otherwise turns and throws a
 * grenade each time CanShoot allows. lastShotTime is the only state carried from shot to shot.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

/// <summary>
/// Grenade-throwing gunman: has the same aim cycle as the pistol enemy, but each shot spawns a
/// thrown grenade.
/// </summary>
[Serializable]
public class ArenaTommy : ArenaBot
{
    [Header("Tommy Guy Specials")]
    public AnimationClip aimAnimation;
    public AnimationClip shootAnimation;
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
    [Header("Grenade Setup")]
    public GameObject bulletPrefab;
    public Transform fireSpot;

    public ArenaTommy()
    {
        this.disaccuracy = 0.5f;
        // Starting at -10 lets the first CanShoot call pass at once, since at least 10 s appear to
        // have passed.
        this.lastShotTime = -10f;
        // At least 1.5 s passes between grenades.
        this.customFireRate = 1.5f;
    }

    /// <summary>
    /// The aim clip goes on layer 5 and the shoot clip on layer 6, so shooting plays over aiming.
    /// The aim methods read both clip names, so both clips must be set.
    /// </summary>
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
        this.sound = ((UnityEngine.Component)this).GetComponent<AudioSource>();
    }

    public override void BotAttack() => this.AimWeapon();

    public virtual void AimWeapon()
    {
        // Wait is set first so the old action does not run while the agent stops and the aim clip
        // starts.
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
        // For example, a 0.4 s aim clip gives 0.6 s of turning.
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
                    this.MakeSingleShot();
                }
            }
        }
        else
        {
            this.thisAnimation.Blend(((UnityEngine.Object)this.aimAnimation).name, 0.0f, 0.3f);
            this.Follow();
        }
    }

    /// <summary>
    /// The gap must be strictly above customFireRate. If the last shot was at 2.0 s, a call at 3.5
    /// s gives 1.5 and returns false, while a call at 3.6 s passes and sets lastShotTime to 3.6.
    /// </summary>
    public virtual bool CanShoot()
    {
        this.canShoot = Time.time - this.lastShotTime;
        if (this.canShoot <= this.customFireRate)
            return false;
        this.lastShotTime = Time.time;
        return true;
    }

    public override void MainRevive()
    {
        this.AssignAnimations();
        this.mainDamageRec.Revive();
        ((UnityEngine.Behaviour)this.navAgent).enabled = true;
        this.FindTarget();
        // Fades any leftover aim pose out over 0.3 s before following resumes.
        this.thisAnimation.Blend(((UnityEngine.Object)this.aimAnimation).name, 0.0f, 0.3f);
        this.Follow();
    }

    public virtual void MakeSingleShot()
    {
        // bulletPrefab must carry a ZilGrenade component, or the calls below fail.
        GameObject grenadeObject = UnityEngine.Object.Instantiate<GameObject>(this.bulletPrefab, this.fireSpot.position, this.fireSpot.rotation);
        // The grenade spawns at fireSpot's position and rotation and is activated before it is
        // thrown.
        ZilGrenade grenade = grenadeObject.GetComponent<ZilGrenade>();
        grenade.MakeActive();
        // Throws along fireSpot's forward axis at 10 units of speed.
        grenade.Throw(this.fireSpot.forward * 10f);
    }
}
