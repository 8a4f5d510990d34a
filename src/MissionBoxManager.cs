/*
 * Once Started is true, blinks its sprite. A timer counts down from 0.7 seconds; when it drops
 * below zero the sprite hides and the count reverses, and when it passes 0.7 the sprite shows
 * again. Each phase therefore lasts about 0.7 seconds.
 */
using UnityEngine;

public class MissionBoxManager : MonoBehaviour {
    private static float blinkTime = 0.7F;
    public bool Started = false;

    private static MissionBoxManager instance;
    public static MissionBoxManager Instance {
        get {
            return instance;
        }
    }

    void Awake() {
        instance = this;
    }

    int direction = -1;
    void Start() {
        dimColor = HSBColor.FromColor(Color.white).B(0.5f).ToColor();
        fullColor = HSBColor.FromColor(Color.white).B(1f).ToColor();
    }

    private Color dimColor, fullColor;

    private float Frequency = 20F;
    public float alpha = 0.6f;
    float time = blinkTime;

    void Update() {
        if (!Started) return;

        if (direction == 1) {
            time += Time.deltaTime * direction;
        }
        else if (direction == -1) {
            time += Time.deltaTime * direction;
        }

        // The direction flips only at the bounds, so the timer moves back and forth between 0 and
        // blinkTime.
        if (time < 0) {
            this.gameObject.UISprite().enabled = false;
            direction = 1;
        }
        else if (time > blinkTime) {
            this.gameObject.UISprite().enabled = true;
            direction = -1;
        }
    }
}
