/*
 * Spins the object each frame by axis times rate degrees per second.
 */
using UnityEngine;

public class Rotate : MonoBehaviour {

    public Vector3 axis;	//what axis should it turn?

    public float rate;		//how fast?

    void Update() {
        transform.Rotate(axis*Time.deltaTime*rate);
    }
}
