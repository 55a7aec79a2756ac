using System;
using UnityEngine;

/// <summary>
/// Sits on each hit collider of an enemy (layer 11) and hands the damage to whatever takes it on
/// the enemy's root: a MainDamageReciever, or the boss itself.
/// </summary>
[Serializable]
public class DamageReciever : MonoBehaviour
{
	public virtual void GetDamage (DamageParams damage)
	{
		transform.root.SendMessage("GetDamage", damage);
	}
}
