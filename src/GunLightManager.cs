/*
 * Publishes the most recently woken instance as Instance, which ColorHelper's gun setters use.
 */
using UnityEngine;

public class GunLightManager : MonoBehaviour
{
    public static GunLightManager Instance
    {
        get { return instance; }
    }

    private static GunLightManager instance;

    void Awake()
    {
        instance = this;
    }

}
