// Stand-in for NGUI's UIWidget: the base of everything drawn on a UI panel.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
}
