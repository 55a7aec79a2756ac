using System;
using UnityEngine;

/// <summary>
/// A door that stays locked shut until UnlockDoor (PistolLockTutorial's broken lock) swings it open.
/// </summary>
[Serializable]
public class GenericDoor : SectorDoor
{
	public virtual void UnlockDoor()
	{
		OpenSectorDoor();
	}
}
