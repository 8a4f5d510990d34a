// Stand-in for UnityEngine.Events: the UnityAction callback delegate (the only member of the namespace the code uses).
namespace UnityEngine.Events
{
    public delegate void UnityAction();
}
