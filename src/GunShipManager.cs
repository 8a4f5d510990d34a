/*
 * Orbits its object around the hero's position about the world up axis, one degree per frame,
 * whenever a hero exists.
 */
using UnityEngine;

public class GunShipManager : MonoBehaviour
{
    public float RoateSpeed;

    GameObject body;
    GameObject fan;

    void Start()
    {
        body = gameObject.FindChild("body");
        fan = gameObject.FindChild("fan");
    }



    void Update()
    {
        if (AIContext.Instance.Hero)
        {
            gameObject.transform.RotateAround(AIContext.Instance.Hero.transform.position, Vector3.up, 1);
        }

    }
}
