/*
 * A boss enemy driven by a per-frame delegate state machine: each Update copies the NavMeshAgent
 * velocity, blends walk and run clips from it, calls whatever method currentAction points to, and
 * pushes the health fraction to the boss bar. From Idle it walks to a random patrol point after
 * first turning toward the path, switches to running pursuit when FoundEnemyToPursuit succeeds,
 * and attacks once within reach. It rests when pursuit finds energy below zero. Every state entry
 * resets the one shared lastActionTimer, and later states measure their durations against it.
 * Damage, stab and Kill arrive as Unity messages, and LateUpdate turns the head toward headTarget
 * over the animated pose.
 */
using System;
using Boo.Lang.Runtime;

[Serializable]
public class Michrutka : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Clip set that AddCustomAnimations registers under fixed names; the state methods play clips
    /// only by those names.
    /// </summary>
    public McAnimations standartAnimations;

    [NonSerialized]
    public UnityEngine.Animation ani;

    [NonSerialized]
    public UnityEngine.Vector3 horizontalVelocity;

    [NonSerialized]
    public UnityEngine.AI.NavMeshAgent navAgent;

    public float walkSpeed;

    public float runSpeed;

    /// <summary>
    /// State method called once per Update; each state switches states by reassigning this
    /// delegate.
    /// </summary>
    public System.Action currentAction;

    /// <summary>
    /// State that TurningToPath hands control to once the turn toward the path finishes.
    /// </summary>
    public System.Action nextAction;

    [NonSerialized]
    public bool patrolAutoSearch;

    [NonSerialized]
    public UnityEngine.GameObject patrolPoints;

    [NonSerialized]
    public Timer lastActionTimer;

    /// <summary>
    /// How long IdlingProcess and WalkAroundProcess wait before switching. Idle does not set it, so
    /// idle time reuses the last value from WalkAround (4–6) or StartPursuit (5–10).
    /// </summary>
    [NonSerialized]
    public float actionTime;

    [NonSerialized]
    public UnityEngine.Transform targetObject;

    /// <summary>
    /// Passed straight to AIHelper.FoundEnemy; changing it changes what the search picks up.
    /// </summary>
    [NonSerialized]
    public int enemies;

    [NonSerialized]
    public UnityEngine.AI.NavMeshPath path;

    [NonSerialized]
    public UnityEngine.Vector3 nextPoint;

    [NonSerialized]
    public UnityEngine.Vector3 destinationPosition;

    [NonSerialized]
    public UnityEngine.Quaternion lastRotation;

    [NonSerialized]
    public float completeTurnTime;

    [NonSerialized]
    public float turnToPathSpeed;

    [NonSerialized]
    public UnityEngine.Quaternion lookRot;

    [NonSerialized]
    public int randomAni;

    [UnityEngine.HideInInspector]
    public bool damageDone;

    [NonSerialized]
    public int damage;

    /// <summary>
    /// Drained by running and attacking; ContinuePursuit goes to RegainEnergy once it drops below
    /// zero.
    /// </summary>
    public float energy;

    [NonSerialized]
    public float energyToRun;

    [NonSerialized]
    public float energyToHit;

    [NonSerialized]
    public float defaultHealth;

    [NonSerialized]
    public float health;

    [NonSerialized]
    public UnityEngine.GameObject bloodSplash;

    public UnityEngine.Sprite bossImage;

    public string bossNameCode;

    public UnityEngine.GameObject cutscene;

    public UnityEngine.Transform head;

    public UnityEngine.Transform headTarget;

    [NonSerialized]
    public UnityEngine.Quaternion lastHeadRotation;

    [NonSerialized]
    public float headAngle;

    public AISoundManager soundMngr;

    public UnityEngine.AnimationCurve stepSoundSync;

    public UnityEngine.AudioClip backstabSound;

    /// <summary>
    /// Defaults set before Unity applies serialized data, so walkSpeed, runSpeed, energy and other
    /// serialized fields can be overridden in the inspector while the NonSerialized ones keep these
    /// values. currentAction starts as IdlingProcess so the delegate is never null before Start.
    /// </summary>
    public Michrutka()
    {
        this.walkSpeed = 1f;
        this.runSpeed = 3f;
        this.currentAction = this.IdlingProcess;
        this.nextAction = this.IdlingProcess;
        this.patrolAutoSearch = true;
        this.actionTime = 5f;
        this.enemies = 256;
        this.completeTurnTime = 1f;
        this.turnToPathSpeed = 10f;
        this.damage = 50;
        this.energy = 100f;
        this.energyToRun = 5f;
        this.energyToHit = 15f;
        this.defaultHealth = 100f;
        this.health = 100f;
    }

    public virtual void Awake()
    {
        // Caches components that nearly every state method uses; Start and Update depend on these
        // being set first.
        this.ani = this.GetComponent<UnityEngine.Animation>();
        this.navAgent = this.GetComponent<UnityEngine.AI.NavMeshAgent>();
        this.lastActionTimer = new Timer();
        this.path = new UnityEngine.AI.NavMeshPath();
        this.bloodSplash = (UnityEngine.GameObject)UnityEngine.Resources.Load("Prefabs/Particles/BloodOrigin");
        this.soundMngr = this.GetComponent<AISoundManager>();
    }

    public virtual void Start()
    {
        // Overwrites the code with its translated string, so the field holds display text from
        // here on.
        this.bossNameCode = LevelControl.gameGui.GetMenuTranslatedString(this.bossNameCode);
        LevelControl.gameGui.SetBossHealthBar(this.bossImage, this.bossNameCode);
        // The clips must be registered before Idle and the first FreeAni, which play them by name;
        // patrol points must exist before the first WalkAround.
        this.AddCustomAnimations();
        this.SetPatrolPoints();
        this.Idle();
    }

    public virtual void Update()
    {
        // The velocity is read before FreeAni so the locomotion blend matches this frame's agent
        // motion.
        this.horizontalVelocity = this.navAgent.velocity;
        this.FreeAni();
        this.currentAction();
        // Reports health as a fraction, e.g. 70 of 100 gives 0.7.
        LevelControl.gameGui.UpdateBossHealth(this.health / this.defaultHealth);
    }

    public virtual void AddCustomAnimations()
    {
        this.ani.AddClip(this.standartAnimations.stayAni, "Stay");
        this.ani.AddClip(this.standartAnimations.walkAni, "Walk");
        this.ani.AddClip(this.standartAnimations.runAni, "Run");
        this.ani.AddClip(this.standartAnimations.turnLeftAni, "TurnL");
        this.ani.AddClip(this.standartAnimations.turnRightAni, "TurnR");
        this.ani.AddClip(this.standartAnimations.backStabAni, "BackStab");
        this.ani.AddClip(this.standartAnimations.frontStabAni, "FrontStab");
        this.ani.AddClip(this.standartAnimations.tiredAni, "Tired");
        this.ani.AddClip(this.standartAnimations.attackAnimation01, "Attack0");
        this.ani.AddClip(this.standartAnimations.attackAnimation02, "Attack1");
        this.ani.AddClip(this.standartAnimations.attackAnimation03, "Attack2");
        // Higher layers take weight first, so Run on layer 2 overrides Walk on layer 1. Tired (30)
        // and the stab reactions (20) override the locomotion blending that FreeAni keeps doing
        // every frame. The Attack clips keep their default layer.
        this.ani["Stay"].layer = 0;
        this.ani["Run"].layer = 2;
        this.ani["Walk"].layer = 1;
        this.ani["TurnL"].layer = 1;
        this.ani["TurnR"].layer = 1;
        this.ani["Tired"].layer = 30;
        this.ani["BackStab"].layer = 20;
        this.ani["FrontStab"].layer = 20;
        this.ani.Play("Stay");
    }

    public virtual void FreeAni()
    {
        var forwardAngle = UnityEngine.Vector3.Angle(this.horizontalVelocity, this.transform.forward);
        var rightAngle = UnityEngine.Vector3.Angle(this.horizontalVelocity, this.transform.right);
        // With the default walkSpeed of 1, speeds above 1.1 use Run. At 1.5 the Run clip plays at
        // 1.5/3*1.5 = 0.75 speed with blend weight 1.5/3 = 0.5. At 3 it plays at speed 1.5 with
        // weight 1.
        if (this.horizontalVelocity.magnitude > this.walkSpeed + 0.1f)
        {
            this.ani["Run"].speed = this.horizontalVelocity.magnitude / this.runSpeed * 1.5f;
            this.ani.Blend("Run", this.horizontalVelocity.magnitude * (1 / this.runSpeed), 0.2f);
            if (this.soundMngr)
            {
                this.soundMngr.autoplaySteps = true;
                // Step timing is sampled from stepSoundSync at the current speed; volume scales as
                // speed/6, e.g. 3 gives 0.5.
                this.soundMngr.stepDelay = this.stepSoundSync.Evaluate(this.horizontalVelocity.magnitude);
                this.soundMngr.volumeChange = this.horizontalVelocity.magnitude / 6;
            }
        }
        else
        {
            // Between 0.1 and the run threshold the Walk clip plays at full weight, with its
            // playback speed proportional to velocity. Below 0.1 both clips fade out and step
            // sounds stop.
            if (this.horizontalVelocity.magnitude > 0.1f)
            {
                this.ani["Walk"].speed = this.horizontalVelocity.magnitude / this.walkSpeed;
                this.ani.Blend("Walk", 1, 0.2f);
                this.ani.Blend("Run", 0, 0.2f);
                if (this.soundMngr)
                {
                    this.soundMngr.autoplaySteps = true;
                    this.soundMngr.stepDelay = this.stepSoundSync.Evaluate(this.horizontalVelocity.magnitude);
                    this.soundMngr.volumeChange = this.horizontalVelocity.magnitude / 6;
                }
            }
            else
            {
                if (this.soundMngr) this.soundMngr.autoplaySteps = false;
                this.ani.Blend("Run", 0, 0.2f);
                this.ani.Blend("Walk", 0, 0.2f);
            }
        }
    }

    /// <summary>
    /// No-op state set by Kill; Update still runs FreeAni but the boss takes no further decisions.
    /// </summary>
    public virtual void Wait()
    {
    }

    public virtual void Idle()
    {
        this.lastRotation = this.transform.rotation;
        this.navAgent.enabled = true;
        // Clearing the path stops the agent's movement while idling.
        this.navAgent.ResetPath();
        this.lastActionTimer.Reset();
        this.currentAction = this.IdlingProcess;
        this.navAgent.speed = this.walkSpeed;
    }

    public virtual void IdlingProcess()
    {
        // Enemy search comes first every frame, so a target found at any moment cuts the idle
        // short.
        if (this.FoundEnemyToPursuit()) this.StartPursuit();
        else
        {
            if (this.lastActionTimer.Seconds() > this.actionTime) this.WalkAround();
        }
    }

    public virtual void WalkAround()
    {
        this.lastActionTimer.Reset();
        this.navAgent.enabled = true;
        this.navAgent.speed = this.walkSpeed;
        // Picks a random child of the group chosen by SetPatrolPoints; this needs at least one
        // child.
        this.targetObject = this.patrolPoints.transform.GetChild(
            UnityEngine.Random.Range(0, this.patrolPoints.transform.childCount)
        );
        this.destinationPosition = this.targetObject.position;
        // SetTurningData sets currentAction to TurningToPath, and nextAction is then filled in.
        // The turn finishes on a later frame and resets the timer, so the 4–6 s walk time counts
        // from the end of the turn.
        this.SetTurningData();
        this.nextAction = this.WalkAroundProcess;
        this.SetRandomActionTime(4, 6);
    }

    public virtual void WalkAroundProcess()
    {
        if (this.FoundEnemyToPursuit()) this.StartPursuit();
        else
        {
            if (this.lastActionTimer.Seconds() > this.actionTime) this.Idle();
        }
    }

    public virtual void StartPursuit()
    {
        // Resume and Navigate only act on an enabled agent.
        if (this.navAgent.enabled) this.navAgent.Resume();
        this.navAgent.speed = this.runSpeed;
        this.SetRandomActionTime(5, 10);
        this.Navigate(this.destinationPosition);
        this.currentAction = this.Pursuiting;
    }

    public virtual void ContinuePursuit()
    {
        // Called each frame of pursuit and after every attack. Energy below zero sends the boss to
        // rest, and an enabled agent gets its destination refreshed to the target's latest
        // position. With the agent disabled and energy left, currentAction is left as it was.
        if (this.energy < 0) this.RegainEnergy();
        else
        {
            if (this.navAgent.enabled)
            {
                this.navAgent.Resume();
                this.Navigate(this.destinationPosition);
                this.currentAction = this.Pursuiting;
            }
        }
    }

    public virtual void Pursuiting()
    {
        // Drains energyToRun per second, e.g. 5 per second takes a full 100 to zero in about 20 s
        // of running.
        this.SpendEnergy(this.energyToRun);
        // Arrival is checked against the target's live position, and the attack starts from there.
        // Otherwise losing the enemy drops the boss back to patrolling.
        if (AIHelper.ArrivedAtPosition(this.transform.position, this.targetObject.position, 2)) this.MakeSimpleAttack(); else
        {
            if (this.FoundEnemyToPursuit()) this.ContinuePursuit();
            else this.WalkAround();
        }
    }

    public virtual void RegainEnergy()
    {
        this.ReleaseHeadTarget();
        if (this.navAgent.enabled) this.navAgent.Stop();
        // The Tired clip restarts from its beginning. Energy refills at once; the rest only lasts
        // half the clip's length, measured in Regeneration.
        this.ani["Tired"].normalizedTime = 0;
        this.ani.CrossFade("Tired", 0.5f);
        this.energy = 100;
        this.lastActionTimer.Reset();
        this.currentAction = this.Regeneration;
    }

    public virtual void Regeneration()
    {
        if (this.lastActionTimer.Seconds() > this.ani["Tired"].length * 0.5f)
        {
            this.ani.Blend("Tired", 0, 0.3f);
            this.Idle();
        }
    }

    public virtual void MakeSimpleAttack()
    {
        // Each attack costs energyToHit up front, so a string of attacks can push energy below
        // zero and force a rest in the next ContinuePursuit.
        this.energy -= this.energyToHit;
        if (this.navAgent.enabled) this.navAgent.Stop();
        this.damageDone = false;
        // Integer Random.Range excludes the upper bound, giving 0, 1 or 2, which map to the clip
        // names "Attack0" to "Attack2".
        this.randomAni = UnityEngine.Random.Range(0, 3);
        this.ani.CrossFade(RuntimeServices.op_Addition("Attack", this.randomAni), 0.2f);
        this.currentAction = this.MakingSimpleAttack;
        this.lastActionTimer.Reset();
    }

    public virtual void MakingSimpleAttack()
    {
        this.ReleaseHeadTarget();
        this.RotateToTarget();
        // Damage is applied once at 30% of the clip, e.g. 0.36 s into a 1.2 s clip. Pursuit
        // resumes when the clip's full length has passed.
        if (!this.damageDone && this.lastActionTimer.Seconds() > this.ani[
            RuntimeServices.op_Addition("Attack", this.randomAni)
        ].length * 0.3f)
        {
            this.HurtTarget();
            this.damageDone = true;
        }
        else
        {
            if (this.lastActionTimer.Seconds() > this.ani[
                RuntimeServices.op_Addition("Attack", this.randomAni)
            ].length) this.ContinuePursuit();
        }
    }

    public virtual void HurtTarget()
    {
        // The distance is rechecked when the blow lands, so a target that moved beyond 3 units
        // since the attack began takes no damage.
        if (UnityEngine.Vector3.Distance(this.transform.position, this.targetObject.position) < 3)
        {
            this.soundMngr.MeleeHit();
            DamageParams damageParams = new DamageParams(
                this.transform,
                this.targetObject.position + new UnityEngine.Vector3(0, 1.5f, 0),
                50,
                this.damage);
            this.targetObject.SendMessage("GetDamage", damageParams);
        }
    }

    public virtual void GenerateBlood()
    {
        UnityEngine.GameObject theBloodSplash = UnityEngine.GameObject.Instantiate(
            this.bloodSplash,
            this.transform.position + new UnityEngine.Vector3(0, 1.2f, 0),
            UnityEngine.Quaternion.identity
        );
        // The splash effect is spawned 1.2 units above the boss and destroyed after one second.
        UnityEngine.GameObject.Destroy(theBloodSplash, 1);
    }

    public virtual void Navigate(UnityEngine.Vector3 pos)
    {
        if (this.navAgent.enabled) this.navAgent.SetDestination(pos);
    }

    public virtual void SetTurningData()
    {
        // The agent's path is cleared here and only set again in TurningToPath, so the boss stands
        // still while it turns.
        this.navAgent.ResetPath();
        if (UnityEngine.AI.NavMesh.CalculatePath(this.transform.position, this.destinationPosition, -1, this.path))
        {
            // corners[0] is the start point, so corners[1] is the first point to face. With a
            // single corner the boss faces its own start, and a failed path falls back to facing
            // the destination directly.
            if (this.path.corners.Length > 1) this.nextPoint = this.path.corners[1]; else
            {
                this.nextPoint = this.path.corners[0];
                UnityEngine.Debug.LogWarning(RuntimeServices.op_Addition(
                    this.name,
                    " path is too short"));
            }
        }
        else
        {
            this.nextPoint = this.destinationPosition;
            UnityEngine.Debug.LogWarning(RuntimeServices.op_Addition(
                this.name,
                " can't calculate the path from this position"));
        }
        this.lastActionTimer.Reset();
        var forwardAngle = this.GetYAngle(this.transform.forward, this.nextPoint - this.transform.position);
        var rightAngle = this.GetYAngle(this.transform.right, this.nextPoint - this.transform.position);
        // A turn clip plays only for turns over 20°. A right-vector angle under 90° means the
        // point lies on the boss's right.
        if (forwardAngle > 20)
        {
            if (rightAngle < 90) this.ani.CrossFade("TurnR", 0.2f); else this.ani.CrossFade("TurnL", 0.2f);
        }
        // Turn time scales with the angle, e.g. 90° with completeTurnTime 1 gives 0.5 s. At 0°
        // TurnedToPath is true on the first check.
        this.turnToPathSpeed = forwardAngle / 180 * this.completeTurnTime;
        this.lastRotation = this.transform.rotation;
        this.currentAction = this.TurningToPath;
    }

    public virtual float GetYAngle(UnityEngine.Vector3 from, UnityEngine.Vector3 to)
    {
        // Both vectors are flattened onto the XZ plane, so height differences are ignored and the
        // result is an unsigned angle from 0 to 180.
        var flatFrom = new UnityEngine.Vector3(from.x, 0, from.z);
        var flatTo = new UnityEngine.Vector3(to.x, 0, to.z);
        return UnityEngine.Vector3.Angle(flatFrom, flatTo);
    }

    public virtual void TurningToPath()
    {
        if (this.TurnedToPath())
        {
            this.navAgent.SetPath(this.path);
            this.lastActionTimer.Reset();
            this.currentAction = this.nextAction;
        }
    }

    public virtual bool TurnedToPath()
    {
        if (this.lastActionTimer.Seconds() < this.turnToPathSpeed)
        {
            // Slerps from the rotation saved at the turn's start by elapsed/turnToPathSpeed, then
            // copies only the yaw so pitch and roll stay as they were. The division only happens
            // while the elapsed time is below turnToPathSpeed.
            this.lookRot.SetLookRotation(this.nextPoint - this.transform.position);
            this.lookRot = UnityEngine.Quaternion.Slerp(
                this.lastRotation,
                this.lookRot,
                this.lastActionTimer.Seconds() / this.turnToPathSpeed);
            var rotation = this.transform.rotation;
            var euler = rotation.eulerAngles;
            euler.y = this.lookRot.eulerAngles.y;
            rotation.eulerAngles = euler;
            this.transform.rotation = rotation;
            return false;
        }
        return true;
    }

    public virtual bool RotateToTarget()
    {
        if (this.targetObject)
        {
            UnityEngine.Quaternion lookRotation = new UnityEngine.Quaternion();
            lookRotation.SetLookRotation(this.targetObject.position - this.transform.position);
            // The fixed factor deltaTime*5 moves a fraction of the remaining angle each frame, so
            // the boss eases toward the target. Only the yaw is applied.
            lookRotation = UnityEngine.Quaternion.Slerp(
                this.transform.rotation,
                lookRotation,
                UnityEngine.Time.deltaTime * 5);
            var rotation = this.transform.rotation;
            var euler = rotation.eulerAngles;
            euler.y = lookRotation.eulerAngles.y;
            rotation.eulerAngles = euler;
            this.transform.rotation = rotation;
        }
        return false;
    }

    public virtual bool FoundEnemyToPursuit()
    {
        if (AIHelper.FoundEnemy(this.transform, 20, 360, this.enemies, "Swat"))
        {
            // On success, reads the transform AIHelper exposes in enemy, stores its position as
            // the pursuit destination and points the head at it.
            this.targetObject = AIHelper.enemy;
            this.destinationPosition = this.targetObject.position;
            this.HeadStartPointTo(this.targetObject);
            return true;
        }
        return false;
    }

    public virtual void SetRandomActionTime(float from, float to)
    {
        // The float overload of Random.Range is used, so any value between the bounds can result.
        this.actionTime = UnityEngine.Random.Range(from, to);
    }

    public virtual void SpendEnergy(float amount)
    {
        this.energy -= amount * UnityEngine.Time.deltaTime;
    }

    public virtual void FSReaction()
    {
        this.RotateToTarget();
        // Faces the stabber while the FrontStab clip plays, then returns to Idle after its full
        // length.
        if (this.lastActionTimer.Seconds() > this.ani["FrontStab"].length) this.Idle();
    }

    public virtual void BSReaction()
    {
        if (this.lastActionTimer.Seconds() > this.ani["BackStab"].length) this.Idle();
    }

    /// <summary>
    /// Damage from the body parts' DamageRecievers. The last hit sends Kill, which BossSettings
    /// hears too.
    /// </summary>
    public virtual void GetDamage(DamageParams damageParams)
    {
        // The guard ignores hits after death, so Kill is sent once. E.g. 100 health takes four
        // hits of 30 to reach -20 and trigger it.
        if (this.health <= 0) return;
        this.health -= damageParams.damage;
        // SendMessage reaches every component on this GameObject that has a Kill method, this one
        // included.
        if (this.health <= 0) this.SendMessage("Kill");
        else this.GetHit(damageParams.shootSource);
    }

    public virtual void GetHit(UnityEngine.Transform shooter)
    {
        this.GenerateBlood();
    }

    public virtual void FrontStab(UnityEngine.Transform shooter)
    {
        // Only the front stab retargets the stabber, which FSReaction then turns to face; a back
        // stab keeps the current target.
        this.targetObject = shooter;
        this.StabReaction("FrontStab", this.FSReaction, null);
    }

    public virtual void BackStab(UnityEngine.Transform shooter)
    {
        this.StabReaction("BackStab", this.BSReaction, this.backstabSound);
    }

    /// <summary>
    /// A stab does not take health: the boss bleeds, plays the reaction clip and waits it out in
    /// FSReaction or BSReaction.
    /// </summary>
    public virtual void StabReaction(string clip, System.Action reaction, UnityEngine.AudioClip sound)
    {
        // A dead boss ignores stabs. The reaction state is passed in and waits out its clip's
        // length using the timer reset here.
        if (this.health <= 0) return;
        if (sound) this.soundMngr.audioSrc.PlayOneShot(sound);
        this.ReleaseHeadTarget();
        if (this.navAgent.enabled) this.navAgent.Stop();
        this.ani.CrossFade(clip, 0.1f);
        this.GenerateBlood();
        this.lastActionTimer.Reset();
        this.currentAction = reaction;
    }

    public virtual void Kill()
    {
        this.ReleaseHeadTarget();
        this.soundMngr.audioSrc.Stop();
        LevelControl.gameGui.HideBossHealthBar();
        // The cutscene is started by name through Invoke two seconds later, so renaming
        // CallCutscene breaks it.
        this.currentAction = this.Wait;
        this.Invoke("CallCutscene", 2);
    }

    public virtual void CallCutscene()
    {
        this.cutscene.SendMessage("StartCutsceneActions");
    }

    public virtual void HeadStartPointTo(UnityEngine.Transform target)
    {
        this.headTarget = target;
        // The current head pose is stored as the starting point for the smoothing in LateUpdate.
        this.lastHeadRotation = this.head.rotation;
    }

    public virtual void ReleaseHeadTarget()
    {
        this.headTarget = null;
    }

    public virtual void LateUpdate()
    {
        // This runs after animation has posed the head, so the rotation set here overrides the
        // animated head each frame.
        if (this.headTarget)
        {
            this.headAngle = UnityEngine.Vector3.Angle(this.headTarget.position - this.head.position, this.transform.forward);
            // Within 70° of forward, the head lerps toward a point 1.2 units above the target's
            // origin, with a fixed -90° roll about z. Outside that cone it eases back toward the
            // animated pose.
            if (this.headAngle < 70)
            {
                UnityEngine.Quaternion lookRot = UnityEngine.Quaternion.LookRotation(this
                    .headTarget.position + new UnityEngine.Vector3(0, 1.2f, 0) - this.head.position
                );
                lookRot *= UnityEngine.Quaternion.Euler(0, 0, -90);
                this.head.rotation = UnityEngine.Quaternion.Lerp(
                    this.lastHeadRotation,
                    lookRot,
                    UnityEngine.Time.deltaTime * 20);
            }
            else this.head.rotation = UnityEngine.Quaternion.Lerp(
                this.lastHeadRotation,
                this.head.rotation,
                UnityEngine.Time.deltaTime * 10);
            // Storing the result each frame makes the next frame's lerp start from the pose shown,
            // not the freshly animated one.
            this.lastHeadRotation = this.head.rotation;
        }
    }

    public virtual void SetPatrolPoints()
    {
        var currentPoint = LevelControl.currentPatrolPoints.transform;
        // With no children patrolPoints stays null, and WalkAround then cannot pick a point.
        if (currentPoint.childCount == 0) UnityEngine.Debug.LogWarning("Patrol points have no childs"); else
        {
            var nearestGroup = currentPoint.GetChild(0);
            // Linear search for the child group nearest the boss; the chosen group's children are
            // the points WalkAround picks from.
            for (int i = 0; i < currentPoint.childCount; i++)
            {
                var distToBest = UnityEngine.Vector3.Distance(this.transform.position, nearestGroup.position);
                var distToChild = UnityEngine.Vector3.Distance(this.transform.position, currentPoint.GetChild(i).position);
                if (distToChild < distToBest) nearestGroup = currentPoint.GetChild(i);
            }
            this.patrolPoints = nearestGroup.gameObject;
        }
    }

    public virtual void Main()
    {
    }
}
