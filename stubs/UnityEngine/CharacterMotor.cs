// A stand-in for Unity's Standard Assets CharacterMotor script (not the asset itself): it moves its
// object through the CharacterController by inputMoveDirection at the movement speeds while canControl.
// No gravity or jumping: the levels here have no ground to fall to.
using System;
using UnityEngine;

[Serializable]
public class CharacterMotorMovement
{
	public float maxForwardSpeed = 10f;
	public float maxSidewaysSpeed = 10f;
	public float maxBackwardsSpeed = 10f;
}

[RequireComponent(typeof(CharacterController))]
public class CharacterMotor : MonoBehaviour
{
	public bool canControl = true;
	public CharacterMotorMovement movement = new CharacterMotorMovement();

	/// <summary>The wished direction in world space; its length (up to 1) scales the speed.</summary>
	[NonSerialized] public Vector3 inputMoveDirection = Vector3.zero;

	void Update()
	{
		Vector3 local = Quaternion.Inverse(transform.rotation) * (canControl ? inputMoveDirection : Vector3.zero);
		local.y = 0;
		GetComponent<CharacterController>().Move(transform.rotation * (local * MaxSpeedInDirection(local)) * Time.deltaTime);
	}

	// Speeds form an ellipse: forward or backward along z, sideways along x.
	float MaxSpeedInDirection(Vector3 dir)
	{
		if (dir == Vector3.zero) return 0;
		float z = (dir.z > 0 ? movement.maxForwardSpeed : movement.maxBackwardsSpeed) / movement.maxSidewaysSpeed;
		Vector3 temp = new Vector3(dir.x, 0, dir.z / z).normalized;
		return new Vector3(temp.x, 0, temp.z * z).magnitude * movement.maxSidewaysSpeed;
	}
}
