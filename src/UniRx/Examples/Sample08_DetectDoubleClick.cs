/*
 * Detects a left-button double click by grouping clicks into bursts.
 */
using System;
using System.Linq;
using UnityEngine;

namespace UniRx.Examples
{
    public class Sample08_DetectDoubleClick : MonoBehaviour
    {
        void Start()
        {
            var clickStream = Observable.EveryUpdate().Where(_ => Input.GetMouseButtonDown(0)); // filter mouse left button down.
            // Throttle fires 250 ms after the last click and closes the buffer. Clicks at 0 and
            // 200 ms close one buffer at 450 ms with Count 2, while a lone click gives Count 1 and
            // is dropped.
            clickStream.Buffer(clickStream.Throttle(TimeSpan.FromMilliseconds(250))) // buffering until throttle
                .Where(xs => xs.Count >= 2) // filter, count >= 2 is DoubleClick
                .Subscribe(xs => Debug.Log("DoubleClick Detected! Count:" + xs.Count));
            // because throttle window start from first fire(aggregated)
        }
    }
}
