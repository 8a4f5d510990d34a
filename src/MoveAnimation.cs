/*
 * One movement clip with the velocity it represents; Init flattens that velocity and caches its
 * speed and heading for matching.
 */
using UnityEngine;

[System.Serializable]
public class MoveAnimation {
	
	public AnimationClip clip;
	public Vector3 velocity;
	
	[HideInInspector]
	public float weight;
	
	[HideInInspector]
	public bool currentBest;
	
	[HideInInspector]
	public float speed;
	
	[HideInInspector]
	public float angle;
	
	public void Init()
	{
		velocity.y = 0;
		speed = velocity.magnitude;
		angle = HeroAnimation.HorizontalAngle(velocity);
	}
}
