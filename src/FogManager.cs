/*
 * Turns its object every frame by speed along transform.up, with no frame-time scaling.
 */
using UnityEngine;


public class FogManager : MonoBehaviour
{
    public float speed;
    void Start()
    {

    }

    void Update()
    {
        transform.Rotate(transform.up * speed);
    }
}
