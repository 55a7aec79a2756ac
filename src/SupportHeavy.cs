/*
 * Turns the support bot into a spread-shot shooter. BotAttack stops the agent and plays the aim
 * clip, AimingProcess turns the bot toward the target for 1.5 times the aim clip's length, and
 * InAiming then fires whenever the CanShoot cooldown allows. Each shot casts seven rays, one
 * jittered toward the target and six spread around it. After eight shots the next Fire reloads
 * instead and waits out the reload clip before Idle, and the flash and muzzle mesh blink for 0.05
 * seconds per shot.
 */
using System;
using UnityEngine;

[Serializable]
public class SupportHeavy : SupportBot
{
	[HideInInspector]
	public int shootRadius = 14;
	
	/// <summary>
	/// Runs after AssignOwnVariables, so the seven-slot array replaces the base one-ray array and
	/// Fire takes the spread branch.
	/// </summary>
	public override void LegacyAwake() {
		this.bulletsLeft = 8;
		this.directions = new Vector3[7];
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
		// Example: a 1-second aim clip holds the bot in this turning state for 1.5 seconds.
		if (lastMoveTimer.Seconds() > thisAnimation[aimAnimation.name].length * 1.5f) currentAction = InAiming;
	}
	
	public virtual void InAiming () {
		// Staying near the player takes priority over shooting, and the bot drops its aim and
		// idles when the enemy leaves view or attack range.
		if (Vector3.Distance(thisTransform.position, followTarget.position) > maxDistanceFromPlayer) FollowPlayerPos(); else if (InStraightView()) {
			lastMoveTimer.Reset();
			if (!InAttackRadius()) {
				thisAnimation.Blend(aimAnimation.name, 0, 0.5f);
				Idle();
			} else {
				RotateToTarget();
				if (CanShoot()) {
					thisAnimation.CrossFade(shootAnimation.name, 0);
					Fire(targetObject.position - thisTransform.position);
				}
			}
		} else {
			thisAnimation.Blend(aimAnimation.name, 0, 0.5f);
			Idle();
		}
	}
	
	public virtual bool CanShoot () {
		// Example with customFireRate 0.7: a shot at 3.0 seconds blocks the next one until
		// Time.time passes 3.7.
		canShoot = Time.time - lastShotTime;
		if (canShoot > customFireRate) {
			lastShotTime = Time.time;
			return true;
		} else return false;
	}
	
	public virtual void Fire (Vector3 aimDirection) {
		if (bulletsLeft > 0) {
			int hitMask = 2560;
			Quaternion aimRotation = Quaternion.LookRotation(aimDirection);
			// The eye point is 1.6 units along the bot's own up axis; rayOrigin adds a zero
			// offset, so it equals this point.
			Vector3 eyePoint = thisTransform.rotation * new Vector3(0, 1.6f, 0) + thisTransform.position;
			Vector3 rayOrigin = aimRotation * new Vector3(0, 0, 0) + eyePoint;
			RaycastHit hit = new RaycastHit();
			// Ray 0 adds a local-space jitter of up to ±disaccuracy, sideways and vertically, to
			// the aim vector.
			this.directions[0] = thisTransform.TransformDirection(new Vector3(UnityEngine.Random.Range(-disaccuracy, disaccuracy), UnityEngine.Random.Range(-disaccuracy, disaccuracy), 1));
			TurnCollidersOff();
			if (this.directions.Length > 1) {
				// Integer Random.Range excludes the max, so r runs from 11 to 16 with shootRadius
				// 14. The large forward component keeps the six side rays near the main direction:
				// above, below and at four corners.
				int r = UnityEngine.Random.Range((shootRadius - 3), (shootRadius + 3));
				this.directions[1] = transform.TransformDirection(0, UnityEngine.Random.Range(disaccuracy, 1), r);
				this.directions[2] = transform.TransformDirection(0, UnityEngine.Random.Range(-disaccuracy, -1), r);
				this.directions[3] = transform.TransformDirection(UnityEngine.Random.Range(disaccuracy, 1), 0.4f, r);
				this.directions[4] = transform.TransformDirection(UnityEngine.Random.Range(disaccuracy, 1), -0.4f, r);
				this.directions[5] = transform.TransformDirection(UnityEngine.Random.Range(-disaccuracy, -1), 0.4f, r);
				this.directions[6] = transform.TransformDirection(UnityEngine.Random.Range(-disaccuracy, -1), -0.4f, r);
			}
			for (int i = 0; i < this.directions.Length; i++) {
				// Each ray stops at its first hit within 30 units. A first hit on layer 9 is
				// skipped without damage and so also shields anything behind it, and several rays
				// striking one collider each send their own GetDamage.
				if (Physics.Raycast(rayOrigin, aimDirection + this.directions[i], out hit, 30, hitMask)) {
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
			// With eight rounds, Fire shoots eight times and the ninth permitted shot calls Reload
			// instead.
			bulletsLeft -= 1;
		} else Reload ();
	}
	
	public virtual void Reload () {
		if (weaponReloadSound && sound) sound.PlayOneShot(weaponReloadSound, 0.5f);
		thisAnimation.CrossFade(reloadAnimation.name);
		Animation weaponAni = weapon.GetComponent<Animation>();
		if (weaponAni) weaponAni.CrossFade("Reload");
		// Ammo is refilled as the reload starts, while Reloading keeps the bot out of InAiming
		// until the reload clip's length has passed.
		this.bulletsLeft = 8;
		lastActionTimer.Reset();
		currentAction = Reloading;
	}
	
	public virtual void Reloading () {
		if (lastActionTimer.Seconds() > thisAnimation[reloadAnimation.name].length) Idle();
	}
	
	public virtual void TurnLightOn () {
		// CancelInvoke drops a pending TurnLightOff so back-to-back shots keep the flash lit. The
		// random roll of 0 to 359 degrees varies the muzzle mesh on each shot.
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
