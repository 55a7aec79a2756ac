/*
 * When an object on layer 8 enters, disables this collider and shows that object's current weapon
 * and the HUD weapon icon.
 */
using System;
using UnityEngine;

[Serializable]
public class RevealWeapon : MonoBehaviour
{
	public virtual void OnTriggerEnter( Collider col )
	{
		if ( col.gameObject.layer != 8 )
			return;
		gameObject.GetComponent<Collider>().enabled = false;
		WeaponController wpnControl = col.gameObject.GetComponent<WeaponController>();
		wpnControl.weapons[wpnControl.currentWeapon].gameObject.SetActive( true );
		LevelControl.gameGui.weaponIcon.gameObject.SetActive( true );
	}
}
