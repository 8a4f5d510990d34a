/*
 * Counts unscaled time, and every 60 seconds adds one to st_time_played and rechecks achievements.
 * The first copy survives scene loads, and it destroys itself once st_time_played passes 60.
 */
using UnityEngine;

public class AchTimer : MonoBehaviour {
	public float time;

	void Awake() {
		if (FindObjectsOfType (typeof(AchTimer)).Length > 1) {
			DestroyImmediate(gameObject);
		}
	}

	void Start() {
		DontDestroyOnLoad (this);
	}

	void Update() {
		time += RealTime.deltaTime;
		if (time > 60) {
			GameContextModel.Instance.st_time_played += 1;
			GameContextModel.Instance.CheckAchievement ();
			if (GameContextModel.Instance.st_time_played > 60) {
				DestroyImmediate(gameObject);
			}
			time = 0;
		}
	}
}
