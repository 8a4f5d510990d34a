/*
 * Each frame sets the particle emitter's maxEnergy to tt.
 */
using UnityEngine;

public class FireShakeEffect : MonoBehaviour
{
    ParticleEmitter pe;
    private float t;

    public float minSize = 0.6f;

    public float maxSize = 0.8f;

    public float minEnergy = 0.3f;

    public float maxEnergy = 0.4f;

    public float minEmission = 40f;

    public float maxEmission = 50f;

    private float d = 1f;

    public float tt = 1f;

    // Use this for initialization
    void Start()
    {
        pe = gameObject.GetCachedComponent<ParticleEmitter>();
    }

    // Update is called once per frame
    void Update()
    {
        pe.maxEnergy = 1f*tt;
    }
}
