/*
 * Pulses its object like a heartbeat while Started is true. A timer runs down four times as fast
 * as it runs up. The object snaps to Scale when the timer drops below zero and back to 1 when it
 * passes 1/Frequency.
 */
using UnityEngine;

public class HeartManager : MonoBehaviour
{
    public bool Started = false;
    public float Frequency = 1.0f;
    public float Scale = 0.6f;

    private static HeartManager instance;

    public static HeartManager Instance
    {
        get { return instance; }
    }

    void Awake()
    {
        instance = this;
    }

    private float time;
    /// <summary>
    /// The timer starts falling, so the first pulse begins with the fast phase.
    /// </summary>
    private int direction = -1;

    void Start()
    {
        // With Frequency 1 the timer spans 0 to 1: it falls in 0.25 s and rises in 1 s, so one
        // beat takes about 1.25 s.
        time = 1.0f / Frequency;
    }

    void Update()
    {
        if (!Started)
        {
            return;
        }
        if (direction == 1)
        {
            time += Time.deltaTime * direction;
        }
        else if (direction == -1)
        {
            time += Time.deltaTime * direction * 4.0f;
        }
        if (time < 0)
        {
            direction = 1;
            transform.localScale = Vector3.one * Scale;
        }
        else if (time > (1.0f / Frequency))
        {
            direction = -1;
            transform.localScale = Vector3.one * 1f;
        }
    }
}
