/*
 * Keeps a pooled object on a target's position with identity rotation, and returns it to _Spawner
 * once the target is gone.
 */
using UnityEngine;

public class CheckDeadManager : MonoBehaviour
{
    public GameObject target;

    public static void Attach (GameObject go, GameObject target)
    {
        if (!target) {
            return;
        }
        if (go.GetComponent<CheckDeadManager> () == null) {
            go.AddComponent<CheckDeadManager> ();
        }
        CheckDeadManager comp = go.GetCachedComponent<CheckDeadManager> ();
        comp.target = target;
    }

    void Start ()
    {

    }

    void Update ()
    {
        // Unity's null check is true once the target is destroyed, so the follower recycles itself
        // instead of staying behind.
        if (!target) {
            _Spawner.Recovery (this.gameObject);
            return;
        }
        this.gameObject.transform.position = target.transform.position;
        this.gameObject.transform.localRotation = Quaternion.identity;
    }
}
