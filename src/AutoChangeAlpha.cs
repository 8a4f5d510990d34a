/*
 * Loops the alpha of the mesh's shared material, so every renderer using that material changes
 * together: it fades from 1 to 0, then back up to 1, then starts over.
 */
using UnityEngine;

public class AutoChangeAlpha:MonoBehaviour
{
    public float TimeLimit = 1.0f;

    private Material mat;

    private float fadeOutTimeLeft;
    private float fadeInTimeLeft;
    // Use this for initialization
    void Start()
    {
        this.mat = gameObject.GetCachedComponent<MeshRenderer>().sharedMaterial;

        this.fadeOutTimeLeft = this.fadeInTimeLeft = this.TimeLimit;
    }

    // Update is called once per frame
    void Update()
    {
        Color c = this.mat.color;

        if (this.fadeOutTimeLeft > 0)
        {
            // The step is a fixed 0.02 per frame, not scaled by frame time, so with TimeLimit 1
            // each half of the loop takes 50 frames.
            this.fadeOutTimeLeft -= 0.02f;

            c.a = Mathf.Lerp(1, 0, 1 - this.fadeOutTimeLeft / this.TimeLimit);

            this.mat.color = c;
        }
        else
        {
            this.fadeInTimeLeft -= 0.02f;

            c.a = Mathf.Lerp(1, 0, this.fadeInTimeLeft / this.TimeLimit);

            this.mat.color = c;

            if(this.fadeInTimeLeft < 0)
            {
                this.fadeOutTimeLeft = this.fadeInTimeLeft = this.TimeLimit;
            }
        }
    }
}
