/*
 * Melee variant that adds a jump attack when its target is beyond 1.5 units. Otherwise it uses the
 * base simple attack.
 */
using System;
using UnityEngine;
using UnityEngine.AI;

[Serializable] 
public class ArenaMelee : ArenaBot {
      [Header("Melee Guy Specials")]
    public AnimationClip jumpAttackAnimation;
    
    public override void LegacyAwake() {
        if (jumpAttackAnimation) {
            thisAnimation.AddClip(jumpAttackAnimation, jumpAttackAnimation.name);
            thisAnimation[jumpAttackAnimation.name].layer = 10;
        }
    }

      public override void BotAttack() {
        // Within attackDistance but farther than 1.5 units, the jump closes the gap.
        if (Vector3.Distance(thisTransform.position, targetObject.position) > 1.5f)
            MakeJumpAttack();
        else
            base.MakeSimpleAttack();
    }

    public virtual void MakeJumpAttack() {
        navAgent.Stop();
        damageDone = false;
        soundManager.MeleeGuyJumpAttack();
        thisAnimation.CrossFade(jumpAttackAnimation.name, 0.1f);
        currentAction = AttackingInAir;
        lastMoveTimer.Reset();
    }


    public virtual void AttackingInAir() {
        // Drifts forward at 3 units per second and times the jump with lastMoveTimer; damage lands
        // at 70% of the clip.
        navAgent.Move(transform.forward * 3 * Time.deltaTime);
        RotateToTarget();
        if (!damageDone && lastMoveTimer.Seconds() > thisAnimation[jumpAttackAnimation.name].length * 0.7f) {
            HurtTarget ();
            damageDone = true;
        } else if (lastMoveTimer.Seconds() > thisAnimation[jumpAttackAnimation.name].length) {
            navAgent.Resume();
            Follow();
        }
    }

}
