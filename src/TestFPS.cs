using UnityEngine;

public class TestFPS : MonoBehaviour
{
	public GameObject Label;
	
	private float accum = 0; // Time accumulated over the interval
	private int frames = 0; // Frames drawn over the interval
	private float timeleft; // Left time for current interval
	
	private float deltaTime;
	private float prevRealtimeSinceStartup;
	
	public float updateInterval = 0.5f;
			// fps更新周期
	
		void Start ()
		{
				QualitySettings.vSyncCount = 0;
				Application.targetFrameRate = 60;
				prevRealtimeSinceStartup = Time.realtimeSinceStartup;
    		timeleft = updateInterval;
    		deltaTime = 0;
		}
		
		void Update ()
		{
    		deltaTime = Time.realtimeSinceStartup - prevRealtimeSinceStartup;
    		
    		timeleft -= deltaTime;
    		accum += deltaTime;
    		frames++;

    		// Interval ended - update GUI text and start new interval
    		if (timeleft <= 0.0)
    		{
        		// display two fractional digits (f2 format)
        		float fps = frames * (1f / updateInterval);
        		string text = System.String.Format("{0:F2} FPS",fps);
        		this.Label.UILabel().text = text;
		
				        if (fps < 20) {
				            this.Label.UILabel().color = Color.red;
				        } else {
				            if (fps < 30) {
				                this.Label.UILabel().color = Color.yellow;
				            } else {
				                this.Label.UILabel().color = Color.green;
				            }
			       }
        		timeleft = updateInterval;
    		    		accum = 0;
    		    		frames = 0;
			    }
		
    		prevRealtimeSinceStartup = Time.realtimeSinceStartup;
		}
}
