/*
 * Holds three serializable float bullet amounts for auto, pistol and shotgun.
 */
using UnityEngine;

[System.Serializable]
public class MaxBullets
{
	public float autoBullets;
	public float pistolBullets;
	public float shotgunBullets;
}
