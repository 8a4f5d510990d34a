/*
 * Turns the move and direction joysticks into the motor's movement and facing directions on a
 * ground plane rotated to the camera's yaw. It also keeps a camera target at the offset the camera
 * had from the character at Awake. UpdateCamera captures both again after the camera changes.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class HeroMoveManager : MainCameraHandler
{
	public MovementMotor motor;
	public Transform character;
	public NGUIJoystick MoveJoystick;
	public NGUIJoystick DirctionJoystick;

	public bool AutoAiming = false;

	private Camera mainCamera;
	private Transform mainCameraTransform;
	public static Vector3 initOffsetToPlayer;

	private Vector3 cameraOffset = Vector3.zero;
	
	private Quaternion screenMovementSpace;
	private Vector3 screenMovementForward;
	private Vector3 screenMovementRight;
	
	private Vector3 cameraTargetPosition;
	
	private Dictionary<GameObject,float> enemyToPrevAngle = new Dictionary<GameObject, float> ();
	
	private bool firstStartFiring = false;
	
	void Awake ()
	{
		motor.movementDirection = Vector2.zero;
		motor.facingDirection = Vector2.zero;

		mainCamera = Camera.main;
		mainCameraTransform = mainCamera.transform;

		if (!character)
			character = transform;
		
		// Static, so every instance shares it and the last Awake wins.
		initOffsetToPlayer = mainCameraTransform.position - character.position;
	}
	
	public void UpdateCamera(){
		Awake ();
		Start ();
	}

	void Start(){
		// Only the yaw is kept, so camera pitch does not tilt movement; pushing the stick up moves
		// along the camera's ground forward.
		screenMovementSpace = Quaternion.Euler (0, mainCameraTransform.eulerAngles.y, 0);
		screenMovementForward = screenMovementSpace * Vector3.forward;
		screenMovementRight = screenMovementSpace * Vector3.right;
	}
	
	void OnDisable(){

	}

	void OnEnable(){

	}
	
	public override Vector3 GetPosition(){
		return cameraTargetPosition;
	}

	void OnDead(){
		this.enabled = false;
		motor.enabled = false;
		this.rigidbody.Sleep ();
	}
	
	void Update ()
	{
		Vector3 directionVector = MoveJoystick.Position;
		motor.movementDirection = directionVector.x * screenMovementRight + directionVector.y * screenMovementForward;
		// Caps the length at 1: a full diagonal (1,1) has length 1.41 before normalizing.
		if (motor.movementDirection.sqrMagnitude > 1f) {
			motor.movementDirection.Normalize ();
		}

		motor.Angle = DirctionJoystick.Angle;
		// Facing keeps the stick's length and is not clamped like movement.
		motor.facingDirection = 
			DirctionJoystick.Position.x * screenMovementRight + DirctionJoystick.Position.y * screenMovementForward;

		cameraTargetPosition = character.position + initOffsetToPlayer;
	}
	
	Vector3 AngleLerp (Vector3 from, Vector3 to, float t)
	{
		return new Vector3 (Mathf.LerpAngle (from.x, to.x, t), Mathf.LerpAngle (from.y, to.y, t), Mathf.LerpAngle (from.z, to.z, t));
	}
}
