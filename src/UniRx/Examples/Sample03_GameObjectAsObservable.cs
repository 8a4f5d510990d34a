/*
 * A component whose Start does nothing, leaving only the UniRx and UI imports in place.
 */
using UnityEngine;
using UnityEngine.UI; // require UnityEngine.UI
using UniRx;
using UniRx.Triggers;

namespace UniRx.Examples
{
    public class Sample03_GameObjectAsObservable : MonoBehaviour
    {
        void Start()
        {
        }
    }
}
