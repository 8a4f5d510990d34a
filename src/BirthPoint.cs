/*
 * Waits two frames, then moves the main camera 7 units above and 7 units back along world z from
 * the named point under the _Set child of the first map part, if that point is found.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BirthPoint : MonoBehaviour
{
    public string Point;
    GameObject pointGo;
    IEnumerator Start()
    {
        yield return null;
        yield return null;

        pointGo = MapGenerater.Instance.OnlyMapParts[0].FindChild("_Set").FindChild(Point);

        if (pointGo)
            Camera.mainCamera.transform.position = pointGo.transform.position + Vector3.up * 7 + Vector3.forward * -7;

    }
}
