using System;
using UnityEngine;

/// <summary>
/// A cell door: swings as a SectorDoor does; "OpenDoor" and "CloseDoor" are sent to it.
/// </summary>
[Serializable]
public class CellDoor : SectorDoor
{
	public virtual void OpenDoor()
	{
		OpenSectorDoor();
	}
}
