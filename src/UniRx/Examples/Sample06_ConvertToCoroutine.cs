/*
 * Drives observables from a coroutine with StartAsCoroutine, whose callback receives the last
 * value the observable emits.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx.Examples
{
    public class Sample06_ConvertToCoroutine : MonoBehaviour
    {
        void Start()
        {
            StartCoroutine(ComplexCoroutineTest());
        }

        IEnumerator ComplexCoroutineTest()
        {
            yield return new WaitForSeconds(1);

            int v = 0;
            // Range(1, 10) emits 1 through 10, so v is 10 when the coroutine resumes.
            yield return Observable.Range(1, 10)
                .StartAsCoroutine(xx => v = xx);
            Debug.Log(v);

            yield return new WaitForSeconds(3);

            yield return Observable.Return(100)
                .StartAsCoroutine(xx => v = xx);
            Debug.Log(v);
        }

        /// <summary>
        /// ToLazyTask defers the work until task.Start, and yielding on it waits until Result is
        /// set.
        /// </summary>
        IEnumerator LazyTaskTest()
        {
            var task = Observable.Start(() => 100)
                .ToLazyTask();

            yield return task.Start();

            Debug.Log(task.Result);
        }
    }
}
