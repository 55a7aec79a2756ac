/*
 * Drives a player character's legacy Animation component, choosing and blending body and weapon
 * clips from the CharacterController's horizontal speed, and passing step timing and volume to a
 * SoundManager. Start caches sibling components and rig bones and sets layers and blend modes on
 * named clips; Update and LateUpdate read those caches, so Start must run first. Each Update calls
 * whichever no-argument method currentAnimation holds, Free by default, and SideWalks and
 * NonTriggerWalks have the same shape. LateUpdate then overrides the animated spine rotation,
 * easing it toward the camera holder's rotation while zoomed or in fpsMode. The remaining public
 * methods are one-shot entry points that swap weapon clips or crossfade action clips on higher
 * layers.
 */
using Boo.Lang;
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class AnimationController : MonoBehaviour
{
	/// <summary>
	/// Current weapon clips, replaced through ReplaceAnimations (stay layer 1, walk 5, run 3). Free
	/// reads the walk and run names without a check, so both must be assigned before Free runs.
	/// </summary>
	public AnimationClip weaponStayAnimation;

	public AnimationClip weaponWalkAnimation;

	public AnimationClip weaponRunAnimation;

	/// <summary>
	/// May be left unset: every use is guarded by its implicit bool test. When assigned it is
	/// chest-mixed on layer 10.
	/// </summary>
	public AnimationClip aimAnimation;

	/// <summary>
	/// AnimateFire and the reload methods read these names directly, so they must be set before
	/// those calls.
	/// </summary>
	public AnimationClip shootAnimation;

	public AnimationClip reloadAnimation;

	/// <summary>
	/// SetPickUpAnimation and PutDownAnimation fill these; BlendOutHoldAnimation needs both.
	/// </summary>
	public AnimationClip pickUpAnimation;

	public AnimationClip holdAnimation;

	public AnimationClip putDownAnimation;

	[NonSerialized]
	public PlayerStateMachine state;

	[NonSerialized]
	public MotorMotionInput motionInput;

	[NonSerialized]
	public SoundManager soundManager;

	[NonSerialized]
	public Animation thisAnimation;

	/// <summary>
	/// The per-frame behaviour Update invokes; the constructor sets it to Free.
	/// </summary>
	[NonSerialized]
	public Action currentAnimation;

	[NonSerialized]
	public CharacterController charCont;

	/// <summary>
	/// Velocity with y zeroed, so jumping or falling does not count toward the walk and run speed
	/// bands.
	/// </summary>
	[NonSerialized]
	public Vector3 horizontalVelocity;

	[NonSerialized]
	public Transform spine;

	[NonSerialized]
	public Transform chest;

	[NonSerialized]
	public Transform neck;

	[NonSerialized]
	public Transform shoulderL;

	[NonSerialized]
	public Transform shoulderR;

	/// <summary>
	/// Maps horizontal speed to SoundManager.stepDelay.
	/// </summary>
	public AnimationCurve stepSoundSync;

	public Transform virtualSpine;

	[NonSerialized]
	public float tilt;

	/// <summary>
	/// The animated spine rotation for this frame with a +90 degree Z offset; LateUpdate rewrites
	/// it every frame.
	/// </summary>
	public Quaternion spineAniRotation;

	public float spineAniXRotation;

	/// <summary>
	/// Weight in 0..1 of camera rotation over animated spine rotation. It moves 4 per second, so a
	/// full swing takes 0.25 s.
	/// </summary>
	public float spineInfluence;

	public bool shrinkNeck;

	/// <summary>
	/// Yaw stored at the end of each Free call, so the next call can measure the turn.
	/// </summary>
	[NonSerialized]
	public float lastEulerAnglesY;

	public AnimationController()
	{
		this.currentAnimation = new Action(this.Free);
		// Starting at 1 puts the spine fully on the camera in the first frame; LateUpdate eases it
		// down if not zoomed.
		this.spineInfluence = 1f;
	}

	public virtual void Start()
	{
		this.soundManager = this.GetComponent<SoundManager>();
		this.charCont = (CharacterController)this.GetComponent("CharacterController");
		this.state = (PlayerStateMachine)this.GetComponent("PlayerStateMachine");
		this.motionInput = (MotorMotionInput)this.GetComponent("MotorMotionInput");
		this.thisAnimation = this.GetComponent<Animation>();
		this.chest = this.transform.Find("/Player/metarig/hips/spine/chest");
		this.neck = this.transform.Find("/Player/metarig/hips/spine/chest/neck");
		// The shoulders are looked up relative to chest, so chest must be found first.
		this.shoulderL = this.chest.Find("shoulder_L");
		this.shoulderR = this.chest.Find("shoulder_R");
		this.spine = this.transform.Find("/Player/metarig/hips/spine");
		this.horizontalVelocity = this.charCont.velocity;
		// In legacy Animation, higher layers take weight first and lower layers get the rest. Each
		// named clip must exist on the component, because the indexer returns null for an unknown
		// name.
		this.thisAnimation["PlayerDefaultStay"].layer = 0;
		this.thisAnimation["PlayerDefaultRun"].layer = 2;
		this.thisAnimation["PlayerDefaultWalk"].layer = 4;
		this.thisAnimation["Backwards"].layer = 4;
		this.thisAnimation["Strafe"].layer = 4;
		this.thisAnimation["PickUp"].layer = 6;
		this.thisAnimation["FrontAttack0"].layer = 10;
		this.thisAnimation["FrontAttack1"].layer = 10;
		this.thisAnimation["BackAttack"].layer = 10;
		// Additive, played once, and mixed only from the spine down, so a hit flinch layers over
		// locomotion.
		this.thisAnimation["GetHit0"].blendMode = AnimationBlendMode.Additive;
		this.thisAnimation["GetHit0"].wrapMode = WrapMode.Once;
		this.thisAnimation["GetHit0"].AddMixingTransform(this.spine);
		// Additive so the lean adds onto whatever locomotion clip is playing.
		this.thisAnimation["TiltRight"].blendMode = AnimationBlendMode.Additive;
		this.thisAnimation["TiltLeft"].blendMode = AnimationBlendMode.Additive;
		// Seeds the stored yaw so the first tilt in Free is not a jump from zero.
		this.lastEulerAnglesY = this.transform.eulerAngles.y;
		this.thisAnimation["AimGrenade"].layer = 10;
		this.thisAnimation["AimGrenade"].AddMixingTransform(this.spine);
		this.thisAnimation["ThrowGrenade"].layer = 11;
		this.thisAnimation["UseHealthPackInj"].layer = 30;
		this.thisAnimation.Play("PlayerDefaultStay");
	}

	public virtual void Update()
	{
		this.horizontalVelocity = new Vector3(this.charCont.velocity.x, 0, this.charCont.velocity.z);
		this.currentAnimation.Invoke();
	}

	public virtual void LateUpdate()
	{
		// LateUpdate runs after animation is sampled, so this override holds for the rendered
		// frame.
		this.spineAniRotation = this.spine.rotation;
		// The offset is removed again after the lerp. At influence 0 the result is the animated
		// rotation unchanged; at 1 it is the camera rotation times Euler(0,0,-90).
		this.spineAniRotation *= Quaternion.Euler(0, 0, 90);
		if (this.motionInput.zoomed || this.motionInput.fpsMode)
		{
			// At 60 fps this adds about 0.067 per frame, so 0 reaches 1 in roughly 15 frames.
			this.spineInfluence += Time.deltaTime * 4;
			this.spineInfluence = Mathf.Clamp(this.spineInfluence, 0, 1);
		}
		else
		{
			this.spineInfluence -= Time.deltaTime * 4;
			this.spineInfluence = Mathf.Clamp(this.spineInfluence, 0, 1);
		}
		Quaternion cameraRotation = MotorMotionInput.cameraHolder.rotation;
		Quaternion spineRotation = Quaternion.Lerp(this.spineAniRotation, cameraRotation, this.spineInfluence);
		spineRotation *= Quaternion.Euler(0, 0, -90);
		this.spine.rotation = spineRotation;
		this.motionInput.FPSCameraMovement();
		if (this.shrinkNeck)
		{
			// Reapplied every LateUpdate while the flag is set.
			this.neck.localScale = new Vector3(0, 0, 0);
		}
	}

	public virtual void Free()
	{
		// Calls CloseCameraMode when in fpsMode, or when the trigger is off and currentWeapon is
		// above 0.
		if (this.state.motion.fpsMode == true || (!this.state.triggerIsOn && this.state.weaponCont.currentWeapon > 0))
		{
			this.state.CloseCameraMode();
		}
		// Fades out the directional and aim clips that SideWalks or NonTriggerWalks may have left
		// running.
		this.thisAnimation.Blend("Backwards", 0, 0.2f);
		this.thisAnimation.Blend("Strafe", 0, 0.2f);
		if ((bool)this.aimAnimation)
		{
			this.thisAnimation.Blend(this.aimAnimation.name, 0, 0.2f);
		}
		// Three speed bands: above 3 runs, above 0.1 walks, otherwise stands.
		if (this.horizontalVelocity.magnitude > 3)
		{
			this.soundManager.autoplaySteps = true;
			// At a speed of 4.5, run playback is 4.5/7 ≈ 0.64, the run target weight is 4.5/6 =
			// 0.75, and step volumeChange is 0.75.
			var runPlaybackSpeed = this.horizontalVelocity.magnitude / 7;
			this.thisAnimation["PlayerDefaultRun"].speed = runPlaybackSpeed;
			this.thisAnimation[this.weaponRunAnimation.name].speed = runPlaybackSpeed;
			this.thisAnimation.Blend("PlayerDefaultWalk", 0, 0.2f);
			this.thisAnimation.Blend(this.weaponWalkAnimation.name, 0, 0.2f);
			this.thisAnimation.Blend("PlayerDefaultRun", this.horizontalVelocity.magnitude / 6, 0.2f);
			this.thisAnimation.Blend(this.weaponRunAnimation.name, this.horizontalVelocity.magnitude / 6, 0.2f);
			this.soundManager.stepDelay = this.stepSoundSync.Evaluate(this.horizontalVelocity.magnitude);
			this.soundManager.volumeChange = this.horizontalVelocity.magnitude / 6;
		}
		else
			if (this.horizontalVelocity.magnitude > 0.1f)
			{
				this.soundManager.autoplaySteps = true;
				// At a speed of 1, walk playback is 0.5. Walk weights are fixed at 1 in this band.
				var walkPlaybackSpeed = this.horizontalVelocity.magnitude / 2;
				this.thisAnimation["PlayerDefaultWalk"].speed = walkPlaybackSpeed;
				this.thisAnimation[this.weaponWalkAnimation.name].speed = walkPlaybackSpeed;
				this.thisAnimation.Blend("PlayerDefaultWalk", 1, 0.2f);
				this.thisAnimation.Blend(this.weaponWalkAnimation.name, 1, 0.2f);
				this.thisAnimation.Blend("PlayerDefaultRun", 0, 0.2f);
				this.thisAnimation.Blend(this.weaponRunAnimation.name, 0, 0.2f);
				this.soundManager.stepDelay = this.stepSoundSync.Evaluate(this.horizontalVelocity.magnitude);
				this.soundManager.volumeChange = this.horizontalVelocity.magnitude / 6;
			}
			else
			{
				// Stops footsteps and fades every moving clip back to the stay clip.
				this.soundManager.autoplaySteps = false;
				this.thisAnimation.Blend("PlayerDefaultRun", 0, 0.2f);
				this.thisAnimation.Blend(this.weaponRunAnimation.name, 0, 0.2f);
				this.thisAnimation.Blend("PlayerDefaultWalk", 0, 0.2f);
				this.thisAnimation.Blend(this.weaponWalkAnimation.name, 0, 0.2f);
				this.thisAnimation.CrossFade("PlayerDefaultStay", 0.2f);
			}
		this.tilt = this.transform.eulerAngles.y - this.lastEulerAnglesY;
		// A turn through north wraps by 360 degrees; this brings it back into -180..180.
		this.tilt = (this.tilt + 540) % 360 - 180;
		// Scales the turn by speed and clamps it. A 2 degree turn at speed 5 gives 2/20*5 = 0.5; 4
		// degrees at speed 6 gives 1.2, clamped to 1.
		this.tilt = Mathf.Clamp(this.tilt / 20 * this.horizontalVelocity.magnitude, -1, 1);
		// The two clips get targets of opposite sign from the same tilt value.
		this.thisAnimation.Blend("TiltRight", -this.tilt, 0.1f);
		this.thisAnimation.Blend("TiltLeft", this.tilt, 0.1f);
		this.lastEulerAnglesY = this.transform.eulerAngles.y;
	}

	public virtual void SideWalks()
	{
		// Footsteps, run and tilt are switched off here because Free, which normally manages them,
		// is not running.
		this.soundManager.autoplaySteps = false;
		this.thisAnimation.Blend("PlayerDefaultRun", 0, 0.2f);
		this.thisAnimation.Blend("TiltRight", 0, 0.1f);
		this.thisAnimation.Blend("TiltLeft", 0, 0.1f);
		// Angles to the body's forward and right axes select the clips. Moving straight right
		// gives forward 90 and right 0, so walk and backwards fade and Strafe plays forward.
		// Moving back-left gives 135 and 135, so Backwards plays and Strafe plays reversed.
		var forwardAngle = Vector3.Angle(this.horizontalVelocity, this.transform.TransformDirection(Vector3.forward));
		var rightAngle = Vector3.Angle(this.horizontalVelocity, this.transform.TransformDirection(Vector3.right));
		if (this.horizontalVelocity.magnitude > 0.2f)
		{
			if (forwardAngle < 45)
			{
				this.thisAnimation.CrossFade("PlayerDefaultWalk");
			}
			else
				if (forwardAngle > 120)
				{
					this.thisAnimation.CrossFade("Backwards");
				}
				else
				{
					this.thisAnimation.Blend("PlayerDefaultWalk", 0, 0.3f);
					this.thisAnimation.Blend("Backwards", 0, 0.3f);
				}
			if (rightAngle < 50)
			{
				this.thisAnimation.Blend("Strafe", 1, 0.3f);
				// The sign of the speed picks the strafe direction: positive for rightward,
				// negative for leftward.
				this.thisAnimation["Strafe"].speed = this.horizontalVelocity.magnitude / 1.2f;
			}
			else
				if (rightAngle > 110)
				{
					this.thisAnimation.Blend("Strafe", 1, 0.3f);
					this.thisAnimation["Strafe"].speed = -this.horizontalVelocity.magnitude / 1.2f;
				}
				else
				{
					this.thisAnimation.Blend("Strafe", 0, 0.3f);
				}
			this.thisAnimation["PlayerDefaultWalk"].speed = this.horizontalVelocity.magnitude / 1.5f;
			this.thisAnimation["Backwards"].speed = this.horizontalVelocity.magnitude;
		}
		else
		{
			this.thisAnimation.Blend("PlayerDefaultWalk", 0, 0.2f);
			this.thisAnimation.Blend("Backwards", 0, 0.2f);
			this.thisAnimation.Blend("Strafe", 0, 0.2f);
		}
	}

	public virtual void NonTriggerWalks()
	{
		// With currentWeapon below 1 this only calls FarCameraMode and changes no clip.
		if (this.state.weaponCont.currentWeapon < 1)
		{
			this.state.FarCameraMode();
		}
		else
		{
			// Caps sideways and backwards speed at 2.5 on the motor while this mode is active.
			this.state.charMot.movement.maxSidewaysSpeed = 2.5f;
			this.state.charMot.movement.maxBackwardsSpeed = 2.5f;
			// The aim clip goes fully on only while the camera is locked.
			if ((bool)this.aimAnimation && this.state.cameraIsLocked)
			{
				this.thisAnimation.Blend(this.aimAnimation.name, 1, 0.3f);
			}
			var forwardAngle = Vector3.Angle(this.horizontalVelocity, this.transform.TransformDirection(Vector3.forward));
			var rightAngle = Vector3.Angle(this.horizontalVelocity, this.transform.TransformDirection(Vector3.right));
			if (this.horizontalVelocity.magnitude > 0.2f)
			{
				if (forwardAngle < 45)
				{
					// Same direction rules as SideWalks, but the run clip is used where SideWalks
					// uses walk.
					this.thisAnimation.CrossFade("PlayerDefaultRun");
				}
				else
					if (forwardAngle > 120)
					{
						this.thisAnimation.CrossFade("Backwards");
					}
					else
					{
						this.thisAnimation.Blend("PlayerDefaultRun", 0, 0.3f);
						this.thisAnimation.Blend("Backwards", 0, 0.3f);
					}
				if (rightAngle < 50)
				{
					this.thisAnimation.Blend("Strafe", 1, 0.3f);
					this.thisAnimation["Strafe"].speed = this.horizontalVelocity.magnitude / 1.2f;
				}
				else
					if (rightAngle > 110)
					{
						this.thisAnimation.Blend("Strafe", 1, 0.3f);
						this.thisAnimation["Strafe"].speed = -this.horizontalVelocity.magnitude / 1.2f;
					}
					else
					{
						this.thisAnimation.Blend("Strafe", 0, 0.3f);
					}
				// At a speed of 3, run playback is 0.5 and backwards playback is 1.5.
				var runPlaybackSpeed = this.horizontalVelocity.magnitude / 6;
				this.thisAnimation["PlayerDefaultRun"].speed = runPlaybackSpeed;
				this.thisAnimation["Backwards"].speed = this.horizontalVelocity.magnitude / 2;
			}
			else
			{
				this.thisAnimation.Blend("PlayerDefaultRun", 0, 0.2f);
				this.thisAnimation.Blend("Backwards", 0, 0.2f);
				this.thisAnimation.Blend("Strafe", 0, 0.2f);
			}
		}
	}

	public virtual void ReplaceAnimations(AnimationClip stay, AnimationClip walk, AnimationClip run, AnimationClip aim, AnimationClip shoot, AnimationClip reload)
	{
		// This checks the old aim clip; the check at the end uses the possibly new one. Either way
		// the aim weight is snapped to 0.
		if ((bool)this.aimAnimation && this.state.cameraIsLocked)
		{
			this.thisAnimation.Blend(this.aimAnimation.name, 0, (float)0);
		}
		// A null argument leaves that slot alone. A new stay, walk or run clip first fades out the
		// old one by name, so that slot must already hold a clip when it changes.
		if ((bool)stay)
		{
			if (this.weaponStayAnimation != stay)
			{
				this.thisAnimation.Blend(this.weaponStayAnimation.name, 0, 0.2f);
				this.thisAnimation.AddClip(stay, stay.name);
				this.weaponStayAnimation = stay;
				this.thisAnimation[this.weaponStayAnimation.name].layer = 1;
			}
			// The chest mixing and the crossfade happen on every call with a stay clip, even when
			// it is unchanged.
			this.thisAnimation[this.weaponStayAnimation.name].AddMixingTransform(this.chest);
			this.thisAnimation.CrossFade(this.weaponStayAnimation.name, 0.2f);
		}
		if ((bool)walk && this.weaponWalkAnimation != walk)
		{
			this.thisAnimation.Blend(this.weaponWalkAnimation.name, 0, 0.2f);
			this.thisAnimation.AddClip(walk, walk.name);
			this.weaponWalkAnimation = walk;
			this.thisAnimation[this.weaponWalkAnimation.name].layer = 5;
			// Shoulder mixing, recursive by default, limits the weapon walk clip to the arms.
			this.thisAnimation[this.weaponWalkAnimation.name].AddMixingTransform(this.shoulderR);
			this.thisAnimation[this.weaponWalkAnimation.name].AddMixingTransform(this.shoulderL);
		}
		if ((bool)run)
		{
			if (this.weaponRunAnimation != run)
			{
				this.thisAnimation.Blend(this.weaponRunAnimation.name, 0, 0.2f);
				this.thisAnimation.AddClip(run, run.name);
				this.weaponRunAnimation = run;
				this.thisAnimation[this.weaponRunAnimation.name].layer = 3;
			}
			// Shoulder mixing is added on every call with a run clip, whether or not it changed.
			this.thisAnimation[this.weaponRunAnimation.name].AddMixingTransform(this.shoulderR);
			this.thisAnimation[this.weaponRunAnimation.name].AddMixingTransform(this.shoulderL);
		}
		if ((bool)aim && this.aimAnimation != aim)
		{
			this.thisAnimation.AddClip(aim, aim.name);
			this.aimAnimation = aim;
			this.thisAnimation[this.aimAnimation.name].AddMixingTransform(this.chest);
			this.thisAnimation[this.aimAnimation.name].layer = 10;
		}
		if ((bool)shoot && this.shootAnimation != shoot)
		{
			this.thisAnimation.AddClip(shoot, shoot.name);
			this.shootAnimation = shoot;
			this.thisAnimation[this.shootAnimation.name].AddMixingTransform(this.chest);
			this.thisAnimation[this.shootAnimation.name].layer = 11;
		}
		// Unlike the other slots, reload has no same-clip check and is re-added and reconfigured
		// on every call.
		if ((bool)reload)
		{
			this.thisAnimation.AddClip(reload, reload.name);
			this.reloadAnimation = reload;
			this.thisAnimation[this.reloadAnimation.name].AddMixingTransform(this.chest);
			this.thisAnimation[this.reloadAnimation.name].layer = 12;
		}
		if ((bool)this.aimAnimation && this.state.cameraIsLocked)
		{
			this.thisAnimation.Blend(this.aimAnimation.name, 0, (float)0);
		}
	}

	public virtual void AnimateFire()
	{
		// A zero fade switches at once, and the shoot clip is not rewound first, unlike reload and
		// pick-up.
		this.thisAnimation.CrossFade(this.shootAnimation.name, (float)0);
	}

	public virtual void AnimateReloading()
	{
		// Rewinds first so a repeated reload starts from the beginning rather than resuming.
		this.thisAnimation[this.reloadAnimation.name].normalizedTime = (float)0;
		this.thisAnimation.CrossFade(this.reloadAnimation.name, 0.2f);
	}

	public virtual void EndReloading()
	{
		this.thisAnimation.Blend(this.reloadAnimation.name, 0, 0.1f);
	}

	public virtual void AnimatePickUp()
	{
		this.thisAnimation["PickUp"].normalizedTime = (float)0;
		this.thisAnimation.CrossFade("PickUp", 0.2f);
	}

	public virtual void EndPickUp()
	{
		this.thisAnimation.Blend("PickUp", 0, 0.2f);
	}

	public virtual void AnimateFrontMeleeAttack()
	{
		// The integer Range excludes its max, so i is 0 or 1, picking FrontAttack0 or
		// FrontAttack1, both on layer 10 from Start.
		var i = UnityEngine.Random.Range(0, 2);
		this.soundManager.PlayRandomKnifeSound();
		this.thisAnimation["FrontAttack" + i].normalizedTime = (float)0;
		this.thisAnimation.CrossFade("FrontAttack" + i, 0.2f);
	}

	public virtual void AnimateBackMeleeAttack()
	{
		this.soundManager.PlayRandomKnifeSound();
		this.thisAnimation["BackAttack"].normalizedTime = (float)0;
		this.thisAnimation.CrossFade("BackAttack", 0.2f);
	}

	public virtual void AnimateAction(AnimationClip ani)
	{
		this.thisAnimation.AddClip(ani, ani.name);
		// Layer 100 is above every other layer set in this class (the next highest is 51), so the
		// action takes weight first. The clip is added again on each call.
		this.thisAnimation[ani.name].layer = 100;
		this.thisAnimation.CrossFade(ani.name, 0.2f);
	}

	public virtual void AnimateAction(AnimationClip ani, float fadeTime)
	{
		this.thisAnimation.AddClip(ani, ani.name);
		this.thisAnimation[ani.name].layer = 100;
		this.thisAnimation.CrossFade(ani.name, fadeTime);
	}

	public virtual void AnimateGrenadeAim()
	{
		// AimGrenade is on layer 10 and mixed from the spine down, set in Start.
		this.thisAnimation.CrossFade("AimGrenade", 0.2f);
	}

	public virtual void AnimateGrenadeThrow()
	{
		// Snaps aim off and restarts the throw (layer 11) with no fade.
		this.thisAnimation.Blend("AimGrenade", 0, (float)0);
		this.thisAnimation["ThrowGrenade"].normalizedTime = (float)0;
		this.thisAnimation.CrossFade("ThrowGrenade", (float)0);
	}

	public virtual void SetPickUpAnimation(AnimationClip aniclip)
	{
		// The same clip is added twice: under its own name on layer 50 for the full body, and as
		// "hold" on layer 49 mixed on the chest. SetOnlyHoldAnimation later fades the full-body
		// copy, leaving the chest-only hold.
		this.thisAnimation.AddClip(aniclip, aniclip.name);
		this.pickUpAnimation = aniclip;
		this.thisAnimation.AddClip(aniclip, "hold");
		this.thisAnimation["hold"].layer = 49;
		this.thisAnimation[this.pickUpAnimation.name].layer = 50;
		this.thisAnimation["hold"].AddMixingTransform(this.chest);
		this.thisAnimation.CrossFade(this.pickUpAnimation.name, (float)0);
		this.thisAnimation.CrossFade("hold", (float)0);
	}

	public virtual void SetOnlyHoldAnimation()
	{
		this.thisAnimation.Blend(this.pickUpAnimation.name, 0, 0.3f);
	}

	public virtual void BlendOutHoldAnimation()
	{
		// Disables and rewinds the pick-up state, snaps hold off, and fades the put-down clip.
		// SetPickUpAnimation and PutDownAnimation must both have run before this.
		this.thisAnimation[this.pickUpAnimation.name].enabled = false;
		this.thisAnimation.Blend("hold", 0, (float)0);
		this.thisAnimation[this.pickUpAnimation.name].normalizedTime = (float)0;
		this.thisAnimation.Blend(this.putDownAnimation.name, 0, 0.2f);
	}

	public virtual void PutDownAnimation(AnimationClip aniclip)
	{
		this.thisAnimation.AddClip(aniclip, aniclip.name);
		this.putDownAnimation = aniclip;
		// Layer 51 sits just above the pick-up copy on layer 50.
		this.thisAnimation[this.putDownAnimation.name].layer = 51;
		this.thisAnimation.CrossFade(this.putDownAnimation.name, 0.1f);
	}

	public virtual void HealAnimation()
	{
		// UseHealthPackInj is on layer 30 from Start, above locomotion and weapon layers.
		this.thisAnimation.CrossFade("UseHealthPackInj", 0.2f);
	}

	public virtual void AnimateGettingHit()
	{
		// Additive on the spine and played once, so the flinch lays over whatever else plays.
		this.thisAnimation["GetHit0"].normalizedTime = (float)0;
		// With WrapMode.Once from Start, the flinch plays one pass and then stops.
		this.thisAnimation.Blend("GetHit0", 1, 0.1f);
	}
}
