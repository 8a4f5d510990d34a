/*
 * Lets a legacy particle emitter run while Time.timeScale is zero. PlayOnce turns emission on and,
 * when time is paused, gives Update a 100-second budget to simulate the emitter by real elapsed
 * time.
 */
using UnityEngine;

public class UnscaledTimeOldParticle : MonoBehaviour {
	float playTime;
	float lastTime;
	// Use this for initialization
	void Awake () {
		lastTime = Time.realtimeSinceStartup;
	}
	
	// Update is called once per frame
	void Update () {
		if(Time.timeScale == 0 && playTime > 0){
			float deltaTime = Time.realtimeSinceStartup - lastTime;
			playTime -= deltaTime;
			particleEmitter.Simulate(deltaTime);
			@_.Log("playTime:",playTime);
		}
		lastTime = Time.realtimeSinceStartup;
	}
	
	public void Play(){}
	
	public void PlayOnce(){
		if(Time.timeScale != 0){
			particleEmitter.emit = true;
		}else{
			particleEmitter.emit = true;
			playTime = 100;
		}
	}
	
}
