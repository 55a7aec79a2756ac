/*
 * Drives a companion bot that stays near the player and attacks nearby enemies, using a per-frame
 * state machine. Update calls whatever method currentAction points to, then blends the locomotion
 * animations from the NavMeshAgent's velocity. Awake registers animation clips and caches
 * components, and Start finds the player and enters Idle. State methods switch behaviour by
 * reassigning currentAction, and subclasses plug in through LegacyAwake, LegacyStart, BotAttack
 * and the other virtual hooks. Targets come from AIHelper, and damage reaches hit objects through
 * the GetDamage message.
 */
using System;
using UnityEngine;

[Serializable]
public class SupportBot : MonoBehaviour
{
	[Header("Animations")]
	public AnimationClip stayAnimation;
	public AnimationClip walkAnimation;
	public AnimationClip runAnimation;
	public AnimationClip[] getHitAnimations;
	public AnimationClip[] attackAnimations;
	[NonSerialized]
	public Animation thisAnimation;
	[NonSerialized]
	public Vector3 horizontalVelocity;
	[HideInInspector]
	public MainDamageReciever mainDamageRec;
	[HideInInspector]
	public UnityEngine.AI.NavMeshAgent navAgent;
	[NonSerialized]
	public AISoundManager soundManager;
	/// <summary>
	/// Holds the state method that Update runs each frame; every transition works by reassigning
	/// it, and Wait is the do-nothing state used after death and during transitions.
	/// </summary>
	[NonSerialized]
	public Action currentAction;
	[HideInInspector]
	public int enemies = 8192;
	[HideInInspector]
	public int level = 512;
	[HideInInspector]
	public Timer lastMoveTimer;
	[NonSerialized]
	public Transform thisTransform;
	[NonSerialized]
	public Timer searchTimer;
	[Header("Bot settings")]
	public float walkSpeed = 1f;
	public float runSpeed = 4f;
	public float animationSpeedcorrection = 1f;
	public float runAnimationSpeedcorrection = 1f;
	public float viewDistance = 10f;
	public float attackDistance = 1f;
	[NonSerialized]
	public bool damageDone;
	[NonSerialized]
	public Timer lastActionTimer;
	[NonSerialized]
	public Transform followTarget;
	[NonSerialized]
	public float maxDistanceFromPlayer = 5.5f;
	[NonSerialized]
	public Transform targetObject;
	[Header("Attack")]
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
	public Transform spine;
	public Transform weapon;
	public AudioClip weaponSound;
	public AudioClip weaponReloadSound;
	public AudioSource sound;
	[NonSerialized]
	public float canShoot;
	public int damage = 5;
	public float disaccuracy = 0.5f;
	[NonSerialized]
	public float lastShotTime = -10;
	public float customFireRate = 0.7f;
	[NonSerialized]
	public Vector3[] directions;
	[NonSerialized]
	public int bulletsLeft = 2;
	
	/// <summary>
	/// Starting in Wait keeps currentAction non-null before Start sets it to Idling.
	/// </summary>
	public SupportBot () {
		currentAction = Wait;
	}
	
	public virtual void Wait () {}
	
	//Voids
	public virtual void Awake () {
		AssignAnimations();
		AssignOwnVariables();
		LegacyAwake();
	}
	
	/// <summary>
	/// setBotUp must run before Idle, because Idling reads followTarget every frame.
	/// </summary>
	public virtual void Start () {
		setBotUp();
		LegacyStart();
		Idle();
	}
	
	public virtual void LegacyAwake() {}
	public virtual void LegacyStart() {}
	public virtual void Update () {
		currentAction();
		WalkAnimationController();
	}
	
	/// <summary>
	/// Registers each assigned clip under its own name and gives it a layer: stay 0, run 1, walk 2,
	/// aim 5, shoot 6, reload 7 and hit reactions 40. In the legacy Animation component higher
	/// layers take weight first, so weapon poses and flinches override locomotion. Attack clips
	/// keep the default layer.
	/// </summary>
	public virtual void AssignAnimations () {
		thisAnimation = GetComponent<Animation>();
		if (stayAnimation) {
			thisAnimation.AddClip(stayAnimation, stayAnimation.name);
			thisAnimation[stayAnimation.name].layer = 0;
			thisAnimation.CrossFade(stayAnimation.name);
		}
		if (walkAnimation) {
			thisAnimation.AddClip(walkAnimation, walkAnimation.name);
			thisAnimation[walkAnimation.name].layer = 2;
		}
		if (runAnimation) {
			thisAnimation.AddClip(runAnimation, runAnimation.name);
			thisAnimation[runAnimation.name].layer = 1;
		}
		if (getHitAnimations.Length > 0) {
			for (int i = 0; i < getHitAnimations.Length; i++) {
				thisAnimation.AddClip(getHitAnimations[i], getHitAnimations[i].name);
				thisAnimation[getHitAnimations[i].name].layer = 40;
				// Additive blending layers the flinch on top of the current pose instead of
				// replacing it.
				thisAnimation[getHitAnimations[i].name].blendMode = AnimationBlendMode.Additive;
			}
		}
		if (attackAnimations.Length > 0) {
			for (int i = 0; i < attackAnimations.Length; i++) {
				thisAnimation.AddClip(attackAnimations[i], attackAnimations[i].name);
			}
		}
		if (aimAnimation) {
			thisAnimation.AddClip(aimAnimation, aimAnimation.name);
			thisAnimation[aimAnimation.name].layer = 5;
		}
		if (shootAnimation) {
			thisAnimation.AddClip(shootAnimation, shootAnimation.name);
			thisAnimation[shootAnimation.name].layer = 6;
		}
		if (reloadAnimation) {
			thisAnimation.AddClip(reloadAnimation, reloadAnimation.name);
			thisAnimation[reloadAnimation.name].layer = 7;
			// The mixing transform limits the reload clip to the spine and its children, so the
			// legs keep their locomotion while reloading.
			thisAnimation[reloadAnimation.name].AddMixingTransform(spine);
		}
	}
	
	/// <summary>
	/// The weapon transform needs children named Muzzle and Flash that carry a Renderer and a
	/// Light. The single-slot directions array means one ray per shot unless LegacyAwake replaces
	/// it.
	/// </summary>
	public virtual void AssignOwnVariables () {
		mainDamageRec = GetComponent<MainDamageReciever>();
		navAgent = GetComponent<UnityEngine.AI.NavMeshAgent>();
		soundManager = GetComponent<AISoundManager>();
		thisTransform = GetComponent<Transform>();
		searchTimer = new Timer();
		lastActionTimer = new Timer();
		this.directions = new Vector3[1];
		muzzle = weapon.Find("Muzzle");
		muzzleRenderer = muzzle.GetComponent<Renderer>();
		fleshLight = weapon.Find("Flash");
		flash = fleshLight.GetComponent<Light>();
		sound = GetComponent<AudioSource>();
	}
	
	/// <summary>
	/// Picks one of three bands by agent speed. Above walkSpeed + 0.1 it blends run in proportion
	/// to speed over runSpeed; above 0.2 it plays walk at full weight; otherwise it fades both out
	/// and stops footsteps. Example: at speed 0.8 with walkSpeed 1, walk playback is 0.8 × 1.5 =
	/// 1.2 times animationSpeedcorrection.
	/// </summary>
	public virtual void WalkAnimationController () {
		horizontalVelocity = navAgent.velocity;
		float angleV = Vector3.Angle(horizontalVelocity, transform.forward);
		float angleH = Vector3.Angle(horizontalVelocity, transform.right);
		// Example: walkSpeed 1 and runSpeed 4 at speed 3 gives run weight 0.75 and playback 0.75
		// times runAnimationSpeedcorrection.
		if (horizontalVelocity.magnitude > walkSpeed + 0.1f) {
			thisAnimation[runAnimation.name].speed = horizontalVelocity.magnitude / runSpeed * runAnimationSpeedcorrection;
			thisAnimation.Blend(runAnimation.name, horizontalVelocity.magnitude * (1 / runSpeed), 0.2f);
			thisAnimation.Blend(walkAnimation.name, 0, 0.4f);
			if (soundManager) soundManager.autoplaySteps = true;
		} else if (horizontalVelocity.magnitude > 0.2f) {
			thisAnimation[walkAnimation.name].speed = horizontalVelocity.magnitude / walkSpeed * 1.5f * animationSpeedcorrection;
			thisAnimation.Blend(walkAnimation.name, 1, 0.5f);
			thisAnimation.Blend(runAnimation.name, 0, 0.2f);
			if (soundManager) soundManager.autoplaySteps = true;
		} else {
			if (soundManager) soundManager.autoplaySteps = false;
			thisAnimation.Blend(runAnimation.name, 0, 0.2f);
			thisAnimation.Blend(walkAnimation.name, 0, 0.4f);
		}
	}
	
	public virtual void BackStab (Transform shooter) {}
	public virtual void FrontStab (Transform shooter) {}
	
	public virtual void BloodyKill () {}
	
	/// <summary>
	/// Acts only while the damage receiver is not marked dead. It parks the bot in Wait, stops and
	/// disables the agent, cancels pending invokes such as TurnLightOff, and destroys the object
	/// after 5 seconds.
	/// </summary>
	public virtual void KillMain () {
		if (!mainDamageRec.dead) {
			soundManager.DieSound();
			currentAction = Wait;
			if (navAgent.isActiveAndEnabled) navAgent.Stop();
			navAgent.enabled = false;
			CancelInvoke();
			Destroy(gameObject, 5);
		}
	}
	
	/// <summary>
	/// Re-enables the agent that KillMain disabled.
	/// </summary>
	public virtual void MainRevive () {
		navAgent.enabled = true;
	}
	
	public virtual void GetHit (Transform shooter) {
		if (mainDamageRec.dead) return;
		// Integer Random.Range excludes the upper bound, so any index from 0 to Length - 1 can be
		// picked.
		thisAnimation.CrossFade(getHitAnimations[UnityEngine.Random.Range(0, getHitAnimations.Length)].name, 0.1f);
		soundManager.HitSound();
	}
	
	public virtual void ReviveAnimations () {}
	
	//Logic
	public virtual void setBotUp () {
		FindFollowTarget();
		navAgent.speed = runSpeed;
	}
	public virtual void FindFollowTarget () {
		followTarget = LevelControl.player.transform;
	}
	/// <summary>
	/// Stops the agent and resets the search timer before entering Idling; FollowPlayerPos resumes
	/// the agent later.
	/// </summary>
	public virtual void Idle () {
		navAgent.Stop();
		searchTimer.Reset();
		currentAction = Idling;
	}
	public virtual void Idling () {
		// Both checks run every frame, so a bot that starts following can still begin an attack in
		// the same frame.
		if (Vector3.Distance(thisTransform.position, followTarget.position) > maxDistanceFromPlayer) FollowPlayerPos();
		// && short-circuits, so InAttackRadius runs only after InStraightView has set
		// targetObject.
		if (InStraightView() && InAttackRadius()) BotAttack();
	}
	/// <summary>
	/// Enables the agent first because KillMain may have disabled it. SetDestination is guarded
	/// because an agent on an inactive object can't take a destination.
	/// </summary>
	public virtual void FollowPlayerPos () {
		thisAnimation.Blend(aimAnimation.name, 0f, 0.3f);
		navAgent.enabled = true;
		searchTimer.Reset();
		if (navAgent.isActiveAndEnabled) {
			navAgent.Resume();
			navAgent.SetDestination(followTarget.position);
		} currentAction = FollowingPlayer;
	}
	/// <summary>
	/// Re-targets every frame so the path tracks a moving player, and drops back to Idle once
	/// AIHelper.ArrivedAtPosition reports the bot within 5 units.
	/// </summary>
	public virtual void FollowingPlayer () {
		navAgent.SetDestination(followTarget.position);
		if (AIHelper.ArrivedAtPosition(thisTransform.position, followTarget.position, 5)) Idle();
	}
	/// <summary>
	/// On success, copies the enemy found by that AIHelper call into targetObject; when nothing is
	/// found, targetObject keeps its previous value.
	/// </summary>
	public virtual bool InStraightView () {
		if (AIHelper.FoundBotEnemy(thisTransform, viewDistance, 180, enemies, "Gangster")) {
			if (AIHelper.enemy != targetObject) targetObject = AIHelper.enemy;
			return true;
		}
		return false;
	}
	public virtual bool InAttackRadius () {
		return AIHelper.ArrivedAtPosition(thisTransform.position, targetObject.position, attackDistance);
	}
	//Attacking
	public virtual void BotAttack () {
		MakeSimpleAttack();
	}
	public virtual void MakeSimpleAttack () {
	}
	public virtual void HurtTarget () {
		// Melee damage lands only within 2 units, and the hit point is placed 1.5 units above the
		// target's origin.
		if (Vector3.Distance(transform.position, targetObject.position) < 2) {
			soundManager.MeleeHit();
			DamageParams damageParams = new DamageParams(transform, targetObject.position + new Vector3(0, 1.5f, 0), 50, damage);
			targetObject.SendMessage("GetDamage", damageParams);
		}
	}
	/// <summary>
	/// Each frame it slerps Time.deltaTime × 5 of the remaining turn toward the target, about 8% at
	/// 60 fps. It then applies only the yaw, so the bot stays upright.
	/// </summary>
	public virtual bool RotateToTarget () {
		if (targetObject) {
			Quaternion rot = new Quaternion();
			rot.SetLookRotation(targetObject.position - transform.position);
			rot = Quaternion.Slerp(transform.rotation, rot, Time.deltaTime * 5);
			float yAngle = rot.eulerAngles.y;
			Quaternion newRotation = transform.rotation; Vector3 rotationToApply = newRotation.eulerAngles; rotationToApply.y = yAngle; newRotation.eulerAngles = rotationToApply; transform.rotation = newRotation;
		} return false;
	}
	/// <summary>
	/// Disables every collider on this object and its children, so Fire's raycasts, which start
	/// inside the bot, don't strike its own body; TurnCollidersOn enables them all again.
	/// </summary>
	public virtual void TurnCollidersOff () {
		Component[] components = transform.GetComponentsInChildren(typeof(Transform));
		foreach (Component child in components) if (child.GetComponent<Collider>()) child.GetComponent<Collider>().enabled = false;
	}
	public virtual void TurnCollidersOn () {
		Component[] components = transform.GetComponentsInChildren(typeof(Transform));
		foreach (Component child in components) if (child.GetComponent<Collider>()) child.GetComponent<Collider>().enabled = true;
	}
}
