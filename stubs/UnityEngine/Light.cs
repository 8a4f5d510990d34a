// Stands in for the Unity engine's Light and Projector: nothing is lit or projected; they keep the values the scripts set.
namespace UnityEngine
{
    public class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;

        public float intensity { get; set; } = 1f;
    }

    public class Projector : Behaviour
    {
        public Material material { get; set; }

        // Unity 4's spelling.
        public float orthoGraphicSize { get; set; } = 10f;
    }
}
