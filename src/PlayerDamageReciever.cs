/*
 * Tracks the player's health. Awake reads difficulty values, GetDamage applies hits scaled by
 * angle and difficulty, and Update regenerates health and plays a heartbeat while in critical
 * mode. A hit that would take health below critHealth while critical mode is allowed clamps health
 * there and makes the player invincible until the restore delay runs out. Otherwise, health at or
 * below zero calls Kill once, which turns the child rigidbodies into a physics-driven body. Start
 * must run before any damage arrives, because it creates the timers and finds the camera and the
 * state machine.
 */
using UnityEngine;

[System.Serializable] public class PlayerDamageReciever : MonoBehaviour {
	public float health = 100;
	/// <summary>
	/// Health as it was just before the latest GetDamage call.
	/// </summary>
	public float diff;

	// Damage multiply coeff
	public float damageMultiplyer = 1.0f;
	
	[System.NonSerialized] public Transform playerCamera;
	
	public bool dead = false;
	
	[System.NonSerialized] public Animation thisAni;
	[System.NonSerialized] public PlayerStateMachine state;
	[System.NonSerialized] public GameObject bloodSplash;
	
	/// <summary>
	/// Reset by every damaging hit and by CriticalDamage, so regeneration waits restoreHealthAfter
	/// seconds after the last of these.
	/// </summary>
	[System.NonSerialized] public Timer healthRestoreTimer;
	
	// Spawn a blood splash where the player is hit
	[System.NonSerialized] public bool showBlood = true;
	
	// Critical damage and temporary invincible settings
	[System.NonSerialized] public bool temporaryInvincible;
	public bool debugImmortal;
	[System.NonSerialized] public bool criticalDamageMode;
	[System.NonSerialized] public float lastCritmodeTime;
	[System.NonSerialized] public bool allowCritMode = true;
	
	public float healthRestoreSpeed = 2.0f;
	[System.NonSerialized] public float restoreHealthAfter = 2.0f;
	
	[Header("Sounds")]
	public AudioClip heartbeatSound;
	public AudioClip healSound;
	[System.NonSerialized] public AudioClip oneBeatSound;
	[System.NonSerialized] public AudioClip endHeartbeat;
	[System.NonSerialized] public Timer heartBeatTimer;
	
	/// <summary>
	/// Regeneration stops once health reaches this value; critical mode is re-armed only when
	/// health rises above critModeUpon.
	/// </summary>
	[System.NonSerialized] public float restoreHealthUpon = 20.0f;
	[System.NonSerialized] public float critHealth = 5.0f;
	[System.NonSerialized] public float critModeUpon = 20.0f;
	
	public virtual void Awake () {
		// Difficulty stuff
		TextAsset fulltext = (TextAsset) Resources.Load("Settings/Difficulty", typeof(TextAsset));
        // Each line of the asset holds one difficulty level, with its fields separated by colons.
        string[] allDifficulties = fulltext.text.Split("\n"[0]);
		int currentDiff = 0;
		// With no saved choice, the second line (index 1) is used.
		if (PlayerPrefs.HasKey("Difficulty") == false) currentDiff = 1;
		else currentDiff = PlayerPrefs.GetInt("Difficulty");
		string[] difficultySettings = allDifficulties[currentDiff].Split(":"[0]);
		
		// Field 0 of the row is skipped; fields 1 to 4 are read in order.
		damageMultiplyer = float.Parse(difficultySettings[1]);
		restoreHealthUpon = float.Parse(difficultySettings[2]);
		critModeUpon = float.Parse(difficultySettings[3]);
		healthRestoreSpeed = float.Parse(difficultySettings[4]);
	}
	
	// Use this for initialization
	public virtual void Start () {
		// Get stuff
		playerCamera = GameObject.Find("PlayerCamera").transform;
		
		healthRestoreTimer = new Timer();
		
		bloodSplash = (GameObject) Resources.Load("Prefabs/Particles/BloodOrigin");
		thisAni = GetComponent<Animation>();
		state = GetComponent<PlayerStateMachine>();
		
		// Make some stuff staticly inactive
		SetPhysicsOff();
		
		oneBeatSound	= (AudioClip) Resources.Load("Sounds/Player/OneHeartBeat");
		endHeartbeat	= (AudioClip) Resources.Load("Sounds/Player/HeartBeatEnd");
		heartBeatTimer = new Timer();
	}
	
	public virtual void Update () {
		if (dead == false) HealthRestore();
		if (allowCritMode == false && dead == false) MakeBeatSound();
	}
	
	// Here is what Player do, when damaged
	public virtual void GetDamage (DamageParams damage)
	{
		state.aniCont.soundManager.PlayerHitSound();
		
		diff = health;
		
		if (debugImmortal == true) {
			state.inGameGui.ShowDamageRing(damage.shootSource.position);
			// Nothing because we are debugging
		}
		
		else {
			// While invincible the hit does no damage, but blood, screen effects and the death
			// check below still run.
			if (temporaryInvincible == false)
			{
				// Get the difference in regards to collision angle
				Vector3 hitVector = playerCamera.position - damage.shootSource.position;
				// hitVector points from the shooter to the camera, so a shooter straight in front
				// gives an angle near 180 and one behind gives an angle near 0.
				float angle = Vector3.Angle(hitVector, playerCamera.forward);
				// Damage grows linearly with the angle: 30 damage at 90 degrees gives 15, and then
				// the difficulty multiplier is applied.
				float realDamage = (damage.damage / 180) * angle;
				
				realDamage *= damageMultiplyer;
				health -= realDamage;
				
				healthRestoreTimer.Reset();
				state.inGameGui.ShowDamageRing(damage.shootSource.position);
				state.inGameGui.UpdateHealthText(health);
				
				// True only if this hit raised health, which happens with negative damage.
				if (diff < health) UpGui.OverNode();
				
				// Example: health 8 and a hit of 6 would give 2, so health is set to 5 and
				// critical mode starts; later hits can then take it below zero.
				if (health < critHealth && allowCritMode == true) {
					health = critHealth;
					CriticalDamage();
				}
				
			}
			
			if (showBlood)
			{
				GameObject blood = (GameObject) Instantiate(bloodSplash, damage.hitPoint, Quaternion.identity);
				// Destroys after sometime
				Destroy(blood, 1);
				state.aniCont.AnimateGettingHit();
			}
			
			state.inGameGui.ShowScreenBlood();
			
			if (health <= 0)
			{
				if (dead == false)
					Kill();
			}
		}
	}
	
	// Function modelled for physics turn off
	public virtual void SetPhysicsOff () {
		// The result includes this object's own transform as well as its children.
		object[] tempBones = transform.GetComponentsInChildren(typeof(Transform));
		foreach (Transform bone in tempBones)
		{
			if ((Rigidbody) bone.gameObject.GetComponent(typeof(Rigidbody)))
			{
				((Rigidbody) bone.gameObject.GetComponent(typeof(Rigidbody))).GetComponent<Rigidbody>().useGravity = false;
				((Rigidbody) bone.gameObject.GetComponent(typeof(Rigidbody))).GetComponent<Rigidbody>().isKinematic = true;
				((Rigidbody) bone.gameObject.GetComponent(typeof(Rigidbody))).GetComponent<Collider>().isTrigger = true;
			}
		}
		thisAni.enabled = true;
	}
	
	public virtual void SetPhysicsOn () {
		// Layer 15 is set on the root and on every object that has a rigidbody.
		gameObject.layer = 15;
		
 		object[] tempBones = transform.GetComponentsInChildren(typeof(Transform));
		foreach (Transform bone in tempBones) {
			if ((Rigidbody) bone.gameObject.GetComponent(typeof(Rigidbody)))
			{
				((Rigidbody) bone.gameObject.GetComponent(typeof(Rigidbody))).GetComponent<Collider>().isTrigger = false;
				((Rigidbody) bone.gameObject.GetComponent(typeof(Rigidbody))).GetComponent<Rigidbody>().useGravity = true;
				((Rigidbody) bone.gameObject.GetComponent(typeof(Rigidbody))).GetComponent<Rigidbody>().isKinematic = false;
				bone.gameObject.layer = 15;
			}
		}
		thisAni.enabled = false;
	}
	
	// Sets player into the critical damage
	public virtual void CriticalDamage () {
		allowCritMode = false;
		healthRestoreTimer.Reset();
		criticalDamageMode = true;
		heartBeatTimer.Reset();
	
		// Cleared by HealthRestore once restoreHealthAfter seconds pass without a damaging hit.
		temporaryInvincible = true;
		
		state.inGameGui.lockScreenBlood = true;
		// Display temporary text to warn player about his critical condition
		state.inGameGui.BlinkFindCoverText();
	}
	
	// Kills the player
	public virtual void Kill () {
		state.aniCont.soundManager.PlayerDeathSound();
		
		state.KillMain();
		
		if (!state.lockPhysics) SetPhysicsOn();
		dead = true;
		
		StartCoroutine(state.inGameGui.SetDeathScreen()); // Display, restart settings
	}
	
	// Restore health function
	public virtual void HealthRestore () {
		// Hits taken while invincible don't reset the timer, so the delay counts from the hit that
		// started critical mode.
		if ((healthRestoreTimer.Seconds() > restoreHealthAfter)) {
			temporaryInvincible = false;
			if (health < restoreHealthUpon)
				health += Time.deltaTime * healthRestoreSpeed;
		}
		// Critical mode ends only above this threshold; the heartbeat stops and its closing beat
		// plays only if critical mode was active.
		if (health > critModeUpon) {
			if (allowCritMode == false) {
				state.aniCont.soundManager.audioSrc.Stop();
				state.aniCont.soundManager.audioSrc.PlayOneShot(endHeartbeat);
				
				state.inGameGui.StopBlinkingText();
			}
			
			allowCritMode = true;
			
			state.inGameGui.lockScreenBlood = false;
		}
		
		state.inGameGui.UpdateHealthText(health);
	}
	
	public virtual void InvSet (bool val)
	{
		debugImmortal = val;
	}
	
	public virtual void MakeBeatSound () {
		// Plays one beat each time a full clip length has passed, so the beats follow each other
		// without overlapping.
		if (heartBeatTimer.Seconds() > oneBeatSound.length) {
			state.aniCont.soundManager.audioSrc.PlayOneShot(oneBeatSound);
			heartBeatTimer.Reset();
		}
	}
	
	// Heal the character
	public virtual void InjectHealthPack () {
		state.aniCont.soundManager.audioSrc.PlayOneShot(healSound);
		health += 100;
		// The pack adds 100 health, capped at 100.
		if (health > 100) health = 100;
		state.inGameGui.UpdateHealthText(health);
		state.inGameGui.ShowScreenHeal();
	}
}
