/*
 * Plain data holder for movement direction, facing direction and angle.
 */
using UnityEngine;

public class MovementMotor : MonoBehaviour {
	public Vector3 movementDirection;
	public Vector3 facingDirection;
	public float Angle;
}
