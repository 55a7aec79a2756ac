using System;
using UnityEngine;

/// <summary>
/// A door that swings its own transform about Y between shut (its starting angle) and openAngle
/// past it, as RemoteDoorControl swings its door: one Timer, one Lerp over moveTime.
/// </summary>
[Serializable]
public class SectorDoor : MonoBehaviour
{
	public float openAngle;
	public float moveTime;
	[NonSerialized]
	public Timer moveTimer;
	[NonSerialized]
	public float closedAngle;
	[NonSerialized]
	public float angle;
	[NonSerialized]
	public float fromAngle;
	[NonSerialized]
	public float toAngle;
	[NonSerialized]
	public bool moving;
	
	public SectorDoor()
	{
		openAngle = 110F;
		moveTime = 0.5F;
	}
	
	public virtual void Start()
	{
		moveTimer = new Timer();
		closedAngle = transform.localEulerAngles.y;
	}
	
	public virtual void Update()
	{
		if ( moving )
			MoveDoor();
	}
	
	public virtual void OpenSectorDoor()
	{
		MoveTo( openAngle );
	}
	
	public virtual void CloseDoor()
	{
		MoveTo( 0F );
	}
	
	public virtual void CloseDoorFast()
	{
		MoveTo( 0F );
		// No swing: the door is shut within this call.
		fromAngle = 0F;
		MoveDoor();
	}
	
	public virtual void MoveTo( float target )
	{
		// A door stopped midway swings on from where it is.
		fromAngle = angle;
		toAngle = target;
		moveTimer.Reset();
		moving = true;
	}
	
	public virtual void MoveDoor()
	{
		angle = Mathf.Lerp( fromAngle, toAngle, moveTimer.Seconds() / moveTime );
		Vector3 angles = transform.localEulerAngles;
		angles.y = closedAngle + angle;
		transform.localEulerAngles = angles;
		// Moving stays on until past moveTime, so the last frame reaches the full angle.
		if ( moveTimer.Seconds() > moveTime )
			moving = false;
	}
}
