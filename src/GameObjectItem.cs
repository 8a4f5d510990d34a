/*
 * Tags a pooled instance with the resource key it came from.
 */
using UnityEngine;

public class GameObjectItem : MonoBehaviour
{
    public string PerfabPath;
}
