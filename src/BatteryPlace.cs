using System;
using UnityEngine;

/// <summary>
/// Where a carried Battery is installed (the object is named "BatteryPlace", on the items layer).
/// The battery sent in by "InteractAction" sits at the place, and its first battery powers what it
/// feeds: "Activate" (StreetsSector4OpenGates counts two).
/// </summary>
[Serializable]
public class BatteryPlace : MonoBehaviour
{
	public GameObject poweredObject;
	[NonSerialized]
	public bool powerGiven;
	
	public virtual void InteractAction( Transform battery )
	{
		battery.position = transform.position;
		battery.rotation = transform.rotation;
		// An occupied place is hidden from a carried battery's search until "Uninstall".
		GetComponent<Collider>().enabled = false;
		// A battery taken out and put back counts once, so one place cannot give both of the two.
		if ( powerGiven )
			return;
		powerGiven = true;
		poweredObject.SendMessage( "Activate" );
	}
	
	public virtual void Uninstall()
	{
		GetComponent<Collider>().enabled = true;
	}
}
