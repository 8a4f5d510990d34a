/*
 * Grows the particle length scale from minLength to maxLength and back once, then disables itself;
 * enabling it again replays the pulse.
 */
using UnityEngine;

public class FireEffect : MonoBehaviour
{
    ParticleRenderer pr;
    private float t;

    public float minLength = 0.3f;

    public float maxLength = 2f;

    private float direction = 1f;

    // Use this for initialization
    void Start()
    {
        pr = gameObject.GetCachedComponent<ParticleRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
        // At 0.03 per frame, t goes past 1 after 34 frames and then falls back below 0, which ends
        // the pulse.
        t += direction * 0.03f;
        if (t < 0)
        {
            direction = 1f;
            enabled = false;
        }
        else if (t > 1)
        {
            direction = -1f;
        }
        pr.lengthScale = Mathf.Lerp(minLength, maxLength, t);
    }
}
