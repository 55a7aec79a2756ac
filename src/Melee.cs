/*
 * Runs a melee weapon: Setup shows its renderer, finds the WeaponController on the root object,
 * parents the weapon to the hand with a fixed rotation and switches aiming to melee. Disable only
 * hides the renderer and leaves the parenting unchanged.
 */
using System;
using UnityEngine;

[Serializable]
public class Melee : MonoBehaviour
{
	[NonSerialized]
	public Transform owner;

	[NonSerialized]
	public WeaponController weaponController;

	public float damage = 2f;

	[NonSerialized]
	public float lastShotTime = -10f;

	public virtual void Setup()
	{
		GetComponent<Renderer>().enabled = true;
		owner = base.transform.root;
		weaponController = (WeaponController)owner.GetComponent("WeaponController");
		base.transform.parent = weaponController.handTransform;
		base.transform.localPosition = new Vector3(0f, 0f, 0f);
		Quaternion rotation = base.transform.localRotation;
		Vector3 eulerAngles = new Vector3(0f, 0f, 90f);
		rotation.eulerAngles = eulerAngles;
		base.transform.localRotation = rotation;
		weaponController.SetAimToMelee();
	}

	public virtual void Disable()
	{
		GetComponent<Renderer>().enabled = false;
	}

	public virtual void Main()
	{
	}
}
