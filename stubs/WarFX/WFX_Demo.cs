// Stand-in for the War FX package's demo manager: spawnParticle makes a copy of the chosen example effect.
using UnityEngine;

public class WFX_Demo : MonoBehaviour
{
    public GameObject[] ParticleExamples = new GameObject[0];
    public int exampleIndex;

    public GameObject spawnParticle()
    {
        var particle = (GameObject)Instantiate(ParticleExamples[exampleIndex]);
        particle.SetActive(true);
        return particle;
    }
}
