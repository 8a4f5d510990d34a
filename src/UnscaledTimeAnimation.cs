/*
 * Plays the legacy Animation once, even while Time.timeScale is zero. When time is running,
 * PlayOnce simply plays the animation. Otherwise it rewinds every state, and Update advances them
 * by real elapsed time until any state reaches its length, then disables itself.
 */
using UnityEngine;

public class UnscaledTimeAnimation : MonoBehaviour {
	float lastRealTime;
	public bool isPlaying;
	
	public void PlayOnce(){
		if(Time.timeScale == 0){
			foreach (AnimationState state in animation) state.time = 0;
			lastRealTime = Time.realtimeSinceStartup;
			isPlaying = true;
			enabled = true;
		}else{
			animation.Play();
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(!isPlaying)return;
		if(Time.timeScale != 0)return;
		foreach (AnimationState state in animation) {
			state.weight = 1f;
			state.enabled = true;
			state.time += Time.realtimeSinceStartup - lastRealTime;
			if (state.time >= state.length)
			{
				isPlaying = false;
				enabled = false;
			}
		}	
		lastRealTime = Time.realtimeSinceStartup;
	}
}
