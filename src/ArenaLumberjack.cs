/*
 * Lumberjack variant that switches between a calm mode and a timed rage mode based on health lost.
 * Rage raises speed, damage and attack reach, and adds a jump attack at range. Hits blend in a
 * flinch without interrupting the current action. Both stab directions play the front-stab clip,
 * and this variant never kills through stabs; a delayed EndStab resumes the chase.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.AI;

[Serializable] 
public class ArenaLumberjack : ArenaBot {
      [Header("Melee Guy Specials")]
    public AnimationClip jumpAttackAnimation;
    public bool rageMode = false;
    public float rageHealth;
    public Timer rageTimer;

    public override void LegacyAwake() {
        // Layer 10 places the jump clip above locomotion and below the stab and hit layers.
        if (jumpAttackAnimation) {
            thisAnimation.AddClip(jumpAttackAnimation, jumpAttackAnimation.name);
            thisAnimation[jumpAttackAnimation.name].layer = 10;
        }
    }

    /// <summary>
    /// Records the baseline health for rage checks and starts calm at walkSpeed.
    /// </summary>
    public override void setBotUp() {
        rageHealth = mainDamageRec.health;
        rageTimer = new Timer();
        base.FindTarget();
        SetCalmMode();
    }

    public override void LegacyUpdate() {
        if (!rageMode) {
            // Rage starts after losing more than a quarter of defaultHealth since the last
            // baseline. With default 100 and baseline 100, health below 75 triggers it. After 20 s
            // calm mode rebases at the current health, so another 25-point loss is needed.
            if (mainDamageRec.health < rageHealth - (mainDamageRec.defaultHealth * 0.25f))
                SetRageMode();
        } else {
            if (rageTimer.Seconds() > 20)
                SetCalmMode();
        }
        
    }

    public override void GetHit(Transform shooter) {
        if (!mainDamageRec.dead) {
            lastMoveTimer.Reset();
            // Blends the flinch in rather than switching state, so an attack or chase in progress
            // continues.
            thisAnimation.Blend(getHitAnimations[(UnityEngine.Random.Range(0, getHitAnimations.Length))].name, 1.0f, 0.3f);
            soundManager.HitSound();
        }
    }

    public virtual void SetCalmMode() {
        rageHealth = mainDamageRec.health;
        navAgent.speed = walkSpeed;
        rageMode = false;
        damage = 20;
        // Calm values are fixed here and overwrite any inspector settings for damage and attack
        // distance.
        attackDistance = 1.2f;
    }

    public virtual void SetRageMode() {
        navAgent.speed = runSpeed;
        rageMode = true;
        rageTimer.Reset();
        damage = 45;
        // The 5-unit reach lets Following trigger BotAttack from farther away, where BotAttack
        // chooses the jump.
        attackDistance = 5f;
    }

    public override void BotAttack() {
        // Jumps only in rage and beyond 4.5 units; between 4.5 and the 5-unit rage reach this
        // means a jump, otherwise a simple attack.
        if (Vector3.Distance(thisTransform.position, targetObject.position) > 4.5f && rageMode)
            MakeJumpAttack();
        else
            MakeSimpleAttack();
    }

    public virtual void MakeJumpAttack() {
        navAgent.Stop();
        damageDone = false;
        soundManager.MeleeGuyJumpAttack();
        thisAnimation.CrossFade(jumpAttackAnimation.name, 0.1f);
        currentAction = AttackingInAir;
        lastActionTimer.Reset();
    }

    public virtual void AttackingInAir() {
        // Pushes the bot forward 5 units per second; damage lands at 70% of the clip, and at its
        // end the reach returns to the calm 1.2.
        navAgent.Move(transform.forward * 5 * Time.deltaTime);
        RotateToTarget();
        if (!damageDone && lastActionTimer.Seconds() > thisAnimation[jumpAttackAnimation.name].length * 0.7f) {
            HurtTarget ();
            damageDone = true;
        } else if (lastActionTimer.Seconds() > thisAnimation[jumpAttackAnimation.name].length) {
            navAgent.Resume();
            Follow();
            attackDistance = 1.2f;
        }
    }
      public override void MakeSimpleAttack() {
        // Resets the reach to calm distance, so the rage reach lasts only until the next simple
        // attack.
        attackDistance = 1.2f;
        if (navAgent.enabled)
            navAgent.Stop();
        damageDone = false;
        int animRandom = UnityEngine.Random.Range(0, attackAnimations.Length);

        soundManager.MeleeGuyAttack(0);
        thisAnimation.CrossFade(attackAnimations[animRandom].name, 0.1f);
        currentAction = MakingSimpleAttack;
        lastActionTimer.Reset();
    }

    public override IEnumerator BackStab(Transform shooter) {
        // Redirects to FrontStab, then returns an empty enumerator that ends at once when run as a
        // coroutine.
        StartCoroutine(FrontStab(shooter));
        return new object[0].GetEnumerator();
    }

    public override IEnumerator FrontStab(Transform shooter) {
        if (!mainDamageRec.dead) {
            currentAction = Wait;
            if (navAgent.enabled)
                navAgent.Stop();
            navAgent.enabled = false;
            thisAnimation.CrossFade(frontStabAnimation.name, 0.2f);
            // Uses Invoke rather than waiting inside the coroutine, so a kill's CancelInvoke in
            // KillMain drops the pending recovery.
            Invoke("EndStab", thisAnimation[frontStabAnimation.name].length * 0.9f);
        }
        return new object[0].GetEnumerator();
    }

    /// <summary>
    /// Re-enables the agent disabled by FrontStab and fades the stab clip so locomotion shows
    /// again.
    /// </summary>
    public virtual void EndStab() {
        thisAnimation.Blend(frontStabAnimation.name, 0.0f, 0.3f);
        navAgent.enabled = true;
        navAgent.Resume();
        ReviveAnimations();
        Follow();
    }

}
