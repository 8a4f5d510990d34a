/*
 * A component with an empty Awake and a nested LogCallback holding a log message's condition,
 * stack trace and LogType.
 */
using UnityEngine;

namespace UniRx.Examples
{
    public class Sample04_ConvertFromUnityCallback : MonoBehaviour
    {
        void Awake()
        {
        }

        class LogCallback
        {
            public string Condition;
            public string StackTrace;
            public LogType LogType;
        }
    }
}
