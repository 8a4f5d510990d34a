/*
 * Plays a particle system once while Time.timeScale is zero by simulating it by real elapsed time
 * for its start lifetime plus 0.02 seconds. When time is running, PlayOnce just calls Play.
 */
using UnityEngine;

public class UnscaledTimeParticle : MonoBehaviour {
	float playTime;
	float lastTime;
	// Use this for initialization
	void Awake () {
		lastTime = Time.realtimeSinceStartup;
	}
	
	// Update is called once per frame
	void Update () {
		if(playTime > 0){
			float deltaTime = Time.realtimeSinceStartup - lastTime;
			playTime -= deltaTime;
			particleSystem.Simulate(deltaTime, true, false);
		}
		lastTime = Time.realtimeSinceStartup;
	}
	
	public void Play(){}
	
	public void PlayOnce(){
		if(Time.timeScale != 0){
			particleSystem.Play();
		}else{
			playTime = particleSystem.startLifetime + 0.02f;
		}
	}
	
}
