// Stand-in for NGUI's UIPanel: the group its widgets are drawn in.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
}
