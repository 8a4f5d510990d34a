/*
 * Cycles the object through preset positions and angles. It advances once on Start and on each UI
 * click, and calls HMM.UpdateCamera after each move when HMM is set.
 */
using System.Collections.Generic;
using UnityEngine;

public class TestCamera : MonoBehaviour
{
    public List<Vector3> Positions;
    public List<Vector3> EulerAngles;

    public int index = 0;
    public GameObject UI;
    public HeroMoveManager HMM;

    public int limit = 3;
    void Start()
    {
        Next();

        if (UI)
        {
            UI.UIEventListener().onClick = go =>
            {
                Next();
            };
        }
    }

    public void Next()
    {
        index++;




        // index is incremented before use, so the first pose is entry 1. With limit 3 the cycle is
        // 1, 2, 0, 1, and both lists need at least limit entries.
        gameObject.transform.position = Positions[index % limit];
        gameObject.transform.eulerAngles = EulerAngles[index % limit];
        if (HMM)
        {
            HMM.UpdateCamera();
        }
    }
}
