using UnityEngine;

/// <summary>
/// The player's weapons and what he carries: slot 0 the knife, 1 and 2 the guns, driven by the
/// "Setup", "Disable" and "Fire" messages; the ammo pools, grenades and the health pack; the knife
/// stab target and the object the action button uses: a collider on the items layer (10) whose
/// object or a parent holds a Description; that object gets StartAction(player).
/// </summary>
[System.Serializable]
public class WeaponController : MonoBehaviour
{
	[System.NonSerialized]
	public PlayerStateMachine state;
	[System.NonSerialized]
	public MotorMotionInput motionInput;
	public Transform handTransform;
	public Transform pistolHolder;
	public Transform backHolder;
	[System.NonSerialized]
	public AudioSource sound;
	public float overallDamage = 1;

	public int mm42;
	public int bullets;
	public int shells;
	public int grenades;
	public int gotHealthPack;
	public MaxBullets maximumBullets = new MaxBullets();

	public int currentWeapon;
	public Transform[] weapons = new Transform[3];
	[System.NonSerialized]
	public bool shootingAim;

	[System.NonSerialized]
	public bool actionButtonIsActive;
	[System.NonSerialized]
	public GameObject actionObject;
	[System.NonSerialized]
	public bool searchLocked;
	public float actionRadius = 1.5f;
	public float stabDistance = 1.5f;
	[System.NonSerialized]
	public Transform stabTarget;

	public virtual void Awake ()
	{
		state = GetComponent<PlayerStateMachine> ();
		motionInput = GetComponent<MotorMotionInput> ();
		sound = GetComponent<AudioSource> ();
	}

	public virtual void Start ()
	{
		weapons [currentWeapon].SendMessage ("Setup");
	}

	public virtual void Update ()
	{
		// While carrying or busy (closet, external action) the last found object stays the target.
		if (!searchLocked && !state.lockedState && !state.semiLockedState)
			SearchAction ();
	}

	/// <summary>Ammo pickups (gun pickups and AmmoPickup) are taken on touch.</summary>
	public virtual void OnTriggerStay (Collider other)
	{
		other.SendMessage ("PickAmmo", gameObject, SendMessageOptions.DontRequireReceiver);
	}

//AMMO, GRENADES, HEALTH PACK

	public virtual void AddMm42 (int count)
	{
		mm42 += count;
		weapons [currentWeapon].SendMessage ("UpdateTotalBullets", SendMessageOptions.DontRequireReceiver);
	}

	public virtual void AddBullets (int count)
	{
		bullets += count;
		weapons [currentWeapon].SendMessage ("UpdateTotalBullets", SendMessageOptions.DontRequireReceiver);
	}

	public virtual void AddShells (int count)
	{
		shells += count;
		weapons [currentWeapon].SendMessage ("UpdateTotalBullets", SendMessageOptions.DontRequireReceiver);
	}

	public virtual void AddGrenade ()
	{
		grenades++;
		state.inGameGui.SetGrenadeGui (grenades);
	}

	public virtual void AddHealthPack ()
	{
		gotHealthPack = 1;
		state.inGameGui.SetHealthPack (true);
	}

	public virtual void UseHealthPack ()
	{
		if (gotHealthPack == 1 && !state.lockedState && state.charMot.canControl) {
			gotHealthPack = 0;
			state.inGameGui.SetHealthPack (false);
			state.StartHealing ();
			state.damage.InjectHealthPack ();
		}
	}

	public virtual void AimGrenade ()
	{
		state.aniCont.AnimateGrenadeAim ();
	}

	public virtual void ThrowGrenade ()
	{
		GameObject thrown = (GameObject)Instantiate (Resources.Load ("Prefabs/Weapons/GrenadeMockup"), handTransform.position, handTransform.rotation);
		Grenade grenade = thrown.GetComponent<Grenade> ();
		grenade.MakeActive ();
		grenade.Throw (MotorMotionInput.cameraObject.forward * 10 + Vector3.up * 3);
		grenades--;
		state.inGameGui.SetGrenadeGui (grenades);
	}

//WEAPONS

	public virtual void SelectWeapon (int slot)
	{
		weapons [currentWeapon].SendMessage ("Disable", SendMessageOptions.DontRequireReceiver);
		currentWeapon = slot;
		weapons [currentWeapon].SendMessage ("Setup");
	}

	public virtual void SwitchWeapon ()
	{
		int next = (currentWeapon + 1) % weapons.Length;
		while (!weapons [next])
			next = (next + 1) % weapons.Length;
		if (next != currentWeapon)
			SelectWeapon (next);
	}

	public virtual void Fire ()
	{
		weapons [currentWeapon].SendMessage ("Fire", SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>Takes the weapon into the first free gun slot (the last one when all are full).</summary>
	public virtual void LoadWeapon (Transform weapon)
	{
		int slot = 1;
		while (slot < weapons.Length - 1 && weapons [slot])
			slot++;
		SetBoughtWeapon (weapon, slot);
	}

	/// <summary>The weapon replaces what the slot held (left behind, free for its pool) and is drawn.</summary>
	public virtual void SetBoughtWeapon (Transform weapon, int slot)
	{
		weapons [currentWeapon].SendMessage ("Disable", SendMessageOptions.DontRequireReceiver);
		if (weapons [slot])
			weapons [slot].parent = null;
		// Under the player first: Setup finds its owner as its root.
		weapon.parent = handTransform;
		weapons [slot] = weapon;
		currentWeapon = slot;
		weapon.SendMessage ("Setup");
	}

	public virtual void SetAimToShooting ()
	{
		shootingAim = true;
	}

	public virtual void SetAimToMelee ()
	{
		shootingAim = false;
	}

	/// <summary>Shots are heard by the enemies (layer 13) within the radius.</summary>
	public virtual void LoudSphere (float radius, float panicForce)
	{
		SoundParemeters soundParemeters = new SoundParemeters (transform, panicForce);
		Collider[] heard = Physics.OverlapSphere (transform.position, radius, 1 << 13);
		for (int i = 0; i < heard.Length; i++)
			heard [i].SendMessage ("HearSound", soundParemeters, SendMessageOptions.DontRequireReceiver);
	}

//KNIFE

	/// <summary>A live enemy (or the boss) or a cell door lock within stabDistance, less than 60 degrees off the player's facing.</summary>
	public virtual bool FoundEnemyToStab ()
	{
		stabTarget = null;
		float nearest = stabDistance;
		Collider[] near = Physics.OverlapSphere (transform.position, stabDistance, ~(1 << 8));
		foreach (Collider col in near) {
			MainDamageReciever enemy = col.GetComponent<MainDamageReciever> ();
			// The boss keeps his own health instead of a MainDamageReciever.
			Michrutka boss = col.GetComponent<Michrutka> ();
			bool alive = enemy ? !enemy.dead : boss && boss.health > 0;
			if (!(col.gameObject.layer == 13 && alive) && !col.GetComponent<CellDoorsKnife> ())
				continue;
			Vector3 toTarget = col.transform.position - transform.position;
			toTarget.y = 0;
			if (Vector3.Angle (transform.forward, toTarget) < 60 && toTarget.magnitude <= nearest) {
				nearest = toTarget.magnitude;
				stabTarget = col.transform;
			}
		}
		return stabTarget != null;
	}

	/// <summary>After FoundEnemyToStab: from behind the target (more than 90 degrees off its facing) a back stab, else a front stab.</summary>
	public virtual void StabEnemy ()
	{
		Transform target = stabTarget;
		if (Vector3.Angle (target.forward, transform.position - target.position) > 90) {
			state.BackMeleeAttack ();
			target.SendMessage ("BackStab", transform);
		} else {
			state.FrontMeleeAttack ();
			target.SendMessage ("FrontStab", transform);
		}
	}

//ACTION BUTTON

	public virtual void SearchAction ()
	{
		GameObject found = null;
		float nearest = float.MaxValue;
		foreach (Collider col in Physics.OverlapSphere (transform.position, actionRadius, 1 << 10)) {
			Transform usable = col.transform;
			while (usable && !usable.GetComponent<Description> ())
				usable = usable.parent;
			float distance = Vector3.Distance (col.transform.position, transform.position);
			if (usable && distance < nearest) {
				nearest = distance;
				found = usable.gameObject;
			}
		}
		SetActionObject (found);
	}

	/// <summary>The action button shows for the object, and the message bar tells what it is.</summary>
	public virtual void SetActionObject (GameObject obj)
	{
		actionButtonIsActive = obj;
		if (obj == actionObject)
			return;
		actionObject = obj;
		if (obj)
			state.inGameGui.SetMessageText (state.inGameGui.GetMenuTranslatedString (obj.GetComponent<Description> ().GetText ()));
		else
			state.inGameGui.DisableMessage ();
	}

	public virtual void LockSearchAt (Transform target)
	{
		searchLocked = true;
		actionObject = target.gameObject;
		actionButtonIsActive = true;
	}

	public virtual void UnlockSearch ()
	{
		searchLocked = false;
		SetActionObject (null);
	}
}
