/*
 * Runs one open-and-close cycle for a map gate. Start finds its parts by child name and starts two
 * coroutines: one scrolls the warning strip texture. The other waits for IsOpen, then turns the
 * lights green and lowers the gate. It then waits for the MapTrigger on TriggerPoint, turns the
 * lights red, raises the gate and sets Used.
 */
using UnityEngine;
using System.Collections;

public class MapDoor : MonoBehaviour
{
    public int DoorIndex;
    public GameObject Door;
    public GameObject RollingBlock;
    public GameObject Red;
    public GameObject Green;
    public GameObject TriggerPoint;
	public GameObject RobotStopPoint;

    public bool IsOpen = false;// 门是否打开
    public bool Used = false; // 门是否已经被机器人开过一次了
    public bool Opened = false; // 门开动画是否完成

 
    Material rollingBlockMat;
    Material redLightMat;
    Material greenLightMat;

    Color c1 = Color.white;
    Color c2 = Color.gray;

    MapTrigger mapTrigger;
    void Start()
    {
        RollingBlock = gameObject.FindChild("warning");
        Red = gameObject.FindChild("red");
        Green = gameObject.FindChild("green");
        Door = gameObject.FindChild("gate_A");
        TriggerPoint = gameObject.FindChild("TriggerPoint");
		RobotStopPoint = gameObject.FindChild("RobotStopPoint");

        if (RollingBlock)
        {
            // The warning strip's material is shared, so scrolling reaches every renderer that uses
            // it; each light takes its own copy, so recolouring one gate leaves the others as they are.
            rollingBlockMat = RollingBlock.GetCachedComponent<Renderer>().sharedMaterial;
        }
        if (Red)
        {
            redLightMat = Red.GetCachedComponent<Renderer>().material;
        }
        if (Green)
        {
            greenLightMat = Green.GetCachedComponent<Renderer>().material;
        }
        mapTrigger = TriggerPoint.GetCachedComponent<MapTrigger>();

        StartCoroutine(handleRollingBlock());
        StartCoroutine(handleOpen());
    }
    IEnumerator handleRollingBlock()
    {
        Vector2 UV = new Vector2();
        while (true)
        {
            UV.y = 0;

            // x grows by 0.01 per frame, one texture repeat every 100 frames; the loop stops if
            // there is no warning material.
            UV.x += 0.01f;
            if (rollingBlockMat)
                rollingBlockMat.SetTextureOffset("_MainTex", UV);
            else
                break;
            yield return null;
        }
    }
    IEnumerator handleOpen()
    {
        // The lights start red, and this loop only waits, so opening needs outside code to set
        // IsOpen.
        IsOpen = false;
        handleLight(IsOpen);
        while (!IsOpen)
            yield return null;
        handleLight(IsOpen);
        yield return StartCoroutine(handleDoor(IsOpen));

        while (!mapTrigger.IsTrigger)
            yield return null;
        // Clearing IsOpen makes handleDoor take its closing branch; the coroutine then ends, so
        // the door opens only once per Start.
        IsOpen = false;
        handleLight(IsOpen);
        yield return StartCoroutine(handleDoor(IsOpen));
        Used = true;
    }
    /// <summary>
    /// Moves the local y of the gate between 0 and h in about 50 frames, with t stepping by 0.02:
    /// opening goes from 0 to -3 and closing from -3 to 0; at t = 0.5 both give -1.5.
    /// </summary>
    IEnumerator handleDoor(bool isOpen)
    {
        float t = 0;
        float h = -3;
        float v = 0;

        while (t < 1)
        {
            t += 0.02f;

            if (isOpen)
                v = t * h;
            else
                v = (1 - t) * h;
            Door.transform.SetLocalPositionY(v);
            yield return null;
        }
        // Also set after closing, and never cleared.
        Opened = true;
    }

    void handleLight(bool isOpen)
    {
        if (isOpen)
        {
            if (redLightMat)
                redLightMat.color = Color.green;
            if (greenLightMat)
                greenLightMat.color = Color.green;
        }
        else
        {
            if (redLightMat)
                redLightMat.color = Color.red;

            if (greenLightMat)
                greenLightMat.color = Color.red;
        }
    }
}
