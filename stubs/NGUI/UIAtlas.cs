// Stand-in for NGUI's UIAtlas: the texture atlas sprites are cut from (the art itself is not here).
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
}
