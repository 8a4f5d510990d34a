using UnityEngine;

public class AutoChangeAlpha:MonoBehaviour
{
    public float TimeLimit = 1.0f;

    private Material mat;

    private float timeSum1;
    private float timeSum2;
    // Use this for initialization
    void Start()
    {
        this.mat = gameObject.GetCachedComponent<MeshRenderer>().sharedMaterial;

        this.timeSum1 = this.timeSum2 = this.TimeLimit;
    }

    // Update is called once per frame
    void Update()
    {
        Color c = this.mat.color;

        if (this.timeSum1 > 0)
        {
            this.timeSum1 -= 0.02f;

            c.a = Mathf.Lerp(1, 0, 1 - this.timeSum1 / this.TimeLimit);

            this.mat.color = c;
        }
        else
        {
            this.timeSum2 -= 0.02f;

            c.a = Mathf.Lerp(1, 0, this.timeSum2 / this.TimeLimit);

            this.mat.color = c;

            if(this.timeSum2 < 0)
            {
                this.timeSum1 = this.timeSum2 = this.TimeLimit;
            }
        }
    }
}
