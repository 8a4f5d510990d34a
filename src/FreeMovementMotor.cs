/*
 * Moves the hero's rigidbody: each physics step the velocity is pulled toward the movement
 * direction at walking speed (slower while SlowMove, that is while firing), and the hero turns
 * toward the facing direction, or toward where it walks when nothing is aimed at.
 */
using UnityEngine;

public class FreeMovementMotor : MovementMotor
{
	public float walkingSpeed = 5.0f;
	public float walkingSnappyness = 50f;
	public float turningSmoothing = 0.3f;
	public float slowMoveRate = 0.5f;
	public bool SlowMove;

	void FixedUpdate ()
	{
		var speed = SlowMove ? walkingSpeed * slowMoveRate : walkingSpeed;
		var deltaVelocity = movementDirection * speed - rigidbody.velocity;
		deltaVelocity.y = 0;
		rigidbody.AddForce (deltaVelocity * walkingSnappyness, ForceMode.Acceleration);

		var faceDir = facingDirection == Vector3.zero ? movementDirection : facingDirection;
		faceDir.y = 0;
		if (faceDir != Vector3.zero) {
			var target = Quaternion.LookRotation (faceDir);
			transform.rotation = Quaternion.Slerp (transform.rotation, target, Mathf.Clamp01 (Time.deltaTime / Mathf.Max (turningSmoothing * 0.1f, 0.0001f)));
		}
	}
}
