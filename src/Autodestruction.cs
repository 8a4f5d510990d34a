/*
 * Counts a timer down by frame time and returns the object through _Spawner.Recovery once it drops
 * below zero.
 */
using UnityEngine;

public class Autodestruction : MonoBehaviour
{
    public float time;

    public static void Attach (GameObject go, float time)
    {
        if (go.GetComponent<Autodestruction> () == null) {
            go.AddComponent<Autodestruction> ();
        }
        Autodestruction comp = go.GetCachedComponent<Autodestruction> ();
        // On a pooled object that already has the component, it is reused and only its timer is
        // reset.
        comp.time = time;
    }

    void Update ()
    {
        if (time < 0) {
            _Spawner.Recovery (this.gameObject);
        }
        time -= Time.deltaTime;
    }
}
