// Stand-in for NGUI's UIGrid: the type the game's component accessor names.
public class UIGrid : UnityEngine.MonoBehaviour
{
}
