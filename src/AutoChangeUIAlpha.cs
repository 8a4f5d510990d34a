/*
 * While StartChangeAlpha is set, swings the sprite's alpha back and forth between alpha_from and
 * alpha_to, one 0.02*scale step per frame.
 */
using UnityEngine;

public class AutoChangeUIAlpha: MonoBehaviour
{
    public bool StartChangeAlpha;

    public float scale = 1;

    public float alpha_from = 0.8f;

    public float alpha_to = 1;

    private int direction;

    private float t;

    // Use this for initialization
    void Start()
    {
        this.direction = 1;

        // Starting at 1, the first step passes 1 and turns the direction down; Mathf.Lerp clamps
        // t, so an overshoot holds the end alpha for a frame.
        this.t = 1;
    }

    // Update is called once per frame
    void Update()
    {
        if (!StartChangeAlpha)
        {
            return;
        }

        if(direction == 1)
        {
            t += 0.02f * direction * scale;

            
        }
        else if(direction == -1)
        {
            t += 0.02f * direction * scale;

            
        }
        
		if(t < 0)
        {
            direction = 1;
        }
        else if(t > 1)
        {
            direction = -1;
        }
        
        this.gameObject.UISprite().alpha = Mathf.Lerp(alpha_from, alpha_to, t);
    }
}
