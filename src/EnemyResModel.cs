/*
 * Inspector-set animation clips and tuning values for an enemy: walk and run clips with speed
 * factors, idle, a stopping distance, and arrays of attack, shake and skill clips.
 */
using UnityEngine;

public class EnemyResModel : MonoBehaviour {
	public AnimationClip walk;
	public float walk_speed = 1;
	public AnimationClip run;
	public float run_speed = 1;
	public AnimationClip idle;
	public float stopping_distance = 0;
	public AnimationClip[] attacks;
	public AnimationClip die;
	public AnimationClip[] shakes;
	public AnimationClip[] skillAnims;
}
