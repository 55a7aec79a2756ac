/*
 * Drives a grenade-throwing bot that pays health for its own attacks. BotAttack punches when the
 * target is closer than 1.5 units; otherwise it plays the throw clip, stops, and throws a grenade
 * if the fire-rate gap has passed, then waits in ShootProcess for the clip before Follow. Any stab
 * costs 30 health and, if the bot survives, makes it punch back through HitPlayer and
 * BreakingOutProcess. Each grenade costs 10 health, and either cost kills the bot once health
 * drops below zero.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class ArenaZil : ArenaBot
{
    [Header("Zil Specials")]
    public AnimationClip shootAnimation;
    public AnimationClip punchAnimation;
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

    public ArenaZil()
    {
        this.disaccuracy = 0.5f;
        this.lastShotTime = -10f;
        // The first throw is allowed at once; later ones need more than 1.5 s since the last.
        this.customFireRate = 1.5f;
    }

    public override void LegacyAwake()
    {
        if ((bool)this.shootAnimation)
        {
            this.thisAnimation.AddClip(this.shootAnimation, this.shootAnimation.name);
            this.thisAnimation[this.shootAnimation.name].layer = 6;
        }
        if ((bool)this.punchAnimation)
        {
            this.thisAnimation.AddClip(this.punchAnimation, this.punchAnimation.name);
            this.thisAnimation[this.punchAnimation.name].layer = 7;
        }
        this.sound = this.GetComponent<AudioSource>();
    }

    public override void BotAttack() => this.ShootAction();

    public virtual void ShootAction()
    {
        if (Vector3.Distance(this.thisTransform.position, this.targetObject.position) < 1.5)
        {
            this.HitPlayer();
        }
        else
        {
            this.thisAnimation.CrossFade(this.shootAnimation.name, 0.1f);
            if (this.navAgent.enabled)
                this.navAgent.Stop();
            this.lastMoveTimer.Reset();
            this.currentAction = this.ShootProcess;
            // Throws here, as nothing else calls MakeSingleShot; last, since the throw may kill the bot.
            if (this.CanShoot())
                this.MakeSingleShot();
        }
    }

    public virtual void ShootProcess()
    {
        this.RotateToTarget();
        // Keeps the bot turning toward the target for one throw clip length, even when CanShoot
        // refused and nothing was thrown.
        if (this.lastMoveTimer.Seconds() <= this.thisAnimation[this.shootAnimation.name].length)
            return;
        this.Follow();
    }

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
        this.navAgent.enabled = true;
        this.FindTarget();
        this.Follow();
    }

    public override void GetHit(Transform shooter)
    {
        if (this.mainDamageRec.dead)
            return;
        // Integer Random.Range excludes the upper bound, so any index is valid, but the array must
        // hold at least one clip; currentAction is untouched, so a hit does not interrupt the
        // running step.
        this.thisAnimation.CrossFade(this.getHitAnimations[UnityEngine.Random.Range(0, Extensions.get_length(this.getHitAnimations))].name, 0.1f);
        this.soundManager.HitSound();
    }

    public override IEnumerator FrontStab(Transform shooter)
    {
        // BackStab does not yield, so its body runs here and the coroutine ends at once, making
        // front and back stabs identical.
        this.StartCoroutine(BackStab(shooter));
        return UnityRuntimeServices.EmptyEnumerator;
    }

    public override IEnumerator BackStab(Transform shooter)
    {
        if (this.navAgent.enabled)
            this.navAgent.Stop();
        // Example: health 25 drops to -5 and the bot dies; 40 drops to 10 and it punches back;
        // exactly 0 does not kill.
        this.mainDamageRec.health = this.mainDamageRec.health - 30f;
        if (this.mainDamageRec.health < 0f)
            this.mainDamageRec.Kill();
        else
            this.HitPlayer();
        return UnityRuntimeServices.EmptyEnumerator;
    }

    public virtual void HitPlayer()
    {
        this.thisAnimation.CrossFade(this.punchAnimation.name, 0.2f);
        this.lastActionTimer.Reset();
        this.currentAction = this.BreakingOutProcess;
    }

    public virtual void BreakingOutProcess()
    {
        this.RotateToTarget();
        // Holds the punch for the punch clip length, timed on lastActionTimer that HitPlayer
        // reset.
        if (this.lastActionTimer.Seconds() <= this.thisAnimation[this.punchAnimation.name].length)
            return;
        this.Follow();
    }

    public virtual void MakeSingleShot()
    {
        // Death needs health strictly below zero: 15 drops to 5, then the next throw reaches -5
        // and kills; the grenade is still thrown after a fatal cost.
        this.mainDamageRec.health = this.mainDamageRec.health - 10f;
        if (this.mainDamageRec.health < 0f)
            this.mainDamageRec.Kill();
        // bulletPrefab must carry ArenaZilGrenade; MakeActive runs before Throw, which receives
        // fireSpot's forward scaled by 7.
        GameObject grenadeObject = UnityEngine.Object.Instantiate<GameObject>(this.bulletPrefab, this.fireSpot.position, this.fireSpot.rotation);
        ArenaZilGrenade grenade = grenadeObject.GetComponent<ArenaZilGrenade>();
        grenade.MakeActive();
        grenade.Throw(this.fireSpot.forward * 7f);
    }
}
