/*
 * Creates a cube and logs from its update trigger once every 30 frames through SampleFrame;
 * destroying the cube after 3 seconds completes the stream and runs the handler that logs destroy.
 */
using System;
using UnityEngine;
using UniRx.Triggers;

namespace UniRx.Examples
{
    public class Sample02_ObservableTriggers : MonoBehaviour
    {
        void Start()
        {
            // Update
            var cube = GameObject.CreatePrimitive(PrimitiveType.Cube);
            cube.AddComponent<ObservableUpdateTrigger>()
                .UpdateAsObservable()
                .SampleFrame(30)
                .Subscribe(
                    _ => Debug.Log("cube"),
                    () => Debug.Log("destroy"));

            Destroy(cube, 3f);
        }
    }
}
