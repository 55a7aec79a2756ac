using System;
using UnityEngine;

/// <summary>
/// Health of an enemy, on its root (layer 13). A hit that leaves health sends GetHit to the enemy's
/// script; the last one kills it: the script hears KillMain, the body falls as a ragdoll and the
/// enemy waits to be respawned under its respawnPath ("gType/firstGen", as the spawn lists name it).
/// </summary>
[Serializable]
public class MainDamageReciever : MonoBehaviour
{
	public float health = 100;
	[NonSerialized]
	public float defaultHealth;
	[NonSerialized]
	public bool dead;
	[NonSerialized]
	public bool readyToRespawn;
	public string respawnPath;
	[NonSerialized]
	public GameObject bloodSplash;
	[NonSerialized]
	public Animation thisAni;

	public virtual void Awake ()
	{
		defaultHealth = health;
		thisAni = GetComponent<Animation>();
		bloodSplash = (GameObject) Resources.Load("Prefabs/Particles/BloodOrigin");
	}

	public virtual void GetDamage (DamageParams damage)
	{
		if (dead) return;
		health -= damage.damage;
		if (health <= 0) Kill();
		else SendMessage("GetHit", damage.shootSource);
	}

	/// <summary>
	/// KillMain goes out while dead is still false, since every KillMain acts only on a live enemy.
	/// </summary>
	public virtual void Kill ()
	{
		if (dead) return;
		SendMessage("KillMain");
		SetPhysicsOn();
		dead = true;
		readyToRespawn = true;
		LevelControl.enemiesWaitingForRespawn++;
	}

	public virtual void Revive ()
	{
		SetPhysicsOff();
		dead = false;
		health = defaultHealth;
		readyToRespawn = false;
	}

	public virtual void GenerateBlood ()
	{
		GameObject blood = (GameObject) Instantiate(bloodSplash, transform.position + new Vector3(0, 1.2f, 0), Quaternion.identity);
		Destroy(blood, 1);
	}

	/// <summary>
	/// Ragdoll on, as the player's: the root and the bones go to layer 15, the bones fall.
	/// </summary>
	public virtual void SetPhysicsOn ()
	{
		gameObject.layer = 15;
		SetBones(15, false);
		thisAni.enabled = false;
	}

	/// <summary>
	/// Back to a live body: the root on layer 13, the hit colliders on layer 11, the bones held. The
	/// colliders stay solid, as the guns' rays take them.
	/// </summary>
	public virtual void SetPhysicsOff ()
	{
		gameObject.layer = 13;
		SetBones(11, true);
		thisAni.enabled = true;
	}

	public virtual void SetBones (int layer, bool held)
	{
		foreach (Transform bone in transform.GetComponentsInChildren(typeof(Transform)))
		{
			Rigidbody body = bone.GetComponent<Rigidbody>();
			if (!body) continue;
			body.GetComponent<Collider>().isTrigger = false;
			body.useGravity = !held;
			body.isKinematic = held;
			bone.gameObject.layer = layer;
		}
	}
}
