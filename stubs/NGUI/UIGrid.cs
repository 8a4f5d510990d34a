// Stand-in for NGUI's UIGrid: lays its children out in rows and columns.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
}
