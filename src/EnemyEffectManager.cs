/*
 * Keeps a remaining time for each effect object, counts every time down each frame, and reports
 * how many are still above zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class EnemyEffectManager : MonoBehaviour
{
    public Dictionary<GameObject, float> effectTimes = new Dictionary<GameObject, float>();
    public Dictionary<GameObject, float> temp = new Dictionary<GameObject, float>();

    void Start()
    {
        effectTimes.Clear();
        temp.Clear();
    }

    public void Add(GameObject effect, float time)
    {
        effectTimes[effect] = time;
    }

    void Update()
    {
        // New times are collected in temp and written back afterwards, so effectTimes is never
        // changed while it is being enumerated.
        temp.Clear();
        foreach (var pair in effectTimes)
        {
            float time = pair.Value;
            time -= Time.deltaTime;
            // The test reads the old value. A time of 0.01 with deltaTime 0.02 becomes -0.01 for
            // one frame, and on the next frame it is set to 0. Entries are never removed.
            if (pair.Value < 0)
            {
                time = 0;
            }
            temp[pair.Key] = time;
        }

        foreach (var pair in temp)
        {
            effectTimes[pair.Key] = pair.Value;
        }
    }

    public int GetEffectCount()
    {
        return effectTimes.Where(e => e.Value > 0).Count();
    }
}
