/*
 * Each frame finds colliders within 1 unit that match layer mask 8192 and pulls each new one
 * toward this object. Once an item arrives it is recycled through the spawner and
 * Action_GetCollection is dispatched.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class PickUpAgent : MonoBehaviour
{
    /// <summary>
    /// Holds objects already being pulled, so each one gets one PickUp coroutine while it is still
    /// in range.
    /// </summary>
    private List<GameObject> cache = new List<GameObject>();

    private void Update()
    {
        Collider[] cs = Physics.OverlapSphere(transform.position, 1f, 8192);
        if (cs.Length == 0)
        {
            return;
        }
        for (int i = 0; i < cs.Length; i++)
        {
            Collider c = cs[i];
            if(cache.Contains(c.gameObject)) continue;
            StartCoroutine(PickUp(c.gameObject));
        }
    }

    private IEnumerator PickUp(GameObject go)
    {
        cache.Add(go);
        float t = 0f;
        while (t < 1.0f)
        {
            t += 0.1f;
            // Each step interpolates from the item's current position, so the pull speeds up and
            // reaches this object after about ten frames.
            go.transform.position = Vector3.Lerp(go.transform.position, transform.position, t);
            yield return null;
        }
        cache.Remove(go);
        _Spawner.Recovery(go);

        UFAction action = new UFAction("Action_GetCollection");
        action.PriorityHigh().Dispatch();
    }
}
