/*
 * Holds the countdown shared by the UI router filter. It is reduced each frame by real elapsed
 * time, so it keeps counting when the time scale is zero.
 */
using UnityEngine;

public class UIRouterFilterTiming : MonoBehaviour
{
	public static UIRouterFilterTiming instance;
	public float TimeLeft = 0.0f;
	private float lastTime;

	public static UIRouterFilterTiming Instance {
		get {
			return instance;
		}
	}

	void Awake ()
	{
		instance = this;
		lastTime = Time.realtimeSinceStartup;
	}

	void Update ()
	{
		if (TimeLeft > 0) {
			TimeLeft -= (Time.realtimeSinceStartup - lastTime);
		}
		lastTime = Time.realtimeSinceStartup;
	}

	public void AddTime ()
	{
		TimeLeft = 0.1f;
	}

	public void AddLongTime ()
	{
		TimeLeft = 5f;
	}
}
