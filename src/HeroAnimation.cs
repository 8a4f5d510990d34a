/*
 * Drives the hero's layered legacy animation: run clips on layer 1, idle on layer 2, upper-body
 * gun, arm and reload clips on layers 5 and 6, and death on layer 10. FixedUpdate turns rigidbody
 * movement into a local speed and heading, and Update matches these against each MoveAnimation to
 * pick a run clip and set the motor's walking speed. Update also switches the upper body by
 * nearest-enemy distance. Clips, bones and arrays must be assigned before Awake, as HeroManager
 * does.
 */
using UnityEngine;

public class HeroAnimation:MonoBehaviour {
	
	public GunPose gunPose;
	public Rigidbody rigid;
	public Transform rootBone;
	public Transform upperBodyBone;
	
	public AnimationClip arm;
	public AnimationClip idle;
	public AnimationClip SubmachineGun;
	public AnimationClip Handgun;
	public AnimationClip GatlingGears;
	public AnimationClip dead;
	public AnimationClip reload;
	
	/// <summary>
	/// Used by InverseLerp(minWalkSpeed, maxIdleSpeed, speed) in Update: with 2.0 and 0.5, a speed
	/// of 1.25 gives target idle weight 0.5, and a speed of 2 or more gives 0.
	/// </summary>
	public float maxIdleSpeed = 0.5f;
	public float minWalkSpeed = 2.0f;
	
	public MoveAnimation[] moveAnimations;
	
	public SignalSender footstepSignals;
	
	private Transform tr;
	
	private Vector3 lastPosition;
	private Vector3 velocity;
	private Vector3 localVelocity;
	private float speed;
	private float angle;
	
	private Vector3 lowerBodyForwardTarget = Vector3.forward;
	private Vector3 lowerBodyForward = Vector3.forward;
	private float lowerBodyDeltaAngle;
	
	private float idleWeight;
	private MoveAnimation bestAnimation;
	
	private float lastFootstepTime;
	
	private float lastAnimTime;
	
	private AnimationClip currentClip;
	/// <summary>
	/// Cleared at the top of each Update and set only while the selected gun clip's weight is
	/// exactly 1.
	/// </summary>
	public bool isClipFinish = false;
	public delegate void OnClipFinishDelegate();
	public OnClipFinishDelegate OnClipFinish;

	public Animation animationComponent;

	/// <summary>
	/// Assigned by HeroManager; index 0 sets forward and index 1 backward walking speed, and
	/// speedrates needs an entry for each move clip.
	/// </summary>
	public float[] speeds;
	public float[] speedrates;
	
	// Here we create a public function which can be called
	// to select gun pose in the editor.
	[ContextMenu("SelectGunPose")]
	public void SelectGunPose()
	{

	}

	public void StartReload(){
		animationComponent [reload.name].weight = 1.0f;
		animationComponent.Play (reload.name);
	}

	public void StopReload(){
		animationComponent [reload.name].weight = 0;
		Idle ();
	}
	
	public void UsingGunPose()
	{
		// All gun clips are disabled first so only the selected one stays on; if gunPose matches
		// none, only arm is enabled and currentClip keeps its old value.
		animationComponent [Handgun.name].enabled = false;
		animationComponent [SubmachineGun.name].enabled = false;
		animationComponent [GatlingGears.name].enabled = false;
		animationComponent [arm.name].enabled = true;
		
		if (gunPose == GunPose.Handgun) {
			animationComponent [Handgun.name].enabled = true;
			animationComponent.Play (Handgun.name);
			currentClip = Handgun;
		} else if (gunPose == GunPose.SubmachineGun) {
			animationComponent [SubmachineGun.name].enabled = true;
			animationComponent.Play (SubmachineGun.name);
			currentClip = SubmachineGun;
		}else if (gunPose == GunPose.GatlingGears) {
			animationComponent [GatlingGears.name].enabled = true;
			animationComponent.Play (GatlingGears.name);
			currentClip = GatlingGears;
		}
	}
	
	public void Idle(){
		// CrossFade stops other clips in the same layer, so the layer-5 gun clip fades out as arm
		// fades in.
		animationComponent.CrossFade (arm.name);
	}

	public bool IsColdTime = false;
	
	void Awake()
	{
		tr = rigid.transform;
		
		lastPosition = tr.position;
		
		for (int i = 0; i< moveAnimations.Length; i++) {
			MoveAnimation ma = moveAnimations[i];
			ma.Init();
			animationComponent[ma.clip.name].layer = 1;
			animationComponent[ma.clip.name].speed = speedrates[i];
			animationComponent[ma.clip.name].enabled = true;
		}
		
		// Syncing layer 1 keeps every run clip at the same normalized time, so crossfading between
		// directions keeps the stride phase.
		animationComponent.SyncLayer (1);
		
		// Mixing from upperBodyBone limits the gun clips to that bone's hierarchy, leaving the
		// legs to the run clips.
		animationComponent[Handgun.name].AddMixingTransform (upperBodyBone);
		animationComponent[Handgun.name].layer = 5;
		animationComponent[Handgun.name].enabled = false;
		animationComponent[Handgun.name].weight = 0;
		
		animationComponent[SubmachineGun.name].AddMixingTransform (upperBodyBone);
		animationComponent[SubmachineGun.name].layer = 5;
		animationComponent[SubmachineGun.name].enabled = false;
		animationComponent[SubmachineGun.name].weight = 0;
		
		animationComponent[GatlingGears.name].AddMixingTransform (upperBodyBone);
		animationComponent[GatlingGears.name].layer = 5;
		animationComponent[GatlingGears.name].enabled = false;
		animationComponent[GatlingGears.name].weight = 0;

		animationComponent.AddClip (arm, arm.name);
		animationComponent[arm.name].AddMixingTransform(upperBodyBone);
		animationComponent[arm.name].layer = 5;
		animationComponent[arm.name].enabled = false;
		animationComponent[arm.name].weight = 1;
		
		animationComponent[idle.name].layer = 2;
		animationComponent[idle.name].speed = 1.0f;
		animationComponent[idle.name].weight = 1.0f;
		animationComponent[idle.name].enabled = true;
		
		animationComponent [dead.name].layer = 10;
		
		animationComponent[reload.name].AddMixingTransform (upperBodyBone);
		animationComponent [reload.name].layer = 6;
		animationComponent [reload.name].speed = 1.0f;
		animationComponent [reload.name].weight = 0;

		Idle();
	}
	
	public void OnStartFiring()
	{
		if(this.enabled == false)
			return;

		if (IsColdTime) {
			Idle();
			firing = false;
		} else {
			UsingGunPose ();
			firing = true;
		}
	}

	bool firing = false;
	
	public void OnStopFiring()
	{
		if(this.enabled == false)
			return;

		Idle();
		firing = false;
	}

	void OnDead(){
		animationComponent.CrossFade (dead.name);
		SoundManager.Instance.PlayOneShot (SoundManager.Instance.fx_dead);
		this.enabled = false;
	}

	void FixedUpdate()
	{
		velocity = (tr.position - lastPosition) / Time.deltaTime;
		
		localVelocity = tr.InverseTransformDirection(velocity);
		localVelocity.y = 0;
		
		speed = localVelocity.magnitude;
		angle = HorizontalAngle(localVelocity);
		
		lastPosition = tr.position;
	}
	
	/// <summary>
	/// Degrees from +z toward +x: forward 0, right 90, left -90, backward ±180; (1,0,1) gives 45.
	/// </summary>
	public static float HorizontalAngle(Vector3 direction)
	{
		return Mathf.Atan2(direction.x, direction.z) * Mathf.Rad2Deg;
	}
	
	void Update()
	{
		isClipFinish = false;
		// Moves a fraction of 10*deltaTime toward the target each frame, which is about a sixth of
		// the gap at 60 fps.
		idleWeight = Mathf.Lerp(idleWeight, Mathf.InverseLerp(minWalkSpeed, maxIdleSpeed, speed), Time.deltaTime*10f);
		animationComponent[idle.name].weight = idleWeight;
		
		// Pick best animation
		if (speed > 0)
		{
			float minAngleDelta = float.PositiveInfinity;

			for (int i = 0; i<moveAnimations.Length; i++) {
				MoveAnimation ma = moveAnimations[i];
				float angleDelta = Mathf.Abs(Mathf.DeltaAngle(angle, ma.angle));
				float speedDelta = Mathf.Abs(speed - ma.speed);
				float delta = angleDelta + speedDelta;
				if(ma == bestAnimation)
					delta *= 0.9f;
				if(delta < minAngleDelta)
				{
					bestAnimation = ma;
					minAngleDelta = delta;
				}
			}

			// A clip with backward velocity uses speeds[1]*speedrates[1], and any other clip uses
			// index 0; for example, 3 * 1.2 gives a walking speed of 3.6.
			if(bestAnimation.velocity.z < 0){
				gameObject.GetCachedComponent<FreeMovementMotor>().walkingSpeed = speeds[1] * speedrates[1];
			}else{
				gameObject.GetCachedComponent<FreeMovementMotor>().walkingSpeed = speeds[0] * speedrates[0];
			}

			animationComponent.CrossFade(bestAnimation.clip.name);
		}
		else
			bestAnimation = null;
		
		// Walk only while idle animation is not active
		if(bestAnimation != null && idleWeight < 0.9f)
		{
			// Doubling and wrapping gives two wraps per clip loop, offset by 0.1; a drop below
			// lastAnimTime marks a wrap, which is recorded at most once per 0.1 s.
			float normalizedTime = Mathf.Repeat(animationComponent[bestAnimation.clip.name].normalizedTime * 2f + 0.1f, 1f);
			
			if(normalizedTime < lastAnimTime && Time.time > lastFootstepTime + 0.1)
			{
				lastFootstepTime = Time.time;
			}
			
			lastAnimTime = normalizedTime;
		}
		
		if (gunPose == GunPose.Handgun) {
			// OnClipFinish is invoked on every frame the weight stays at 1, not just once.
			if(animationComponent [Handgun.name].weight == 1)
			{
				isClipFinish = true;
				if(OnClipFinish != null)
					OnClipFinish();
			}else{
				isClipFinish = false;
			}
		}else if (gunPose == GunPose.SubmachineGun) {
			if(animationComponent [SubmachineGun.name].weight == 1)
			{
				isClipFinish = true;
				if(OnClipFinish != null)
					OnClipFinish();
			}else{
				isClipFinish = false;
			}
		}else if (gunPose == GunPose.GatlingGears) {
			if(animationComponent [GatlingGears.name].weight == 1)
			{
				isClipFinish = true;
				if(OnClipFinish != null)
					OnClipFinish();
			}else{
			isClipFinish = false;
			}
		}else{
			isClipFinish = false;
		}

		// Within 15 units the gun pose is forced every frame, whatever OnStartFiring or
		// OnStopFiring chose.
		if(AIContext.Instance.GetClosedEnemyDistnace(this.gameObject) <= 15f)
		{
			UsingGunPose();
		}else{
			Idle();
			if(firing == false || AIContext.Instance.FinishGame)
			{
				FireGun.Stop();
				Bullet4.Stop();
			}
		}
	}
}
