/*
 * Drives a bombing enemy as a state machine of parameterless delegates. Update invokes
 * currentAction every frame while the damage receiver is not dead, and each state method either
 * keeps running or assigns the next delegate. Idle waits a random time, then WalkAround turns the
 * bomber on the spot through TurningToPath before handing over to nextAction. Seeing an enemy,
 * hearing a panic sound or being hit leads to StartPursuit, and Pursuiting calls Explode once the
 * target is within 2 units. lastActionTimer is the clock for every state, while
 * WalkAnimationController blends the walk and run clips from the agent's velocity regardless of
 * state.
 */
using UnityEngine;

[System.Serializable]
public class SquareHeadBomber : MonoBehaviour {
	public AnimationClip walkAnimation;
	public AnimationClip runAnimation;
	public AnimationClip stayAnimation;
	public AnimationClip soundReaction;
	public AnimationClip hit;
	public AnimationClip[] turns;
	public AnimationClip meeleeDeath;

	[System.NonSerialized]
	public Transform spine;
	[System.NonSerialized]
	public Transform thisTransform;
	[HideInInspector]
	public Transform blobShadow;
	[System.NonSerialized]
	public Animation thisAnimation;

	/// <summary>
	/// Signature every state method shares; currentAction is the running state and nextAction is
	/// the state TurningToPath switches to once the turn finishes.
	/// </summary>
	public delegate void AIAction();

	public AIAction currentAction;
	public AIAction nextAction;

	[System.NonSerialized]
	public Timer lastActionTimer;
	[System.NonSerialized]
	public float actionTime = 5f;
	[System.NonSerialized]
	public bool patrolAutoSearch = true;
	[System.NonSerialized]
	public GameObject patrolPoints;
	[System.NonSerialized]
	public Transform targetObject;

	[HideInInspector]
	public int enemies = 8448;
	[HideInInspector]
	public bool completelyCalm = true;

	[System.NonSerialized]
	public UnityEngine.AI.NavMeshAgent navAgent;
	[System.NonSerialized]
	public UnityEngine.AI.NavMeshPath path;
	[System.NonSerialized]
	public Vector3 nextPoint;
	[System.NonSerialized]
	public Vector3 destinationPosition;
	[System.NonSerialized]
	public Quaternion lastRotation;

	[System.NonSerialized]
	public float completeTurnTime = 1f;
	[System.NonSerialized]
	public float turnToPathSpeed = 10.0f;

	[System.NonSerialized]
	public Quaternion lookRot;

	[HideInInspector]
	public bool damageDone;
	[System.NonSerialized]
	public int damage = 5;

	[HideInInspector]
	public int level = 512;
	[System.NonSerialized]
	public int viewDistance = 20;

	public Transform lightObj;
	public float explosionRadius = 5f;
	public GameObject explosionParticles;
	[System.NonSerialized]
	public int layer = 6400;
	[System.NonSerialized]
	public float explosionFalloff = 1.5f;
	public bool alreadyExplode;

	[System.NonSerialized]
	public float runSpeed = 4.0f;
	[System.NonSerialized]
	public float walkSpeed = 1f;
	[System.NonSerialized]
	public Vector3 horizontalVelocity;

	public MainDamageReciever mainDamageRec;

	public AudioSource audioSrc;
	public AudioClip[] reactionSounds;
	public AudioClip[] getHitSounds;
	public AudioClip[] deathSounds;

	public bool enemyMustRun;
	public bool enemyMustWait;

	/// <summary>
	/// Both delegates get a state so Update has something to invoke before Start runs Idle.
	/// </summary>
	public SquareHeadBomber () {
		currentAction = IdlingProcess;
		nextAction = IdlingProcess;
	}

	public virtual void Awake() {
		explosionParticles = (UnityEngine.GameObject) UnityEngine.Resources.Load ("Prefabs/Particles/BomberExplosion");
		lightObj = transform.Find ("Light");
		thisAnimation = GetComponent<Animation> ();
		thisTransform = GetComponent<Transform> ();
		audioSrc = GetComponent<AudioSource> ();
		mainDamageRec = GetComponent<MainDamageReciever> ();
		lastActionTimer = new Timer ();
		navAgent = GetComponent<UnityEngine.AI.NavMeshAgent> ();
		blobShadow = transform.Find ("metarig/BlobShadowProjector");
		path = new UnityEngine.AI.NavMeshPath ();
		// A per-bomber walk speed between 0.8 and 1.2, so bombers walk at different paces.
		walkSpeed = Random.Range (0.8f, 1.2f);
		runSpeed = 6.0f;
		// SetPatrolPoints reads thisTransform.position, so it must come after thisTransform is
		// assigned.
		SetPatrolPoints ();
	}

	public virtual void makeEnemyRun() {
		enemyMustRun = true;
	}

	public virtual void makeEnemyWait() {
		enemyMustWait = true;
	}

	public virtual void Start () {
		// Clips must be added before Idle, which cross-fades stayAnimation by name.
		AssignAnimations ();
		Idle ();
	}
	
	public virtual void Update () {
		// States stop when dead, but the animation controller below still runs every frame.
		if(!mainDamageRec.dead) currentAction.Invoke ();
		WalkAnimationController ();
	}

	/// <summary>
	/// Each clip goes on its own Animation layer, where higher layers take precedence: death 10,
	/// hit 6, reaction 4, run 2, walk 1, idle and turns 0. completeTurnTime ends up as the length
	/// of the last clip in turns.
	/// </summary>
	public virtual void AssignAnimations () {
		spine = transform.Find ("metarig/hips/spine");

		thisAnimation.AddClip (walkAnimation, walkAnimation.name);
		thisAnimation[walkAnimation.name].layer = 1;
		
		thisAnimation.AddClip (runAnimation, runAnimation.name);
		thisAnimation[runAnimation.name].layer = 2;
				
		thisAnimation.AddClip (meeleeDeath, meeleeDeath.name);
		thisAnimation[meeleeDeath.name].layer = 10;
		
		thisAnimation.AddClip (stayAnimation, stayAnimation.name);
		thisAnimation[stayAnimation.name].layer = 0;
		
		thisAnimation.AddClip (soundReaction, soundReaction.name);
		thisAnimation[soundReaction.name].layer = 4;
		
		thisAnimation.AddClip (hit, hit.name);
		thisAnimation[hit.name].layer = 6;

		for (int i = 0; i < turns.Length; i++) {
			thisAnimation.AddClip (turns[i], turns[i].name);
			thisAnimation[turns[i].name].layer = 0;
			completeTurnTime = thisAnimation[turns[i].name].length;
		}
	}
	
	/// <summary>
	/// Empty state: assigning it to currentAction freezes the bomber until another call replaces
	/// the delegate.
	/// </summary>
	public virtual void Wait () {
	}

	/// <summary>
	/// States
	/// </summary>
	public virtual void Idle () {
		completelyCalm = true;
		
		navAgent.enabled = true;
		navAgent.ResetPath ();

		thisAnimation.CrossFade (stayAnimation.name, 0.5f);
		
		lastActionTimer.Reset ();
		SetRandomActionTime (2, 5);
		
		currentAction = IdlingProcess;
		
		navAgent.speed = walkSpeed;
	}
	
	public virtual void IdlingProcess () {
		// Waits still until a sound or a hit wakes it.
		if (enemyMustWait) {
			enemyMustWait = false;
			currentAction = Wait;
			return;
		}
		if (enemyMustRun) {
			enemyMustRun = false;
			// There is no return after a forced run, so the enemy check below still runs and may
			// call StartPursuit again with a seen target.
			targetObject = GameObject.Find("Player").transform;
			destinationPosition = targetObject.position;
			StartPursuit ();
		}
		if (FoundEnemy ()) {
			StartPursuit ();
		} else if (!(lastActionTimer.Seconds () <= actionTime)) WalkAround ();
	}
	
	public virtual void WalkAround () {
		if (!(patrolPoints)) SetPatrolPoints ();

		lastActionTimer.Reset ();
		
		navAgent.enabled = true;
		
		// Random.Range with ints excludes the maximum, so any child index from 0 to childCount - 1
		// can be picked.
		targetObject = patrolPoints.transform.GetChild (Random.Range (0, patrolPoints.transform.childCount));
		destinationPosition = targetObject.position;
		SetTurningData ();
		
		currentAction = TurningToPath;
		nextAction = WalkAroundProcess;
		
		SetRandomActionTime (4, 6);
	}
	
	/// <summary>
	/// Returns to Idle when actionTime runs out, even if the patrol point was not reached.
	/// </summary>
	public virtual void WalkAroundProcess () {
		if (FoundEnemy ()) {
			StartPursuit ();
		} else if (!(lastActionTimer.Seconds () <= actionTime)) Idle ();
	}
	
	public virtual void HearSound (SoundParemeters @params) {
		if (mainDamageRec.dead) return;

		// Sounds from its own transform are ignored, and the sound must have a panicForce of at
		// least 1 to confuse the bomber.
		if (@params.source != thisTransform && completelyCalm) {
			if (!(@params.panicForce >= 1)) return;
			GetConfused ();
		}
	}
	
	/// <summary>
	/// Confusion pursues destinationPosition after the reaction clip ends; that field still holds
	/// the last target or patrol position, not the sound's source.
	/// </summary>
	public virtual void GetConfused () {
		completelyCalm = false;
		
		if (navAgent.enabled) navAgent.Stop ();

		thisAnimation.CrossFade (soundReaction.name, 0.1f);
		
		lastActionTimer.Reset ();
		
		currentAction = Confusion;

		audioSrc.PlayOneShot (reactionSounds [Random.Range (0, reactionSounds.Length)]);
	}
	
	public virtual void Confusion () {
		if (!(lastActionTimer.Seconds () <= soundReaction.length)) StartPursuit ();
	}
	
	public virtual void BackStab (Transform shooter) {
		StartCoroutine (FrontStab (shooter));
	}

	
	/// <summary>
	/// Freezes the state and disables the agent, plays the death clip, and after 70% of its length
	/// kills through the receiver and fades the clip's weight to 0 over 0.2 s.
	/// </summary>
	public virtual System.Collections.IEnumerator FrontStab (Transform shooter) {
		if(!mainDamageRec.dead) {
			currentAction = Wait;
			if(navAgent.enabled) navAgent.Stop ();
			navAgent.enabled = false;
			thisAnimation.CrossFade(meeleeDeath.name);
			yield return new WaitForSeconds(thisAnimation[meeleeDeath.name].length * 0.7f);
			
			thisAnimation.Stop();
			mainDamageRec.Kill ();
			mainDamageRec.GenerateBlood();
			thisAnimation.Blend(meeleeDeath.name, 0.0f, 0.2f);
		}
	}
	
	public virtual void GetHit (Transform shooter) {
		if (mainDamageRec.dead) return;
		// The reset makes GettingHit wait the full hit clip length before StartPursuit.
		lastActionTimer.Reset();
		completelyCalm = false;
		currentAction = GettingHit;
		
		if (navAgent.enabled) navAgent.Stop ();
		
		thisAnimation.CrossFade(hit.name, 0.05f);
		audioSrc.PlayOneShot (getHitSounds [Random.Range (0, getHitSounds.Length)]);
	}
	
	public virtual void GettingHit () {
		if (!(lastActionTimer.Seconds () <= hit.length)) StartPursuit ();
	}
	
	/// <summary>
	/// The timer is not reset here, so the pursuit limit counts from the previous reset: after a
	/// hit clip of 1 s and an actionTime of 7, about 6 s of pursuit remain.
	/// </summary>
	public virtual void StartPursuit () {
		if(navAgent.enabled) navAgent.Resume();
		navAgent.speed = runSpeed;
		
		SetRandomActionTime (5, 10);
		
		Navigate (destinationPosition);
		
		currentAction = Pursuiting;
	}
	
	public virtual void ContinuePursuit () {
		if (navAgent.enabled) navAgent.Resume ();
		
		Navigate (destinationPosition);
		
		currentAction = Pursuiting;
	}
	
	/// <summary>
	/// Once the time limit is reached it goes back to Idle; otherwise it searches again within 15
	/// units, explodes when within 2 units of a found target, and else re-paths to it. With no
	/// enemy found, the agent keeps its last destination.
	/// </summary>
	public virtual void Pursuiting () {
		if (!(lastActionTimer.Seconds () <= actionTime)) {
			Idle ();
		} else if (FoundEnemyToPursuit ()) if (AIHelper.ArrivedAtPosition(thisTransform.position, targetObject.position, 2)) MakeSimpleAttack (); else ContinuePursuit ();	
	}
	
	public virtual void MakeSimpleAttack () {
		if(navAgent.enabled) navAgent.Stop ();
		
		Explode ();
	}
	
	public virtual void HurtTarget () {
		// Damages only within 2 units, aiming at a point 1.5 above the target's position.
		if (!(Vector3.Distance(thisTransform.position, targetObject.position) >= 2)) {
		  DamageParams damageParams = new DamageParams(thisTransform, targetObject.position + new Vector3(0, 1.5f, 0), 50, damage);
		  targetObject.SendMessage ("GetDamage", damageParams);
		}
	}
	
	public virtual void Navigate (Vector3 pos) {
		if (navAgent.enabled) navAgent.SetDestination (pos);
	}
	
	public virtual void SetTurningData () {
		navAgent.ResetPath ();

		// Area mask -1 allows all NavMesh areas; corners[0] is the start, so corners[1] is the
		// first point to face.
		if (UnityEngine.AI.NavMesh.CalculatePath (thisTransform.position, destinationPosition, -1, path)) {
			if(path.corners.Length > 1) nextPoint = path.corners[1];
			else {
				nextPoint = path.corners[0];
				Debug.LogWarning (name + " path is too short");
			}
		} else {
			nextPoint = destinationPosition;
			Debug.LogWarning (name + " can't calculate the path from this position");
		}
		
		lastActionTimer.Reset ();

		float yAngle = GetYAngle (thisTransform.forward, nextPoint - thisTransform.position);
		float yAngleR = GetYAngle (thisTransform.right, nextPoint - thisTransform.position);

		// Turns only when the target is more than 20 degrees off forward; an angle to the right
		// vector under 90 means the target is on the right, which selects turns[1].
		if (!(yAngle <= 20f)) {
			if (!(yAngleR >= 90f)) thisAnimation.CrossFade (turns[1].name, 0.2f);
			else thisAnimation.CrossFade (turns[0].name, 0.2f);
		}
	
		// This is a duration, not a speed: with a yAngle of 90 and a completeTurnTime of 1.2 the
		// turn lasts 0.6 s.
		turnToPathSpeed = yAngle / 180 * completeTurnTime;
		lastRotation = thisTransform.rotation;
	}
	
	/// <summary>
	/// Angle on the XZ plane only, from 0 to 180 degrees, so height differences are ignored.
	/// </summary>
	public virtual float GetYAngle (Vector3 from, Vector3 to) {
		Vector3 flatFrom = new Vector3(from.x, 0, from.z);
		Vector3 flatTo = new Vector3(to.x, 0, to.z);
		return Vector3.Angle(flatFrom, flatTo);
	}
	
	/// <summary>
	/// After the turn, the agent is given the precomputed path, and the timer reset starts the next
	/// state's time limit after turning.
	/// </summary>
	public virtual void TurningToPath () {
		if (TurnedToPath ()) {
			navAgent.SetPath (path);
			lastActionTimer.Reset ();
			currentAction = nextAction;
		}
	}
	
	public virtual bool TurnedToPath () {
		// Interpolates from lastRotation with t = elapsed / duration and applies only the yaw. A
		// duration of 0 (already facing) passes immediately, since 0 >= 0.
		if (!(lastActionTimer.Seconds () >= turnToPathSpeed)) {
			lookRot.SetLookRotation (nextPoint - thisTransform.position);
			lookRot = Quaternion.Slerp (lastRotation, lookRot, lastActionTimer.Seconds() / turnToPathSpeed);
			
			Quaternion rotation = thisTransform.rotation;
			Vector3 eulerAngles = rotation.eulerAngles;
			eulerAngles.y = lookRot.eulerAngles.y;
			rotation.eulerAngles = eulerAngles;
			thisTransform.rotation = rotation;
			return false;
		}
		
		return true;
	}
	
	public virtual void SetRandomActionTime (float from, float to) {
		// The float overload of Random.Range includes both ends.
		actionTime = Random.Range (from, to);
	}
	
	/// <summary>
	/// Example with runSpeed 6 and walkSpeed 1: at velocity 3 the run clip plays at speed and
	/// weight 0.5; at velocity 0.8 the walk clip plays at 0.8 / 1 * 1.5 = 1.2 and run fades out;
	/// below 0.1 both fade out.
	/// </summary>
	public virtual void WalkAnimationController () {
		horizontalVelocity = navAgent.velocity;
		
		if (!(horizontalVelocity.magnitude <= walkSpeed + 0.1f)) {
			thisAnimation[runAnimation.name].speed = horizontalVelocity.magnitude / runSpeed;
			thisAnimation.Blend(runAnimation.name, horizontalVelocity.magnitude * (1 / runSpeed), 0.2f);
		} else if (!(horizontalVelocity.magnitude <= 0.1f)) {
			thisAnimation[walkAnimation.name].speed = horizontalVelocity.magnitude / walkSpeed * 1.5f;
			thisAnimation.Blend(walkAnimation.name, 1f, 0.5f);
			thisAnimation.Blend(runAnimation.name, 0f, 0.2f);
		} else {
			thisAnimation.Blend(runAnimation.name, 0f, 0.2f);
			thisAnimation.Blend(walkAnimation.name, 0f, 0.4f);
		}
	}
	
	/// <summary>
	/// Searches a 15 unit radius with the bomber's own tag; on success it copies AIHelper.enemy
	/// into the target fields.
	/// </summary>
	public virtual bool FoundEnemyToPursuit () {
		if (AIHelper.FindRandomEnemyInRadius(thisTransform, 15, enemies, tag)) {
			targetObject = AIHelper.enemy;
			destinationPosition = targetObject.position;
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Freezes the bomber, disables the agent, hides the shadow and alerts listeners within 4
	/// units. patrolPoints is cleared so that a revive picks the group again.
	/// </summary>
	public virtual void KillMain () {
		if (!mainDamageRec.dead) {
			audioSrc.Stop ();

			audioSrc.PlayOneShot (deathSounds [Random.Range (0, deathSounds.Length)]);
			
			currentAction = Wait;
			
			navAgent.enabled = false;
			
			blobShadow.gameObject.SetActive (false);
			
			LoudSphere (4f);
			
			patrolPoints = null;
		}
	}
	
	/// <summary>
	/// Re-adds the clips, picks the nearest patrol group and a random point in it, and clears
	/// alreadyExplode before idling.
	/// </summary>
	public virtual void MainRevive () {
		AssignAnimations ();
		mainDamageRec.Revive ();
		
		SetPatrolPoints ();
		targetObject = patrolPoints.transform.GetChild (Random.Range (0, patrolPoints.transform.childCount));

		blobShadow.gameObject.SetActive (true);
		
		alreadyExplode = false;
		
		Idle ();
	}
	
	public virtual void LoudSphere (float loudRadius) {
		// panicForce 1 meets HearSound's threshold, so calm listeners become confused.
		SoundParemeters soundParams = new SoundParemeters(thisTransform, 1);
		// Only colliders on layer 13 hear; receivers without HearSound are skipped because of
		// DontRequireReceiver.
		int hearingMask = (1 << 13);

		Collider[] hearers = Physics.OverlapSphere (thisTransform.position, loudRadius, hearingMask);
		foreach(Collider hearer in hearers){
			hearer.SendMessage ("HearSound", soundParams, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// Yaw-only turn toward the target, moving a Time.deltaTime * 5 fraction of the way each frame;
	/// the result is false in every case.
	/// </summary>
	public virtual bool RotateToTarget () {
		if (targetObject) {
			Quaternion lookRot = new Quaternion();
			lookRot.SetLookRotation (targetObject.position - thisTransform.position);
			lookRot = Quaternion.Slerp (thisTransform.rotation, lookRot, Time.deltaTime * 5);
			Quaternion rotation = thisTransform.rotation;
			Vector3 eulerAngles = rotation.eulerAngles;
			eulerAngles.y = lookRot.eulerAngles.y;
			rotation.eulerAngles = eulerAngles;
			thisTransform.rotation = rotation;
		}
		return false;
	}
	
	/// <summary>
	/// Picks the child of the level's patrol root that is nearest to the bomber; that child's own
	/// children are the points WalkAround chooses from.
	/// </summary>
	public virtual void SetPatrolPoints () {
		Transform points = LevelControl.currentPatrolPoints.transform;
		
		if (points.childCount == 0) Debug.LogWarning ("Patrol points have no childs"); else {
			Transform childPoint = points.GetChild (0);

			for (int i = 0; i < points.childCount; i++) {
				float distToBest = Vector3.Distance(thisTransform.position, childPoint.position);
				float distToChild = Vector3.Distance(thisTransform.position, points.GetChild(i).position);

				// The comparison is strict, so on a tie the earlier child is kept.
				if (!(distToChild >= distToBest)) childPoint = points.GetChild(i);
			}

			patrolPoints = childPoint.gameObject;
		}
	}
	
	public virtual bool FoundEnemy () {
		// Uses viewDistance 20, the value 90 and the tag "Swat" in AIHelper's check, then copies
		// AIHelper.enemy like FoundEnemyToPursuit does.
		if (AIHelper.FoundEnemy(thisTransform, viewDistance, 90, enemies, "Swat")) {
			targetObject = AIHelper.enemy;
			destinationPosition = targetObject.position;
			return true;
		}
		return false;
	}
	
	public virtual void Explode () {
		lightObj.gameObject.SetActive (true);
		// The light flashes for 0.1 s through LightOff.
		Invoke ("LightOff", 0.1f);
		
		LoudSphere (5);
		
		UnityEngine.GameObject blast = Instantiate (explosionParticles, transform.position, Quaternion.identity) as UnityEngine.GameObject;
		Destroy(blast, 2);

		Collider[] mayAffected = Physics.OverlapSphere(transform.position, explosionRadius, layer);
		foreach(Collider affected in mayAffected) {
			float distance = Vector3.Distance(affected.transform.position, transform.position);

			// Force is 10 / distance and damage is 120 / (distance * explosionFalloff): at
			// distance 4 that gives force 2.5 and damage 20.
			affected.SendMessage ("GetDamage", new DamageParams(transform, affected.transform.position, 10 / distance, 120 / (distance * explosionFalloff)), SendMessageOptions.DontRequireReceiver);
		}
		
		alreadyExplode = true;
	}
	
	public virtual void LightOff () {
		lightObj.gameObject.SetActive (false);
	}
	
	public virtual void Main () {
	}
}
