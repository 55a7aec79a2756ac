/*
 * Drives one melee enemy as a state machine: every frame Update calls the method that
 * currentAction points at, then blends the walk and run clips to match the NavMeshAgent's
 * velocity. The enemy idles, walks to random waypoints under the nearest patrol group, and turns
 * toward each new path before moving. A loud enough sound or a hit sends it into a reaction, then
 * into pursuit of a target found through AIHelper, attacking when close. Every state shares
 * lastActionTimer and actionTime: each transition resets the timer or draws a random duration that
 * the next state compares against. Other objects drive it through HearSound, GetHit, BackStab,
 * KillMain, MainRevive and the one-shot flags set by makeEnemyRun and makeEnemyWait.
 */
using UnityEngine; using System; using UnityEngine.SceneManagement; using UnityEngine.UI; using System.Collections; using System.Collections.Generic;

[System.Serializable]
public class SquareHead : MonoBehaviour
{
	public AnimationClip walkAnimation;
	public AnimationClip runAnimation;
	public AnimationClip[] stayAnimations;
	public AnimationClip[] soundReactions;
	public AnimationClip[] attacks;
	public AnimationClip[] hits;
	public AnimationClip[] turns;
	public AnimationClip meeleeDeath;
	[NonSerialized] public Transform spine;
	[HideInInspector]
	public Transform blobShadow;
	[NonSerialized] public Animation thisAnimation;
	/// <summary>
	/// The state Update runs each frame. nextAction is the state that TurningToPath switches to
	/// once the turn is finished.
	/// </summary>
	public Action currentAction;
	public Action nextAction;
	[NonSerialized] public Timer lastActionTimer;
	/// <summary>
	/// Seconds the current idle, walk or pursuit state lasts, measured against lastActionTimer and
	/// redrawn by SetRandomActionTime on each transition.
	/// </summary>
	[NonSerialized] public float actionTime = 5.0f;
	[NonSerialized] public bool patrolAutoSearch = true;
	[NonSerialized] public GameObject patrolPoints;
	[NonSerialized] public Transform targetObject;
	[HideInInspector]
	public int enemies = 8448;
	[HideInInspector]
	public bool completelyCalm = true;
	[NonSerialized] public UnityEngine.AI.NavMeshAgent navAgent;
	[NonSerialized] public UnityEngine.AI.NavMeshPath path;
	[NonSerialized] public Vector3 nextPoint;
	[NonSerialized] public Vector3 destinationPosition;
	[NonSerialized] public Quaternion lastRotation;
	/// <summary>
	/// Overwritten in AssignAnimations with the length of the last turn clip, and used as the time
	/// a full 180 degree turn takes.
	/// </summary>
	[NonSerialized] public float completeTurnTime = 1.0f;
	/// <summary>
	/// Despite the name, this holds the turn's duration in seconds, as set by SetTurningData.
	/// </summary>
	[NonSerialized] public float turnToPathSpeed = 10;
	[NonSerialized] public Quaternion lookRot;
	[HideInInspector]
	public bool damageDone;
	[NonSerialized] public int damage = 5;
	[NonSerialized] public float runSpeed = 4.0f;
	[NonSerialized] public float walkSpeed = 1.0f;
	[NonSerialized] public Vector3 horizontalVelocity;
	public MainDamageReciever mainDamageRec;
	public AudioSource audioSrc;
	public AudioClip[] reactionSounds;
	public AudioClip[] getHitSounds;
	public AudioClip[] deathSounds;
	public AudioClip[] attackSounds;
	public AudioClip[] hitSounds;
	public bool enemyMustRun;
	public bool enemyMustWait;

	/// <summary>
	/// Starts in IdlingProcess, so Update has a valid state even before Start runs Idle.
	/// </summary>
	public SquareHead ()
	{
		currentAction = IdlingProcess;
		nextAction = IdlingProcess;
	}

	public virtual void Awake ()
	{
		thisAnimation = GetComponent<Animation>();
		audioSrc = GetComponent<AudioSource>();
		mainDamageRec = GetComponent<MainDamageReciever>();
		lastActionTimer = new Timer();
		navAgent = GetComponent<UnityEngine.AI.NavMeshAgent>();
		blobShadow = transform.Find("metarig/BlobShadowProjector");
		path = new UnityEngine.AI.NavMeshPath();
		SetPatrolPoints();
		// Each instance gets its own walk speed (0.8–1.2) and run speed (3.4–4.5), so groups do
		// not move in lockstep. WalkAnimationController scales clip playback by these same values.
		walkSpeed = UnityEngine.Random.Range(0.8f,1.2f);
		runSpeed = UnityEngine.Random.Range(3.4f,4.5f);
	}

	public virtual void makeEnemyRun ()
	{
		enemyMustRun = true;
	}

	public virtual void makeEnemyWait ()
	{
		enemyMustWait = true;
	}

	public virtual void Start ()
	{
		AssignAnimations();
		Idle();
	}

	public virtual void Update ()
	{
		currentAction();
		WalkAnimationController();
	}

	/// <summary>
	/// Registers every clip on the legacy Animation with a layer, where a higher layer overrides
	/// lower ones. Death (10) overrides hits (6), attacks (5), reactions (4), run (2), walk (1),
	/// and idle and turn clips (0). MainRevive calls this again after death.
	/// </summary>
	public virtual void AssignAnimations ()
	{
		spine = transform.Find("metarig/hips/spine");
		thisAnimation.AddClip(walkAnimation,walkAnimation.name);
		thisAnimation[walkAnimation.name].layer = 1;
		thisAnimation.AddClip(runAnimation,runAnimation.name);
		thisAnimation[runAnimation.name].layer = 2;
		thisAnimation.AddClip(meeleeDeath,meeleeDeath.name);
		thisAnimation[meeleeDeath.name].layer = 10;
		for (int i = 0; i < stayAnimations.Length; i++)
		{
			thisAnimation.AddClip(stayAnimations[i],stayAnimations[i].name);
			thisAnimation[stayAnimations[i].name].layer = 0;
		}
		for (int i = 0; i < soundReactions.Length; i++)
		{
			thisAnimation.AddClip(soundReactions[i],soundReactions[i].name);
			thisAnimation[soundReactions[i].name].layer = 4;
		}
		for (int i = 0; i < attacks.Length; i++)
		{
			thisAnimation.AddClip(attacks[i],attacks[i].name);
			thisAnimation[attacks[i].name].layer = 5;
		}
		for (int i = 0; i < hits.Length; i++)
		{
			thisAnimation.AddClip(hits[i],hits[i].name);
			thisAnimation[hits[i].name].layer = 6;
		}
		for (int i = 0; i < turns.Length; i++)
		{
			thisAnimation.AddClip(turns[i],turns[i].name);
			thisAnimation[turns[i].name].layer = 0;
			// Every pass overwrites the value, so only the last turn clip's length remains.
			completeTurnTime = thisAnimation[turns[i].name].length;
		}
	}

	/// <summary>
	/// Empty state: while currentAction is Wait, Update does nothing but animation blending, which
	/// holds the enemy until an outside call changes its state.
	/// </summary>
	public virtual void Wait ()
	{
	}

	/// <summary>
	/// Resets to a calm, inactive-tagged stance with the agent enabled and no path. It then picks a
	/// random idle clip and starts a 2–5 second wait before IdlingProcess sends the enemy walking.
	/// </summary>
	public virtual void Idle ()
	{
		completelyCalm = true;
		SwitchTag(false);
		navAgent.enabled = true;
		navAgent.ResetPath();
		thisAnimation.CrossFade(stayAnimations[UnityEngine.Random.Range(0, stayAnimations.Length)].name,0.5f);
		lastActionTimer.Reset();
		SetRandomActionTime(2,5);
		currentAction = IdlingProcess;
		navAgent.speed = walkSpeed;
	}

	public virtual void IdlingProcess ()
	{
		// A spawner's start order, taken once Start has run Idle: wait still until a sound or a hit,
		// or run at the player.
		if (enemyMustWait)
		{
			enemyMustWait = false;
			currentAction = Wait;
			return;
		}
		if (enemyMustRun)
		{
			enemyMustRun = false;
			targetObject = GameObject.Find("Player").transform;
			destinationPosition = targetObject.position;
			StartPursuit();
			Navigate(destinationPosition);
			return;
		}
		// Only after the wait drawn in Idle has passed.
		if (lastActionTimer.Seconds() > actionTime)
		{
			WalkAround();
		}
	}

	/// <summary>
	/// Picks a random child of the chosen patrol group as the destination, then turns toward the
	/// path first. TurningToPath resets the timer when the turn ends, so the 4–6 seconds drawn here
	/// count the walk itself.
	/// </summary>
	public virtual void WalkAround ()
	{
		lastActionTimer.Reset();
		navAgent.enabled = true;
		targetObject = patrolPoints.transform.GetChild(UnityEngine.Random.Range(0,patrolPoints.transform.childCount));
		destinationPosition = targetObject.position;
		SetTurningData();
		currentAction = TurningToPath;
		nextAction = WalkAroundProcess;
		SetRandomActionTime(4,6);
	}

	public virtual void WalkAroundProcess ()
	{
		if (lastActionTimer.Seconds() > actionTime)
		{
			Idle();
		}
	}

	/// <summary>
	/// Ignored while dead, for sounds this enemy made, and whenever it is already alert. Only a
	/// panicForce of 1 or more triggers a reaction.
	/// </summary>
	public virtual void HearSound (SoundParemeters @params)
	{
		if (mainDamageRec.dead)
		{
			return;
		}
		if (@params.source != transform && completelyCalm == true)
		{
			if (@params.panicForce >= 1)
			{
				GetConfused();
			}
		}
	}

	public virtual void GetConfused ()
	{
		completelyCalm = false;
		if (navAgent.enabled)
		{
			navAgent.Stop();
		}
		thisAnimation.CrossFade(soundReactions[UnityEngine.Random.Range(0, soundReactions.Length)].name,0.1f);
		lastActionTimer.Reset();
		currentAction = Confusion;
		audioSrc.PlayOneShot(reactionSounds[UnityEngine.Random.Range(0,reactionSounds.Length)]);
	}

	/// <summary>
	/// Waits for the length of the first reaction clip, counted from the reset in GetConfused,
	/// before chasing.
	/// </summary>
	public virtual void Confusion ()
	{
		if (lastActionTimer.Seconds() > thisAnimation[soundReactions[0].name].length)
		{
			StartPursuit();
		}
	}

	public virtual void BackStab (Transform shooter)
	{
		// Both stab directions end up in the same death coroutine.
		StartCoroutine(FrontStab(shooter));
	}

	public virtual IEnumerator FrontStab (//this is damage recieving method
Transform shooter)
	{
		if (mainDamageRec.dead)
		{
			yield break;
		}
		// The state is set to Wait first, so Update stops running pursuit or attack logic during
		// the death animation.
		currentAction = Wait;
		if (navAgent.enabled)
		{
			navAgent.Stop();
		}
		navAgent.enabled = false;
		thisAnimation.CrossFade(meeleeDeath.name);
		// Lets 70% of the death clip play before stopping it. For a 2-second clip, the kill
		// happens after 1.4 seconds.
		yield return new WaitForSeconds(thisAnimation[meeleeDeath.name].length * 0.7f);
		thisAnimation.Stop();
		mainDamageRec.Kill();
		mainDamageRec.GenerateBlood();
		// Blends the death clip down to weight 0 after the full stop, so control passes to
		// whatever the damage receiver does next.
		thisAnimation.Blend (meeleeDeath.name,0,0.2f);
	}

	/// <summary>
	/// Plays a hurt sound only if more than 2 seconds have passed since the last timer reset, so
	/// rapid hits do not stack sounds. The reset that follows also starts the timing for
	/// GettingHit.
	/// </summary>
	public virtual void GetHit (Transform shooter)
	{
		if (mainDamageRec.dead)
		{
			return;
		}
		if (lastActionTimer.Seconds() > 2)
		{
		audioSrc.PlayOneShot(getHitSounds[UnityEngine.Random.Range(0, getHitSounds.Length)]);
		}
		lastActionTimer.Reset();
		completelyCalm = false;
		currentAction = GettingHit;
		if (navAgent.enabled)
		{
			navAgent.Stop();
		}
		thisAnimation.CrossFade(hits[UnityEngine.Random.Range(0, hits.Length)].name,0.05f);
	}

	/// <summary>
	/// Like Confusion, this measures against the first hit clip's length, not the length of the
	/// clip that was picked.
	/// </summary>
	public virtual void GettingHit ()
	{
		if (lastActionTimer.Seconds() > thisAnimation[hits[0].name].length)
		{
			StartPursuit();
		}
	}

	/// <summary>
	/// Switches to the active tag and running speed and draws a 5–10 second pursuit window. The
	/// timer is not reset here, so the window counts from the last reset, such as the hit or the
	/// sound reaction.
	/// </summary>
	public virtual void StartPursuit ()
	{
		SwitchTag(true);
		if (navAgent.enabled)
		{
			navAgent.Resume();
		}
		navAgent.speed = runSpeed;
		SetRandomActionTime(5,10);
		// Navigation starts only if AIHelper found a target. Otherwise Pursuiting keeps searching
		// each frame until the window runs out.
		if (FoundEnemyToPursuit())
		{
			Navigate(destinationPosition);
		}
		currentAction = Pursuiting;
	}

	public virtual void ContinuePursuit ()
	{
		if (navAgent.enabled)
		{
			navAgent.Resume();
		}
		Navigate(destinationPosition);
		currentAction = Pursuiting;
	}

	/// <summary>
	/// Each frame, gives up and idles when the window is over. Otherwise it attacks a target within
	/// range 1 as AIHelper.ArrivedAtPosition judges, or steers toward the target's latest position
	/// again.
	/// </summary>
	public virtual void Pursuiting ()
	{
		if (lastActionTimer.Seconds() > actionTime)
		{
			Idle();
		} else
		{
			if (FoundEnemyToPursuit())
			{
				if (AIHelper.ArrivedAtPosition(transform.position,targetObject.position,1))
				{
					MakeSimpleAttack();
				} else
				{
					ContinuePursuit();
				}
			}
		}
	}

	/// <summary>
	/// Stops the agent and plays a random attack clip with a random attack sound. The timer reset
	/// here drives the timing in MakingSimpleAttack.
	/// </summary>
	public virtual void MakeSimpleAttack ()
	{
		if (navAgent.enabled)
		{
			navAgent.Stop();
		}
		damageDone = false;
		int attackAnim = UnityEngine.Random.Range(0,attacks.Length);
		audioSrc.PlayOneShot(attackSounds[UnityEngine.Random.Range(0, attackSounds.Length)]);
		thisAnimation.CrossFade(attacks[attackAnim].name,0.2f);
		currentAction = MakingSimpleAttack;
		lastActionTimer.Reset();
	}

	/// <summary>
	/// Keeps facing the target while the swing plays. With a first attack clip 1.2 seconds long,
	/// damage is tried once at 0.6 seconds, and pursuit resumes after 1.2 seconds.
	/// </summary>
	public virtual void MakingSimpleAttack ()
	{
		RotateToTarget();
		if (!damageDone && lastActionTimer.Seconds() > attacks[0].length * 0.5f)
		{
			HurtTarget();
			damageDone = true;
		} else
		{
			if (lastActionTimer.Seconds() > attacks[0].length)
			{
				ContinuePursuit();
			}
		}
	}

	/// <summary>
	/// Damage lands only if the target is still within 2 units when the swing peaks. The message is
	/// sent by name, so the target needs a GetDamage method that takes DamageParams.
	/// </summary>
	public virtual void HurtTarget ()
	{
		if (UnityEngine.Vector3.Distance(transform.position,targetObject.position) < 2)
		{
			audioSrc.PlayOneShot(hitSounds[UnityEngine.Random.Range(0, hitSounds.Length)]);
			DamageParams damageParams = new DamageParams(transform,targetObject.position + new Vector3(0,1.5f,0),50,damage);
			targetObject.SendMessage("GetDamage",damageParams);
		}
	}

	public virtual void Navigate (Vector3 pos)
	{
		if (navAgent.enabled)
		{
			navAgent.SetDestination(pos);
		}
	}

	/// <summary>
	/// Computes a path ahead of time and takes its second corner, the first point after the start,
	/// as the point to face. If no path is found, it faces the destination directly.
	/// </summary>
	public virtual void SetTurningData ()
	{
		navAgent.ResetPath();
		if (UnityEngine.AI.NavMesh.CalculatePath(transform.position,destinationPosition,-1,path))
		{
			if (path.corners.Length > 1)
			{
				nextPoint = path.corners[1];
			} else
			{
				nextPoint = path.corners[0];
				Debug.LogWarning((name + " path is too short"));
			}
		} else
		{
			nextPoint = destinationPosition;
			Debug.LogWarning((name + " can't calculate the path from this position"));
		}
		lastActionTimer.Reset();
		float angle = GetYAngle(transform.forward,nextPoint - transform.position);
		float rightAngle = GetYAngle(transform.right,nextPoint - transform.position);
		// Plays a turn clip only for turns wider than 20 degrees. An angle under 90 degrees from
		// transform.right puts the point on the right side, which selects turns[1]; otherwise
		// turns[0] is used.
		if (angle > 20)
		{
			if (rightAngle < 90)
			{
				thisAnimation.CrossFade(turns[1].name,0.2f);
			} else
			{
				thisAnimation.CrossFade(turns[0].name,0.2f);
			}
		}
		// The turn's duration scales with its angle. With a 90 degree turn and a 1.2 second full
		// turn, it takes 0.6 seconds.
		turnToPathSpeed = angle / 180 * completeTurnTime;
		lastRotation = transform.rotation;
	}

	/// <summary>
	/// Projects both vectors onto the horizontal plane, so the result is an unsigned yaw difference
	/// from 0 to 180.
	/// </summary>
	public virtual float GetYAngle (Vector3 from, Vector3 to)
	{
		Vector3 v1 = new Vector3(from.x,0,from.z);
		Vector3 v2 = new Vector3(to.x,0,to.z);
		return Vector3.Angle(v1,v2);
	}

	/// <summary>
	/// Once the turn finishes, it hands the precomputed path to the agent and resets the timer so
	/// the next state's timing starts after the turn.
	/// </summary>
	public virtual void TurningToPath ()
	{
		if (TurnedToPath() == true)
		{
			navAgent.SetPath(path);
			lastActionTimer.Reset();
			currentAction = nextAction;
		}
	}

	/// <summary>
	/// Slerps from the rotation saved in SetTurningData toward the next path point by the fraction
	/// of turn time used, copying only yaw so the tilt stays unchanged. A zero-length turn returns
	/// true at once.
	/// </summary>
	public virtual bool TurnedToPath ()
	{
		if (lastActionTimer.Seconds() < turnToPathSpeed)
		{
			lookRot.SetLookRotation(nextPoint - transform.position);
			lookRot = Quaternion.Slerp(lastRotation,lookRot,lastActionTimer.Seconds() / turnToPathSpeed);
			Quaternion rotation = transform.rotation;
			Vector3 euler = rotation.eulerAngles;
			euler.y = lookRot.eulerAngles.y;
			rotation.eulerAngles = euler;
			transform.rotation = rotation;
			return false;
		}
		return true;
	}

	/// <summary>
	/// Float overload of Random.Range, so any value between the two bounds can come out.
	/// </summary>
	public virtual void SetRandomActionTime (float from, float to)
	{
		actionTime = UnityEngine.Random.Range(from,to);
	}

	/// <summary>
	/// Example with walkSpeed 1 and runSpeed 4: a velocity of 3 exceeds 1.1, so the run clip plays
	/// at 0.75 speed and 0.75 weight. A velocity of 0.5 plays the walk clip at full weight and 0.75
	/// speed. Below 0.1, both clips fade out.
	/// </summary>
	public virtual void WalkAnimationController ()
	{
		horizontalVelocity = navAgent.velocity;
		if (horizontalVelocity.magnitude > walkSpeed + 0.1f)
		{
			thisAnimation[runAnimation.name].speed = horizontalVelocity.magnitude / runSpeed;
			thisAnimation.Blend (runAnimation.name,horizontalVelocity.magnitude * (1 / runSpeed),0.2f);
		} else
		{
			if (horizontalVelocity.magnitude > 0.1f)
			{
				thisAnimation[walkAnimation.name].speed = horizontalVelocity.magnitude / walkSpeed * 1.5f;
				thisAnimation.Blend (walkAnimation.name,1,0.5f);
				thisAnimation.Blend (runAnimation.name,0,0.2f);
			} else
			{
				thisAnimation.Blend (runAnimation.name,0,0.2f);
				thisAnimation.Blend (walkAnimation.name,0,0.4f);
			}
		}
	}

	public virtual bool FoundEnemyToPursuit ()
	{
		// The found target is read from AIHelper's static enemy field, so it has to be taken right
		// after this call, before another search overwrites it.
		if (AIHelper.FindRandomEnemyInRadius(transform,15,enemies,tag))
		{
			targetObject = AIHelper.enemy;
			destinationPosition = targetObject.position;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Runs only once per life because of the dead check. It silences the enemy, parks it in Wait,
	/// and stops navigation and pending invokes.
	/// </summary>
	public virtual void KillMain ()
	{
		if (!mainDamageRec.dead)
		{
			audioSrc.Stop();
			audioSrc.PlayOneShot(deathSounds[UnityEngine.Random.Range(0, deathSounds.Length)]);
			currentAction = Wait;
			navAgent.enabled = false;
			CancelInvoke();
			blobShadow.gameObject.SetActive(false);
			// Sends HearSound to nearby colliders within a radius of 4.
			LoudSphere(4);
			tag = "EveryonesEnemyInactive";
		}
	}

	/// <summary>
	/// Re-registers the clips, restores the damage receiver and shadow, and returns through Idle,
	/// which re-enables the agent and resets the tag.
	/// </summary>
	public virtual void MainRevive ()
	{
		AssignAnimations();
		mainDamageRec.Revive();
		targetObject = patrolPoints.transform.GetChild(UnityEngine.Random.Range(0,patrolPoints.transform.childCount));
		blobShadow.gameObject.SetActive(true);
		Idle();
	}

	/// <summary>
	/// Sends HearSound to every collider in the given layer mask within the radius. Colliders
	/// without that method are skipped because of DontRequireReceiver.
	/// </summary>
	public virtual void LoudSphere (float loudRadius)
	{
		SoundParemeters @params = new SoundParemeters(transform,1);
		int enemiesLayer = 8192;
		Collider[] hitColliders = UnityEngine.Physics.OverlapSphere(transform.position,loudRadius,enemiesLayer);
		foreach (Collider hit in hitColliders)
		{
			hit.SendMessage("HearSound",@params,SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// Pursuit uses the active tag, and idling uses the inactive one. The tag is also passed to
	/// AIHelper's search.
	/// </summary>
	public virtual void SwitchTag (bool stance)
	{
		if (stance == true)
		{
			tag = "EveryonesEnemy";
		} else
		{
			tag = "EveryonesEnemyInactive";
		}
	}

	/// <summary>
	/// Turns in yaw only, covering a deltaTime×5 fraction of the remaining angle each frame. It
	/// returns false on every call.
	/// </summary>
	public virtual bool RotateToTarget ()
	{
		if (targetObject)
		{
			Quaternion lookRot = new Quaternion();
			lookRot.SetLookRotation(targetObject.position - transform.position);
			lookRot = Quaternion.Slerp(transform.rotation,lookRot,UnityEngine.Time.deltaTime * 5);
			Quaternion rotation = transform.rotation;
			Vector3 euler = rotation.eulerAngles;
			euler.y = lookRot.eulerAngles.y;
			rotation.eulerAngles = euler;
			transform.rotation = rotation;
		}
		return false;
	}

	/// <summary>
	/// Keeps the child of LevelControl.currentPatrolPoints nearest to this enemy. For example, with
	/// children 10, 3 and 7 units away, the second one wins. WalkAround then picks waypoints from
	/// that child's own children.
	/// </summary>
	public virtual void SetPatrolPoints ()
	{
		Transform level = LevelControl.currentPatrolPoints.transform;
		if (level.childCount == 0)
		{
			Debug.LogWarning("Patrol points have no childs");
			return;
		}
		Transform point = level.GetChild(0);
		for (int i = 0; i < level.childCount; i++)
		{
			float distToBest = UnityEngine.Vector3.Distance(transform.position,point.position);
			float distToChild = UnityEngine.Vector3.Distance(transform.position,level.GetChild(i).position);
			if (distToChild < distToBest)
			{
				point = level.GetChild(i);
			}
		}
		patrolPoints = point.gameObject;
	}
}
