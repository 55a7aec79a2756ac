using System;
using UnityEngine;

/// <summary>
/// Where a carried Battery is dropped (the object is named "DropZone"): "InteractAction" breaks the
/// floor and the battery falls where the zone is.
/// </summary>
[Serializable]
public class DropZone : MonoBehaviour
{
	public GameObject floor;
	
	public virtual void InteractAction( Transform battery )
	{
		floor.SetActive( false );
		battery.position = transform.position;
	}
}
