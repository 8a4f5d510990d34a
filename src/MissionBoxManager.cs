using UnityEngine;

public class MissionBoxManager : MonoBehaviour {
    private static float timeLeft = 0.7F;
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

    int direct = -1;
    void Start() {
        color1 = HSBColor.FromColor(Color.white).B(0.5f).ToColor();
        color2 = HSBColor.FromColor(Color.white).B(1f).ToColor();
    }

    private Color color1, color2;

    private float Frequency = 20F;
    public float alpha = 0.6f;
    float time = timeLeft;

    void Update() {
        if (!Started) return;

        if (direct == 1) {
            time += Time.deltaTime * direct;
        }
        else if (direct == -1) {
            time += Time.deltaTime * direct;
        }

        if (time < 0) {
            this.gameObject.UISprite().enabled = false;
            direct = 1;
        }
        else if (time > timeLeft) {
            this.gameObject.UISprite().enabled = true;
            direct = -1;
        }
    }
}
