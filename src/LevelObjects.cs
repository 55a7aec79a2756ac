public class AddObjective : UnityEngine.MonoBehaviour {
	public InGameGUI inGameGui ;
	public UnityEngine.Sprite sprite ;
	public string objCode ;
	public bool objectiveAdded ;
	public virtual void Start () {
		inGameGui = UnityEngine.GameObject.Find ("_global").GetComponent<InGameGUI> ();
	}
	
	public virtual void OnTriggerEnter (UnityEngine.Collider col) {
		if (((col.gameObject.layer == 8) && (!objectiveAdded))) {
			objectiveAdded = true;
			if ((this.sprite != null)) {
				SetComplexObjective();
			}
			else {
				SetTextObjective();
			}
		}
	}
	
	public virtual void SetTextObjective () {
		inGameGui.AddNewObjective(objCode);
	}
	
	public virtual void SetComplexObjective () {
		inGameGui.AddNewObjective(objCode, sprite);
	}
	
}
public class AmmoPickup : UnityEngine.MonoBehaviour {
	public ammoTypes ammoType = ammoTypes.pistol ;
	public int ammoCount = 15 ;
	public virtual void Start () {
	}
	
	public virtual void Update () {
	}
	
	public virtual void PickAmmo (UnityEngine.GameObject picker) {
		var script = (WeaponController) picker.GetComponent("WeaponController");
		if ((this.ammoType == ammoTypes.pistol)) {
			if ((!(script.mm42 >= script.maximumBullets.pistolBullets))) {
				script.AddMm42(this.ammoCount);
				this.gameObject.SetActive(false);
			}
		}
		else if ((this.ammoType == ammoTypes.shotgun)) {
			if ((!(script.shells >= script.maximumBullets.shotgunBullets))) {
				script.AddShells(this.ammoCount);
				this.gameObject.SetActive(false);
			}
		}
		else {
			if ((this.ammoType == ammoTypes.rifle)) {
				if ((!(script.bullets >= script.maximumBullets.autoBullets))) {
					script.AddBullets(this.ammoCount);
					this.gameObject.SetActive(false);
				}
			}
		}
	}
	
}
/// <summary>
/// Carriable battery driven by StartAction. The first call picks it up into the hand. While it is
/// carried, Update scans nearby layer-10 colliders to choose what the next StartAction does: drop
/// it into a DropZone, install it in a BatteryPlace, or put it down. Invoke timers tied to each
/// clip's length finish every step.
/// </summary>
public class Battery : UnityEngine.MonoBehaviour {
	[System.NonSerialized]
	public WeaponController weaponController ;
	public UnityEngine.AnimationClip pickAnimation ;
	public UnityEngine.AnimationClip putDownAnimation ;
	public UnityEngine.AnimationClip dropAnimation ;
	[System.NonSerialized]
	public UnityEngine.Collider thisCollider ;
	[System.NonSerialized]
	public UnityEngine.Transform player ;
	[System.NonSerialized]
	public string pickDescr = @"PICKUPBATTERY" ;
	[System.NonSerialized]
	public string putDescr = @"PUTBATTERY" ;
	[System.NonSerialized]
	public string dropDescr = @"BREAKFLOOR" ;
	[System.NonSerialized]
	public string installDescr = @"INSTALLBATT" ;
	[System.NonSerialized]
	public string cantPut = @"CANTPUTHERE" ;
	[System.NonSerialized]
	public int itemsLayer = 10 ;
	[System.NonSerialized]
	public bool pickedUp ;
	[System.NonSerialized]
	public bool dropAction ;
	[System.NonSerialized]
	public bool batteryAtPlace ;
	/// <summary>
	/// Cleared while the nearest item collider is neither a DropZone nor a BatteryPlace, which
	/// blocks PutDownAction in StartAction.
	/// </summary>
	public bool allowAction = true ;
	/// <summary>
	/// True from the start of any pick or put animation until EndMidAction runs at the clip's full
	/// length; while set, StartAction does nothing.
	/// </summary>
	public bool midAction ;
	[System.NonSerialized]
	public UnityEngine.Collider nearestCollider ;
	[System.NonSerialized]
	public UnityEngine.GameObject interactObject ;
	[System.NonSerialized]
	public UnityEngine.Transform objLigth ;
	[System.NonSerialized]
	public bool playerWasFPS ;
	public virtual void Start () {
		thisCollider = this.gameObject.GetComponent<UnityEngine.Collider>();
		objLigth = this.transform.Find("ObjectiveLight");
	}
	
	public virtual void StartAction (UnityEngine.Transform owner) {
		if ((!(this.pickedUp))) {
			if ((!(this.midAction))) {
				// weaponController is null only before the first pickup, so owner is stored as
				// player and the strings are translated once; later calls ignore owner and reuse
				// the stored player.
				if ((!((UnityEngine.Object) (this.weaponController)))) {
					this.player = owner;
					this.PickUpAction();
					this.TranslateDescription();
				}
				else {
					this.PickUpAction();
				}
			}
		}
		else {
			if (((this.allowAction) && (!(this.midAction)))) {
				this.PutDownAction();
			}
		}
	}
	
	public virtual void TranslateDescription () {
		this.pickDescr = weaponController.state.inGameGui.GetMenuTranslatedString(this.pickDescr);
		this.putDescr = weaponController.state.inGameGui.GetMenuTranslatedString(this.putDescr);
		this.dropDescr = weaponController.state.inGameGui.GetMenuTranslatedString(this.dropDescr);
		this.installDescr = weaponController.state.inGameGui.GetMenuTranslatedString(this.installDescr);
		this.cantPut = weaponController.state.inGameGui.GetMenuTranslatedString(this.cantPut);
	}
	
	public virtual void PickUpAction () {
		// Drops any pending Invoke calls on this component before new ones are scheduled below.
		this.CancelInvoke();
		this.midAction = true;
		// interactObject still holds the BatteryPlace from the last scan, so that place is told to
		// "Uninstall" before the battery leaves it.
		if (this.batteryAtPlace) {
			this.interactObject.SendMessage("Uninstall");
		}
		this.weaponController = (WeaponController) ((UnityEngine.Component) this.player).GetComponent("WeaponController");
		this.weaponController.state.StartPickObject(this.pickAnimation);
		// Turns the player toward the battery over half the pick clip. With a 2 s clip the turn
		// takes 1 s, the battery is parented to the hand at 0.2 s, and midAction clears at 2 s.
		this.weaponController.state.RotateToOverTime(UnityEngine.Quaternion.LookRotation((this.transform.position - this.player.position)), (this.pickAnimation.length * 0.5f));
		this.Invoke("AttachBattery", (this.pickAnimation.length * 0.1f));
		this.Invoke("EndMidAction", this.pickAnimation.length);
		// The collider stays off while the battery is carried; EndAction and EndInstallAction turn
		// it back on, but EndDropAction leaves it off.
		this.thisCollider.enabled = false;
		// Every end handler calls UnlockSearch to undo this lock.
		weaponController.LockSearchAt(this.transform);
		this.pickedUp = true;
		this.objLigth.gameObject.SetActive(false);
	}
	
	public virtual void AttachBattery () {
		// Snaps to the hand's origin; rotation is set in world space to identity, not local to the
		// hand.
		this.transform.SetParent(this.weaponController.handTransform);
		this.transform.localPosition = UnityEngine.Vector3.zero;
		this.transform.rotation = UnityEngine.Quaternion.identity;
	}
	
	public virtual void PutDownAction () {
		// The put-down animations run in TPS mode; playerWasFPS lets the end handler switch back
		// to FPS afterwards.
		if (this.weaponController.motionInput.fpsMode) {
			this.playerWasFPS = true;
			this.weaponController.state.TPSMode();
		}
		else {
			this.playerWasFPS = false;
		}
		// dropAction is checked before batteryAtPlace, so a DropZone wins when both flags are set.
		// SearchDropZone refreshes both every frame while the battery is carried.
		if (this.dropAction) {
			this.FuckingDrop();
		}
		else {
			if (this.batteryAtPlace) {
				this.InstallBattery();
			}
			else {
				this.GentlyPut();
			}
		}
	}
	
	public virtual void GentlyPut () {
		this.midAction = true;
		this.weaponController.state.StartPutDownObject(this.putDownAnimation);
		// The battery is released at 80% of the clip. With a 1.5 s clip, EndAction runs at 1.2 s
		// and midAction clears at 1.5 s.
		this.Invoke("EndAction", (this.putDownAnimation.length * 0.8f));
		this.Invoke("EndMidAction", this.putDownAnimation.length);
	}
	
	public virtual void EndAction () {
		if (this.playerWasFPS) {
			this.weaponController.state.FPSMode();
		}
		this.transform.parent = null;
		this.weaponController.UnlockSearch();
		this.pickedUp = false;
		this.thisCollider.enabled = true;
		this.objLigth.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Drop path: EndDropAction runs only at the full clip length, and the light is turned off here
	/// and not turned back on.
	/// </summary>
	public virtual void FuckingDrop () {
		this.midAction = true;
		this.weaponController.state.StartPutDownObject(this.dropAnimation);
		this.Invoke("EndDropAction", this.dropAnimation.length);
		this.Invoke("EndMidAction", this.dropAnimation.length);
		this.objLigth.gameObject.SetActive(false);
	}
	
	public virtual void EndDropAction () {
		if (this.playerWasFPS) {
			this.weaponController.state.FPSMode();
		}
		this.transform.parent = null;
		this.pickedUp = false;
		// Hands the battery to the DropZone through its InteractAction message. The collider stays
		// off, so after a drop the battery cannot be picked up again.
		this.SetToActionZone();
		this.thisCollider.enabled = false;
		this.weaponController.UnlockSearch();
	}
	
	public virtual void InstallBattery () {
		this.midAction = true;
		this.weaponController.state.StartPutDownObject(this.putDownAnimation);
		this.Invoke("EndInstallAction", (this.putDownAnimation.length * 0.8f));
		this.Invoke("EndMidAction", this.putDownAnimation.length);
		// The turn toward the place uses half the pick clip's length, not the put-down clip's.
		this.weaponController.state.RotateToOverTime(UnityEngine.Quaternion.LookRotation((this.nearestCollider.transform.position - this.player.position)), (this.pickAnimation.length * 0.5f));
	}
	
	public virtual void EndInstallAction () {
		if (this.playerWasFPS) {
			this.weaponController.state.FPSMode();
		}
		this.transform.parent = null;
		this.weaponController.UnlockSearch();
		this.pickedUp = false;
		// Passes the battery to the BatteryPlace. batteryAtPlace stays true because SearchDropZone
		// only runs while carried, so the next pickup sends "Uninstall".
		this.SetToActionZone();
		this.thisCollider.enabled = true;
		this.objLigth.gameObject.SetActive(true);
	}
	
	public virtual void SetToActionZone () {
		this.interactObject.SendMessage("InteractAction", this.transform);
	}
	
	public virtual void Update () {
		// Scanning only happens while the battery is carried.
		if (this.pickedUp) {
			SearchDropZone();
		}
	}
	
	public virtual void SearchDropZone () {
		// With itemsLayer 10 the mask is 1 << 10 = 1024; the & 31 keeps the shift within 0..31.
		var itemsMask = 1 << (this.itemsLayer & 31);
		// The 0.6 radius is measured around the player's position, not the battery's.
		var colliders = UnityEngine.Physics.OverlapSphere(this.player.position, 0.6f, itemsMask);
		// No item nearby: a plain put-down is allowed, and the drop and install targets are
		// cleared.
		if ((colliders.Length == 0)) {
			weaponController.state.inGameGui.SetMessageText(this.putDescr);
			this.dropAction = false;
			this.batteryAtPlace = false;
			this.interactObject = null;
			this.allowAction = true;
		}
		else {
			this.nearestCollider = colliders[0];
			// Picks the collider closest to the battery itself, starting from colliders[0]. The
			// comparison is strictly less-than, so on a tie the earlier collider is kept.
			foreach (UnityEngine.Collider currentCollider in colliders) {
				if ((!(UnityEngine.Vector3.Distance(currentCollider.transform.position, this.transform.position) >= UnityEngine.Vector3.Distance(this.nearestCollider.transform.position, this.transform.position)))) {
					this.nearestCollider = currentCollider;
				}
			}
			// The target kind is chosen only by the exact GameObject name.
			if ((this.nearestCollider.name == @"DropZone")) {
				weaponController.state.inGameGui.SetMessageText(this.dropDescr);
				this.dropAction = true;
				// This branch leaves batteryAtPlace unchanged, but PutDownAction tests dropAction
				// first.
				this.interactObject = this.nearestCollider.gameObject;
				this.allowAction = true;
			}
			else {
				if ((this.nearestCollider.name == @"BatteryPlace")) {
					this.batteryAtPlace = true;
					this.dropAction = false;
					weaponController.state.inGameGui.SetMessageText(this.installDescr);
					this.interactObject = this.nearestCollider.gameObject;
					this.allowAction = true;
				}
				else {
					// Any other item blocks the put-down. dropAction, batteryAtPlace and
					// interactObject keep their previous values.
					weaponController.state.inGameGui.SetMessageText(this.cantPut);
					this.allowAction = false;
				}
			}
		}
	}
	
	public virtual void EndMidAction () {
		this.midAction = false;
	}
	
}
/// <summary>
/// On Start the GameObject is renamed to realName when that is non-empty; GetText returns
/// descriptionCode untouched.
/// </summary>
public class Description : UnityEngine.MonoBehaviour {
	public string realName ;
	public string descriptionCode ;
	public virtual void Start () {
		if ((this.realName.Length > 0)) {
			this.name = this.realName;
		}
	}
	
	public virtual string GetText () {
		return this.descriptionCode;
	}
	
}
/// <summary>
/// Closet toggled by StartAction: it lets the player in when empty and out when occupied, and
/// ignores calls while an enter or exit animation runs. The closet's own collider is turned off at
/// Start; the child "Mesh" collider is the one switched during hiding.
/// </summary>
public class HideInCloset : UnityEngine.MonoBehaviour {
	[System.NonSerialized]
	public WeaponController weaponController ;
	public UnityEngine.AnimationClip comeInAnimation ;
	public UnityEngine.AnimationClip comeOutAnimation ;
	public UnityEngine.Animation thisAni ;
	public bool occupied ;
	public UnityEngine.Transform closetOwner ;
	public bool inAction ;
	public UnityEngine.Collider mainCollider ;
	public virtual void Start () {
		thisAni = this.GetComponentInChildren<UnityEngine.Animation>();
		mainCollider = this.transform.Find("Mesh").gameObject.GetComponent<UnityEngine.Collider>();
		this.GetComponent<UnityEngine.Collider>().enabled = false;
	}
	
	public virtual void StartAction (UnityEngine.Transform owner) {
		// Owner and weaponController are overwritten on every call, even when inAction causes the
		// call to be ignored.
		this.closetOwner = owner;
		weaponController = (WeaponController) ((UnityEngine.Component) this.closetOwner).GetComponent("WeaponController");
		if ((!(inAction))) {
			if ((!(occupied))) {
				this.StartCoroutine(this.ComeInAction());
			}
			else {
				if (occupied) {
					this.StartCoroutine(this.ComeOutAction());
				}
			}
		}
	}
	
	public virtual void EndAction () {
		// Unlock only runs once the closet is no longer occupied, so an EndAction that arrives
		// while the player is hidden does nothing.
		if ((!(occupied))) {
			this.Unlock();
		}
	}
	
	public virtual System.Collections.IEnumerator ComeInAction () {
		// The player loses the "Player" tag only if no enemy sees them at the moment they enter; a
		// player seen entering keeps the tag.
		if ((!(this.EnemyToSeeYou()))) {
			this.closetOwner.gameObject.tag = "Untagged";
		}
		mainCollider.enabled = false;
		// Plays "LetIn" forward from its start; ComeOutAction replays the same clip backward from
		// its end (normalizedTime 1, speed -1).
		this.thisAni["LetIn"].normalizedTime = 0;
		this.thisAni["LetIn"].speed = 1;
		this.thisAni.CrossFade("LetIn", 0.1f);
		this.inAction = true;
		this.occupied = true;
		weaponController.state.ExternalAction(this.comeInAnimation, this.comeInAnimation.length, this.gameObject, true);
		weaponController.state.PlaceRelativeExternal(this.transform, true, false);
		weaponController.state.damage.showBlood = false;
		weaponController.state.semiLockedState = true;
		this.closetOwner.rotation = this.transform.rotation;
		yield return new UnityEngine.WaitForSeconds(this.comeInAnimation.length);
		// After the enter clip ends, position changes stop and physics is locked. Clearing
		// inAction then allows the next StartAction to come out.
		weaponController.state.StopExternalPositionChange();
		weaponController.state.lockPhysics = true;
		this.inAction = false;
	}
	
	public virtual System.Collections.IEnumerator ComeOutAction () {
		weaponController.state.lockPhysics = false;
		this.thisAni["LetIn"].normalizedTime = 1;
		this.thisAni["LetIn"].speed = -1;
		this.thisAni.CrossFade("LetIn", 0.1f);
		// occupied is cleared before the exit clip, so an EndAction during the exit reaches
		// Unlock.
		this.occupied = false;
		// Moves the player's enter clip to its last frame before the exit animation starts.
		weaponController.state.aniCont.thisAnimation[this.comeInAnimation.name].normalizedTime = 1;
		weaponController.state.ExternalAction(this.comeOutAnimation, this.comeOutAnimation.length, this.gameObject, true);
		this.inAction = true;
		yield return new UnityEngine.WaitForSeconds(this.comeOutAnimation.length);
		weaponController.state.semiLockedState = false;
		this.inAction = false;
	}
	
	public virtual void Unlock () {
		weaponController.state.EndExternalAction(true);
		// Restores the "Player" tag whether or not ComeInAction removed it.
		this.closetOwner.gameObject.tag = "Player";
		weaponController.state.damage.showBlood = true;
		this.mainCollider.enabled = true;
	}
	
	public virtual bool EnemyToSeeYou () {
		// Only colliders on layer 13 count; the mask is 1 << 13 = 8192, searched within 20 units
		// of the player.
		var seerMask = 1 << (13 & 31);
		var seers = UnityEngine.Physics.OverlapSphere(this.closetOwner.position, 20, seerMask);
		if ((seers.Length == 0)) {
			return false;
		}
		foreach (UnityEngine.Collider currentSeer in seers) {
			// Returns true at the first collider that passes AIHelper.FoundEnemy; the remaining
			// colliders are not checked.
			if (AIHelper.FoundEnemy(currentSeer.transform, 20, 60, 256, @"Player")) {
				return true;
			}
		}
		return false;
	}
	
}
/// <summary>
/// StartAction plays actionAnimation as an external action and shows an objective; EndAction adds
/// 200 bullets, ends the external action and removes that objective. EndAction uses the
/// weaponController stored by the latest StartAction.
/// </summary>
public class HitTheWall : UnityEngine.MonoBehaviour {
	[System.NonSerialized]
	public WeaponController weaponController ;
	public UnityEngine.AnimationClip actionAnimation ;
	public InGameGUI inGameGui ;
	public UnityEngine.Sprite sprite ;
	public string objCode ;
	public virtual void Start () {
		inGameGui = UnityEngine.GameObject.Find("_global").GetComponent<InGameGUI>();
	}
	
	public virtual void StartAction (UnityEngine.Transform owner) {
		UnityEngine.MonoBehaviour.print("action started");
		weaponController = (WeaponController) ((UnityEngine.Component) owner).GetComponent("WeaponController");
		weaponController.state.ExternalAction(this.actionAnimation, this.actionAnimation.length, this.gameObject, true);
		inGameGui.AddNewObjective(objCode, sprite);
	}
	
	public virtual void EndAction () {
		UnityEngine.MonoBehaviour.print("action ended");
		weaponController.AddBullets(200);
		weaponController.state.EndExternalAction(true);
		inGameGui.RemoveObjectiveByCode(objCode);
	}
	
}
/// <summary>
/// Enemy sound set built on SoundManager. It adds a footstep decal ("BootTrace") that is detached
/// from the enemy, flashed at each step sound and faded over the following frames.
/// </summary>
public class AISoundManager : SoundManager {
	public UnityEngine.AudioClip[] soundReactions ;
	public UnityEngine.AudioClip[] searchReactions ;
	[System.NonSerialized]
	public Timer lastReactionTimer ;
	public UnityEngine.AudioClip[] hitSounds ;
	public UnityEngine.AudioClip[] dieSounds ;
	public UnityEngine.AudioClip[] meleeSounds ;
	public UnityEngine.AudioClip[] meleeHits ;
	[System.NonSerialized]
	public UnityEngine.Transform visualSteps ;
	[System.NonSerialized]
	public UnityEngine.Material stepMaterial ;
	[System.NonSerialized]
	public float stepVisibilityLevel ;
	[System.NonSerialized]
	public UnityEngine.MeshRenderer stepRenderer ;
	[System.NonSerialized]
	public int lastStepFoot = 1 ;
	[System.NonSerialized]
	public bool fadeOutSteps ;
	/// <summary>
	/// Replaces the base Start, so audioSrc and lastHitSound must be set here.
	/// </summary>
	public override void Start () {
		audioSrc = this.gameObject.GetComponent<UnityEngine.AudioSource>();
		lastReactionTimer = new Timer();
		lastHitSound = new Timer();
		SetVisualSteps();
	}
	
	public override void Update () {
		if (autoplaySteps) {
			base.AutoplaySteps();
		}
		if (fadeOutSteps) {
			FadeOutVisualSteps();
		}
	}
	
	public virtual void SetVisualSteps () {
		visualSteps = this.transform.Find("BootTrace");
		// Without a BootTrace child only a warning is logged; PlayRandomStep and OnDestroy check
		// visualSteps before touching the decal.
		if ((!((UnityEngine.Object) (this.visualSteps)))) {
			UnityEngine.Debug.LogWarning("please, add stepObject to AI\'s root");
		}
		else {
			this.stepRenderer = this.visualSteps.gameObject.GetComponent<UnityEngine.MeshRenderer>();
			// Gives the decal its own material so fading it does not change other renderers that
			// share the original. Only the main texture is copied over; other properties take the
			// shader's defaults.
			stepMaterial = new UnityEngine.Material(stepRenderer.sharedMaterial.shader);
			this.stepMaterial.mainTexture = this.stepRenderer.sharedMaterial.mainTexture;
			this.stepRenderer.sharedMaterial = this.stepMaterial;
			this.stepMaterial.SetFloat("_Multiplier", 0);
			// Detached so the trace stays where the step happened while the enemy moves on.
			this.visualSteps.parent = null;
		}
	}
	
	public virtual void ShowVisualStep () {
		// Fading at 10 per second, a level of 6 drops below 0.1 after about 0.59 s and is then
		// forced to 0.
		this.stepVisibilityLevel = 6;
		this.stepMaterial.SetFloat("_Multiplier", this.stepVisibilityLevel);
		this.visualSteps.position = this.transform.position;
		this.visualSteps.rotation = this.transform.rotation;
		// The x scale alternates between 1 and -1, mirroring the print for each foot.
		this.visualSteps.localScale = new UnityEngine.Vector3(this.lastStepFoot, 1, 1);
		this.lastStepFoot *= -1;
		this.fadeOutSteps = true;
	}
	
	public virtual void FadeOutVisualSteps () {
		this.stepVisibilityLevel -= (10 * UnityEngine.Time.deltaTime);
		this.stepMaterial.SetFloat("_Multiplier", this.stepVisibilityLevel);
		if ((!(stepVisibilityLevel >= 0.1f))) {
			this.stepMaterial.SetFloat("_Multiplier", 0);
			this.fadeOutSteps = false;
		}
	}
	
	public override void PlayRandomStep () {
		audioSrc.PlayOneShot(steps[UnityEngine.Random.Range(0, steps.Length)], ((stepVolume * volumeChange) * stepVolumeBoost));
		if ((bool)(this.visualSteps)) {
			ShowVisualStep();
		}
	}
	
	public virtual void ReactToSound () {
		// For an empty array Random.Range(0, 0) returns 0; the length check below keeps that index
		// unused.
		var clipIndex = UnityEngine.Random.Range(0, this.soundReactions.Length);
		if ((this.soundReactions.Length > 0)) {
			audioSrc.PlayOneShot(this.soundReactions[clipIndex]);
		}
		// The timer resets even when no clip plays, which still delays the next SearchReaction.
		this.lastReactionTimer.Reset();
	}
	
	public virtual void SearchReaction () {
		var clipIndex = UnityEngine.Random.Range(0, this.searchReactions.Length);
		if (((this.searchReactions.Length > 0) && (!(this.lastReactionTimer.Seconds() <= 4)))) {
			audioSrc.PlayOneShot(this.searchReactions[clipIndex]);
			this.lastReactionTimer.Reset();
		}
	}
	
	public virtual void HitSound () {
		var clipIndex = UnityEngine.Random.Range(0, this.hitSounds.Length);
		// At most one hit sound per second (strictly more than 1 s apart). Stop cuts off whatever
		// is currently playing first.
		if (((this.hitSounds.Length > 0) && (!(this.lastHitSound.Seconds() <= 1)))) {
			audioSrc.Stop();
			audioSrc.PlayOneShot(this.hitSounds[clipIndex]);
			this.lastHitSound.Reset();
		}
	}
	
	public virtual void DieSound () {
		audioSrc.Stop();
		var clipIndex = UnityEngine.Random.Range(0, this.dieSounds.Length);
		if ((this.dieSounds.Length > 0)) {
			audioSrc.PlayOneShot(this.dieSounds[clipIndex]);
		}
	}
	
	public virtual void MeleeGuyJumpAttack () {
		// meleeSounds must hold at least one clip, and MeleeGuyAttack's number must be a valid
		// index.
		audioSrc.PlayOneShot(this.meleeSounds[0]);
	}
	
	public virtual void MeleeGuyAttack (int number) {
		audioSrc.PlayOneShot(this.meleeSounds[number]);
	}
	
	public virtual void MeleeHit () {
		var clipIndex = UnityEngine.Random.Range(0, this.meleeHits.Length);
		// meleeHits must hold at least one clip here, because the index is used without a length
		// check.
		audioSrc.PlayOneShot(this.meleeHits[clipIndex]);
	}
	
	public virtual void OnDestroy () {
		// The decal and its material are no longer children of this object, so they are destroyed
		// explicitly; both exist only when BootTrace was found.
		if ((bool)(this.visualSteps)) {
			UnityEngine.Object.Destroy(this.visualSteps.gameObject);
			UnityEngine.Object.Destroy(this.stepMaterial);
		}
	}
	
}
