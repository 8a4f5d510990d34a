/*
 * Drives the particle system through one pulse: the start speed is set to maxLength at start and
 * to minLength when t has risen past 1 and fallen back below 0. The component then disables
 * itself.
 */
using UnityEngine;

public class FireEffect2 : MonoBehaviour
{
    ParticleSystem ps;
    private float t;

    public float minLength = 1f;

    public float maxLength = 3f;

    private float direction = 1f;

    // Use this for initialization
    void Start()
    {
        ps = gameObject.GetCachedComponent<ParticleSystem>();
        ps.startSpeed = maxLength;
    }

    // Update is called once per frame
    void Update()
    {
        // At 0.1 per frame the up-and-down pass takes about 22 frames.
        t += direction * 0.1f;
        if (t < 0)
        {
            direction = 1f;
            ps.startSpeed = minLength;
            enabled = false;
        }
        else if (t > 1)
        {
            direction = -1f;
        }
    }
}
