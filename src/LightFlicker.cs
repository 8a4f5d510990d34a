/*
 * Each frame sets the light's intensity between 1.5 and 1.85 from two sines of time, offset by
 * position so lights desynchronise.
 */
using UnityEngine;

public class LightFlicker : MonoBehaviour {

    void Update() {
        float wave;
        wave = Mathf.Sin(transform.position.x + (15.58213f * Time.time)) + Mathf.Sin(transform.position.y + (6.4624f * Time.time));
        wave*=0.25f;		//scale it down
        wave+=0.5f;
        light.intensity = (3.0f/2) + ((7.0f/20)*wave);
    }
}
