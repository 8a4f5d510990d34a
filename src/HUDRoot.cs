/*
 * Publishes its own object as a static parent for HUD elements when it wakes.
 */
using UnityEngine;

/// <summary>
/// This script attaches itself to a UIRoot object and remembers it as the HUDRoot for NGUI.
/// It's used to parent HUD elements to it, such as 3D health bars and damage labels.
/// </summary>

[AddComponentMenu("NGUI/Examples/HUD Root")]
public class HUDRoot : MonoBehaviour
{
    /// <summary>
    /// Holds the most recently awakened HUDRoot; ChatParticipant checks it for null before adding
    /// bubbles.
    /// </summary>
    static public GameObject go;

    /// <summary>
    /// Global access to the object created when this script is present.
    /// </summary>

    void Awake () { go = gameObject; }
}
