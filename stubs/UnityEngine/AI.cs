// Stands in for the Unity engine's UnityEngine.AI namespace, which the scripts import but take nothing from.
namespace UnityEngine.AI
{
    internal static class NavMeshNamespace { }
}
