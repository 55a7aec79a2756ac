/*
 * Drives an arena enemy through a small state machine: Update calls whichever method
 * `currentAction` points to (Wait, Following, GettingHit, MakingSimpleAttack), then drives the
 * walk/run animation blend from the NavMeshAgent velocity. Awake gathers components and registers
 * animation clips, and Start acquires the player as target and begins following. Hits, stabs and
 * kills replace `currentAction` and stop or disable the agent, and `Follow` restores the chase.
 * Subclasses hook in through the virtual Legacy methods and by overriding the attack and stab
 * methods. Kills credit experience and notify `ArenaWaveGenerator`.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Read by the stab coroutines once their animation finishes: the listed side kills the bot, any
/// other side resumes following, and NoKills never kills.
/// </summary>
public enum StabReactions {
    BothSides,
    FrontOnly,
    BackOnly,
    NoKills
}

[Serializable] 
public class ArenaBot :MonoBehaviour {
    [Header("Animations")]
    public AnimationClip stayAnimation;
    public AnimationClip walkAnimation;
    public AnimationClip runAnimation;
    public AnimationClip[] getHitAnimations;
    public AnimationClip[] attackAnimations;
    public AnimationClip frontStabAnimation;
    public AnimationClip backStabAnimation;
    public AnimationCurve stepSoundSync ;

    [NonSerialized] 
    public Animation thisAnimation;
    [NonSerialized] 
    public Vector3 horizontalVelocity;

    [HideInInspector] 
    public MainDamageReciever mainDamageRec;
    [HideInInspector] 
    public NavMeshAgent navAgent;
    [HideInInspector] 
    public UbotWeapon weaponScript;
    [NonSerialized] 
    public AISoundManager soundManager;
    [NonSerialized] 
    public System.Action currentAction;
    [HideInInspector] 
    public Timer lastMoveTimer;
    [NonSerialized] 
    public Transform thisTransform;
    [HideInInspector] 
    public int enemies = (1 << 13) | (1 << 8);
    [HideInInspector] 
    public int level = 1 << 9;
    [NonSerialized] 
    public Timer searchTimer;

    [Header("Bot settings")]
    public StabReactions stabReaction = StabReactions.BothSides;
    public float runSpeed = 4f;
    public float animationSpeedcorrection = 1f;
    public float runAnimationSpeedcorrection = 1f;
    public float walkSpeed = 1f;
    public float viewDistance = 10f;
    public float attackDistance = 1f;
    public int damage = 5;
    [NonSerialized] 
    public bool damageDone;
    [NonSerialized] 
    public Timer lastActionTimer;
    [NonSerialized] 
    public Transform targetObject;
    [NonSerialized] 
    public Transform playerObject;

    [Header("Experience")]
    public float expCost = 10;

    public int cacheCost = 5;
    /// <summary>
    /// Multiplies both credit and experience in KillMain, then resets to 1, so any bonus applies to
    /// one kill only.
    /// </summary>
    public float mult = 1;

    public ArenaBot() {
        currentAction = Wait;
    }
    
    /// <summary>
    /// setBotUp must run before Follow, because Follow reads targetObject.position, which
    /// FindTarget assigns.
    /// </summary>
    void Start() {
        setBotUp();
        LegacyStart();
        Follow();
    }

    void Update() {
        // Runs before the animation and step-sound updates, so a state change made here is
        // reflected in the same frame.
        currentAction();
        WalkAnimationController();
        BotIsInvisible();
        LegacyUpdate();
    }

    void Awake() {
        // Runs before LegacyAwake so that subclasses can add their own clips to the already
        // fetched Animation component; AssignOwnVariables creates the timers that Follow resets in
        // Start.
        AssignAnimations();
        AssignOwnVariables();
        LegacyAwake();
    }

    public virtual void LegacyAwake() { }

    public virtual void LegacyStart() { }

    public virtual void LegacyUpdate() { }

    public virtual void AssignAnimations() {
        thisAnimation = GetComponent<Animation>();

        if (stayAnimation) { 
            thisAnimation.AddClip(stayAnimation, stayAnimation.name);
            // The idle clip is crossfaded at once and acts as the base pose the higher layers
            // blend over.
            thisAnimation.CrossFade(stayAnimation.name);
        }
        if (walkAnimation) {
            thisAnimation.AddClip(walkAnimation, walkAnimation.name);
            // Walk sits on layer 2 and run on layer 1; WalkAnimationController sets their weights
            // each frame.
            thisAnimation[walkAnimation.name].layer = 2;
        }
        if (runAnimation) {
            thisAnimation.AddClip(runAnimation, runAnimation.name);
            thisAnimation[runAnimation.name].layer = 1;
        }
        if (frontStabAnimation) {
            thisAnimation.AddClip(frontStabAnimation, frontStabAnimation.name);
            // Stab clips go on layer 20, above walk and run, so they override locomotion until
            // ReviveAnimations fades them out.
            thisAnimation[frontStabAnimation.name].layer = 20;
        }
        if (backStabAnimation) {
            thisAnimation.AddClip(backStabAnimation, backStabAnimation.name);
            thisAnimation[backStabAnimation.name].layer = 20;
        }

        if (getHitAnimations.Length > 0) {
            for(int i = 0; i < getHitAnimations.Length; i++) {
                thisAnimation.AddClip(getHitAnimations[i], getHitAnimations[i].name);
                thisAnimation[getHitAnimations[i].name].layer = 40;
                // Hit clips use layer 40 in additive mode, so a flinch plays on top of whatever
                // motion is running instead of replacing it.
                thisAnimation[getHitAnimations[i].name].blendMode = AnimationBlendMode.Additive;
            }
        }

        if (attackAnimations.Length > 0)
            for(int i = 0; i < attackAnimations.Length; i++)
                thisAnimation.AddClip(attackAnimations[i], attackAnimations[i].name);
    }

    public virtual void AssignOwnVariables() {
        weaponScript = GetComponent<UbotWeapon>();
        mainDamageRec = GetComponent<MainDamageReciever>();
        navAgent = GetComponent<NavMeshAgent>();
        soundManager = GetComponent<AISoundManager>();
        thisTransform = GetComponent<Transform>();

        searchTimer = new Timer();
        lastActionTimer = new Timer();
    }

    /// <summary>
    /// Chooses run, walk or idle from the agent speed. Example with walkSpeed 1 and runSpeed 4: at
    /// speed 3 (above 1.1) run weight is 3/4 = 0.75 and run playback speed 0.75 × correction; at
    /// speed 0.8 walk plays at 0.8/1 × 1.5 = 1.2 × correction; at 0.1 or below both fade out and
    /// step sounds stop.
    /// </summary>
    public virtual void WalkAnimationController() {
        horizontalVelocity = navAgent.velocity;
        float angle = Vector3.Angle(horizontalVelocity, transform.forward);
        float angleSide = Vector3.Angle(horizontalVelocity, transform.right);

        if(horizontalVelocity.magnitude > walkSpeed + 0.1f) {
            thisAnimation[runAnimation.name].speed = horizontalVelocity.magnitude / runSpeed * runAnimationSpeedcorrection;
            thisAnimation.Blend(runAnimation.name, horizontalVelocity.magnitude * ( 1 / runSpeed), 0.2f);
            thisAnimation.Blend(walkAnimation.name, 0, 0.4f);
            if (soundManager) {
                soundManager.autoplaySteps = true;
                // The step interval comes from the curve at the current speed, and volume scales
                // with speed, so speed 3 gives 0.5.
                soundManager.stepDelay = stepSoundSync.Evaluate(horizontalVelocity.magnitude);
                soundManager.volumeChange = horizontalVelocity.magnitude / 6;
            }
        } else if(horizontalVelocity.magnitude > 0.1f) {
            thisAnimation[walkAnimation.name].speed = horizontalVelocity.magnitude / walkSpeed * 1.5f * animationSpeedcorrection;
            thisAnimation.Blend(walkAnimation.name, 1, 0.5f);
            thisAnimation.Blend(runAnimation.name, 0, 0.2f);
            if (soundManager) {
                soundManager.autoplaySteps = true;
                soundManager.stepDelay = stepSoundSync.Evaluate(horizontalVelocity.magnitude);
                soundManager.volumeChange = horizontalVelocity.magnitude / 6;
            }
        } else {
            if (soundManager) soundManager.autoplaySteps = false;
            thisAnimation.Blend(runAnimation.name, 0, 0.2f);
            thisAnimation.Blend(walkAnimation.name, 0, 0.4f);
        }
    }

    /// <summary>
    /// Coroutine. The agent is stopped and disabled so the bot stays in place during the clip;
    /// blood appears at 50% of the clip and the kill-or-resume decision comes at 90%.
    /// </summary>
    public virtual IEnumerator BackStab(Transform shooter) {
        if (!mainDamageRec.dead) {
            currentAction = Wait;
            if (navAgent.enabled)
                navAgent.Stop();
            navAgent.enabled = false;
            thisAnimation.CrossFade(backStabAnimation.name, 0.2f);
            yield return (new WaitForSeconds(thisAnimation[backStabAnimation.name].length * 0.5f));
            mainDamageRec.GenerateBlood();
            yield return (new WaitForSeconds(thisAnimation[backStabAnimation.name].length * 0.4f));
            // On the kill path the agent stays disabled. On the other path it is re-enabled and
            // the chase restarts.
            if (stabReaction == StabReactions.BothSides || stabReaction == StabReactions.BackOnly) {
                thisAnimation.Stop();
                mainDamageRec.Kill();
                ReviveAnimations();
            } else {
                navAgent.enabled = true;
                navAgent.Resume();
                ReviveAnimations();
                Follow();
            }
        }
    }

    /// <summary>
    /// Same flow as BackStab, but with one wait to 90% of the clip, and blood is generated only
    /// when the stab kills.
    /// </summary>
    public virtual IEnumerator FrontStab(Transform shooter) {
        if (!mainDamageRec.dead) {
            currentAction = Wait;
            if (navAgent.enabled)
                navAgent.Stop();
            navAgent.enabled = false;
            thisAnimation.CrossFade(frontStabAnimation.name, 0.2f);
            yield return (new WaitForSeconds(thisAnimation[frontStabAnimation.name].length * 0.9f));
            if (stabReaction == StabReactions.BothSides || stabReaction == StabReactions.FrontOnly) {
                thisAnimation.Stop();
                mainDamageRec.Kill();
                mainDamageRec.GenerateBlood();
                ReviveAnimations();
            } else {
                navAgent.enabled = true;
                navAgent.Resume();
                ReviveAnimations();
                Follow();
            }
        }
    }

    /// <summary>
    /// Uses a fixed factor of 2 and ignores mult: expCost 10 and cacheCost 5 give 20 experience and
    /// 10 credit.
    /// </summary>
    public virtual void BloodyKill() {
        Cred cred = new Cred(cacheCost * 2);
        Exp.GainExp(Mathf.RoundToInt(expCost * 2), cred);
    }

    /// <summary>
    /// Has no effect once the receiver reports dead. Example: expCost 10 and mult 1.5 give
    /// RoundToInt(15) = 15 experience and credit 7.5. CancelInvoke drops any pending Invoke on this
    /// component, such as a subclass's delayed stab recovery.
    /// </summary>
    public virtual void KillMain() {
        if (!mainDamageRec.dead) {
            Cred cred = new Cred(cacheCost * mult);
            Exp.GainExp(Mathf.RoundToInt(expCost * mult), cred);
            soundManager.DieSound();
            currentAction = Wait;
            mult = 1;
            if (navAgent.isActiveAndEnabled)
                navAgent.Stop();
            navAgent.enabled = false;
            CancelInvoke();
            ArenaWaveGenerator.EnemyKilled();
        }
    }
    
    /// <summary>
    /// Registers the clips again, re-enables the agent that KillMain disabled, then picks up the
    /// target and restarts the chase.
    /// </summary>
    public virtual void MainRevive() {
        AssignAnimations();
        mainDamageRec.Revive();
        navAgent.enabled = true;
        FindTarget();
        Follow();
    }

    /// <summary>
    /// Needs at least one hit clip; Random.Range with ints excludes the upper bound, so the index
    /// is 0 to Length-1.
    /// </summary>
    public virtual void GetHit(Transform shooter) {
        if (!mainDamageRec.dead) {
            lastMoveTimer.Reset();
            currentAction = GettingHit;
            if (navAgent.enabled)
                navAgent.Stop();
            thisAnimation.CrossFade(getHitAnimations[(UnityEngine.Random.Range(0, getHitAnimations.Length))].name, 0.1f);
            soundManager.HitSound();
        }
    }

    public virtual void GettingHit() {
        // Always waits for the length of the first hit clip, whichever clip was actually played.
        if (lastMoveTimer.Seconds() > thisAnimation[getHitAnimations[0].name].length) {
            if (navAgent.enabled)
                navAgent.Resume();
            Follow();
        }
    }

    /// <summary>
    /// Fades both stab clips to zero weight so their layer 20 stops overriding locomotion.
    /// </summary>
    public virtual void ReviveAnimations() {
        thisAnimation.Blend(backStabAnimation.name, 0.0f, 0.2f );
        thisAnimation.Blend(frontStabAnimation.name, 0.0f, 0.2f );
    }

    public virtual void Wait() {
    }

    public virtual void setBotUp()
    {
        FindTarget();
        navAgent.speed = runSpeed;
    }

    /// <summary>
    /// Both fields point at the player; InStraightView may later swap targetObject for another
    /// detected enemy.
    /// </summary>
    public virtual void FindTarget()
    {
        targetObject = LevelControl.player.transform;
        playerObject = LevelControl.player.transform;
    }

    public virtual void FollowTarget()
    {
        // Skips repathing while the agent is disabled (after a stab or death); Resume undoes the
        // Stop issued by attacks and hits.
        if (navAgent.isActiveAndEnabled) {
            this.navAgent.Resume();
            this.navAgent.SetDestination(targetObject.position);
        }
    }

    /// <summary>
    /// Resets searchTimer, so Following reissues SetDestination about every 0.5 s and tracks a
    /// moving target.
    /// </summary>
    public virtual void Follow()
    {
        FollowTarget();
        currentAction = Following;
        searchTimer.Reset();
    }

    public virtual void Following()
    {
        // An attack needs both a detected enemy and one within attackDistance; otherwise the path
        // is only refreshed.
        if (InStraightView() && InAttackRadius())
            BotAttack();
        else if (searchTimer.Seconds() > 0.5f)
            Follow();
    }

    public virtual bool InStraightView() {
        // Searches within viewDistance using a 90 angle, the enemies mask and the "Swat" string.
        // On success the target becomes AIHelper.enemy; on failure it falls back to the player.
        if (AIHelper.FoundEnemy(thisTransform, viewDistance, 90, enemies, "Swat")) {
            if (AIHelper.enemy != targetObject)
                targetObject = AIHelper.enemy;
            return true;
        } else {
            FindTarget();
            return false;
        }
    }

    public virtual bool InAttackRadius() {
        return AIHelper.ArrivedAtPosition(thisTransform.position, targetObject.position, attackDistance);
    }

    public virtual void BotAttack() {
        MakeSimpleAttack();
    }

    public virtual void MakeSimpleAttack() {
        // The agent stops so the bot attacks in place; the state then moves to MakingSimpleAttack,
        // timed from lastActionTimer.
        if (navAgent.enabled)
            navAgent.Stop();
        damageDone = false;
        int attackIndex = UnityEngine.Random.Range(0, attackAnimations.Length);

        soundManager.MeleeGuyAttack(0);
        thisAnimation.CrossFade(attackAnimations[attackIndex].name, 0.2f);
        currentAction = MakingSimpleAttack;
        lastActionTimer.Reset();
    }

    public virtual void MakingSimpleAttack() {
        RotateToTarget();
        // Timing always uses the first attack clip's length. For a 1.2 s clip, damage lands once
        // after 0.6 s and the chase resumes after 1.2 s. The else-if keeps the damage frame from
        // also ending the attack.
        if (!damageDone && lastActionTimer.Seconds() > attackAnimations[0].length * 0.5f) {
            HurtTarget();
            damageDone = true;
        } else if (lastActionTimer.Seconds() > attackAnimations[0].length)
            Follow();
    }

    public virtual void HurtTarget() {
        // Damage applies only if the target is still within 2 units at that moment, whatever
        // attackDistance is. The message aims 1.5 units above the target's origin and raises no
        // error if the target has no GetDamage handler.
        if (Vector3.Distance(transform.position, targetObject.position) < 2) {
            soundManager.MeleeHit();
            DamageParams damageParams = new DamageParams(transform, targetObject.position + new Vector3(0, 1.5f, 0), 50, damage);
            targetObject.SendMessage("GetDamage", damageParams, SendMessageOptions.DontRequireReceiver);
        }
    }

    public virtual bool RotateToTarget() {
        if (targetObject) {
            Quaternion rotation = Quaternion.LookRotation(targetObject.position - transform.position);
            // Turns by a fraction of Time.deltaTime × 5 toward the target each frame. Only the yaw
            // is copied, so pitch and roll stay unchanged and the bot stays upright.
            rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * 5);
            float yValue = rotation.eulerAngles.y;
            Quaternion newRotation = transform.rotation;
            Vector3 newAngles = newRotation.eulerAngles;
            newAngles.y = yValue;
            newRotation.eulerAngles = newAngles;
            transform.rotation = newRotation;
        }
        // Returns false in every case.
        return false;
    }
    
    public virtual bool BotIsInvisible() {
        // Casts between points 1 unit above the bot and the player against the level mask. When
        // nothing blocks the line, step autoplay is switched off; because this runs after
        // WalkAnimationController, it overrides that frame's setting. Returns false in every case.
        if(!Physics.Linecast(thisTransform.position+ new Vector3(0, 1, 0), playerObject.position+ new Vector3(0, 1, 0), level)) {
            Debug.DrawLine(thisTransform.position + new Vector3(0, 1, 0), playerObject.position + new Vector3(0, 1, 0), Color.red);
            soundManager.autoplaySteps = false;
        }
        return false;
    }

    public virtual void TurnCollidersOff() {
        // GetComponentsInChildren also returns the root transform, so the root's own collider is
        // toggled too.
        var components = transform.GetComponentsInChildren(typeof(Transform));
        foreach (Transform child in components) {
            if (child.GetComponent<Collider>())
                child.GetComponent<Collider>().enabled = false;
        }
    }

    public virtual void TurnCollidersOn() {
        var components = transform.GetComponentsInChildren(typeof(Transform));
        foreach (Transform child in components) {
            if (child.GetComponent<Collider>())
                child.GetComponent<Collider>().enabled = true;
        }
    }

    public virtual void Main() { }
}
