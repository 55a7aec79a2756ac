/*
 * An automatic-rifle variant of the support bot, with the same aim, fire and reload cycle as the
 * spread-shot bot but a 30-round magazine. It keeps the base class's one-element directions array,
 * so each shot casts a single jittered ray toward the target. The aim pose fades out over 0.3
 * seconds when the bot stops aiming.
 */
using System;
using UnityEngine;

[Serializable]
public class SupportStorm : SupportBot
{
	/// <summary>
	/// Sets only the magazine size; directions stays at the single slot that AssignOwnVariables
	/// created.
	/// </summary>
	public override void LegacyAwake () {
		this.bulletsLeft = 30;
	}
	
	public override void BotAttack () {
		AimWeapon();
	}
	
	public virtual void AimWeapon () {
		currentAction = Wait;
		if (navAgent.enabled) navAgent.Stop();
		thisAnimation.CrossFade(aimAnimation.name, 0.2f);
		lastMoveTimer.Reset();
		currentAction = AimingProcess;
	}
	
	public virtual void AimingProcess () {
		RotateToTarget();
		if (lastMoveTimer.Seconds() > thisAnimation[aimAnimation.name].length * 1.5f) currentAction = InAiming;
	}
	
	public virtual void InAiming () {
		// The leash check comes first, so the bot abandons a fight to follow the player once it
		// strays past maxDistanceFromPlayer.
		if (Vector3.Distance(thisTransform.position, followTarget.position) > maxDistanceFromPlayer) FollowPlayerPos(); else if (InStraightView()) {
			lastMoveTimer.Reset();
			if (!InAttackRadius()) {
				thisAnimation.Blend(aimAnimation.name, 0, 0.3f);
				Idle();
			} else {
				RotateToTarget();
				if (CanShoot()) {
					thisAnimation.CrossFade(shootAnimation.name, 0);
					Fire(targetObject.position - thisTransform.position);
				}
			}
		} else {
			thisAnimation.Blend(aimAnimation.name, 0, 0.3f);
			Idle();
		}
	}
	
	public virtual bool CanShoot () {
		// Time.time minus the initial -10 exceeds customFireRate, so the first shot is never
		// delayed.
		canShoot = Time.time - lastShotTime;
		if (canShoot > customFireRate) {
			lastShotTime = Time.time;
			return true;
		} else return false;
	}
	
	public virtual void Fire (Vector3 aimDirection) {
		// Only one ray is cast: the aim vector plus a local jitter of up to ±disaccuracy. A first
		// hit on layer 9 within 30 units absorbs the shot without damage.
		if (bulletsLeft > 0) {
			int layer = 2560;
			Quaternion rot = Quaternion.LookRotation(aimDirection);
			// The origin sits 1.6 units along the bot's up axis, and the zero offset leaves
			// rayOrigin equal to it.
			Vector3 position = thisTransform.rotation * new Vector3(0, 1.6f, 0) + thisTransform.position;
			Vector3 rayOrigin = rot * new Vector3(0, 0, 0) + position;
			RaycastHit hit = new RaycastHit();
			this.directions[0] = thisTransform.TransformDirection(new Vector3(UnityEngine.Random.Range(-disaccuracy, disaccuracy), UnityEngine.Random.Range(-disaccuracy, disaccuracy), 1));
			TurnCollidersOff();
			for (int i = 0; i < this.directions.Length; i++) {
				if (Physics.Raycast(rayOrigin, aimDirection + this.directions[i], out hit, 30, layer)) {
					if (hit.collider.gameObject.layer == 9) {
						continue;
					}
					DamageParams damageParams = new DamageParams(thisTransform, hit.point, 20, damage);
					hit.collider.SendMessage("GetDamage", damageParams, SendMessageOptions.DontRequireReceiver);
				}
			}
			TurnCollidersOn();
			TurnLightOn();
			if (weaponSound && sound) sound.PlayOneShot(weaponSound);
			// After 30 shots, the next permitted shot reloads instead of firing.
			bulletsLeft -= 1;
		} else Reload ();
	}
	
	public virtual void Reload () {
		if (weaponReloadSound && sound) sound.PlayOneShot(weaponReloadSound, 0.5f);
		thisAnimation.CrossFade(reloadAnimation.name);
		Animation weaponAni = weapon.GetComponent<Animation>();
		if (weaponAni) weaponAni.CrossFade("Reload");
		// The magazine is refilled at the start of the reload, and Reloading returns to Idle once
		// the reload clip's length has passed.
		this.bulletsLeft = 30;
		lastActionTimer.Reset();
		currentAction = Reloading;
	}
	
	public virtual void Reloading () {
		if (lastActionTimer.Seconds() > thisAnimation[reloadAnimation.name].length) Idle();
	}
	
	public virtual void TurnLightOn () {
		// Keeps only one TurnLightOff pending, so the flash stays lit for 0.05 seconds after the
		// latest shot.
		CancelInvoke();
		flash.enabled = true;
		int roll = UnityEngine.Random.Range(0, 360);
		Vector3 muzzleAngles = muzzle.localEulerAngles;
		muzzleAngles.z = roll;
		muzzle.localEulerAngles = muzzleAngles;
		muzzleRenderer.enabled = true;
		Invoke("TurnLightOff", 0.05f);
	}
	
	public virtual void TurnLightOff () {
		flash.enabled = false;
		muzzleRenderer.enabled = false;
	}
}
