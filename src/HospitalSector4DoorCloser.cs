/*
 * Forwards a CloseDoor message to the assigned door transform.
 */
using System;
using UnityEngine;

[Serializable]
public class HospitalSector4DoorCloser : MonoBehaviour
{
	public Transform door;

	public virtual void CloseDoor()
	{
		door.SendMessage( "CloseDoor" );
	}

	public HospitalSector4DoorCloser()
	{
	}
}
