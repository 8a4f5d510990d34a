// Stands in for the Unity engine's SystemInfo and QualitySettings: the device's operating system (a setting, the environment
// variable DEVICE_OS, e.g. "Android OS 2.2 / API-8"; this machine's when unset), the quality settings the scripts set.
using System;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string operatingSystem { get { return Environment.GetEnvironmentVariable("DEVICE_OS") ?? RuntimeInformation.OSDescription; } }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }
}
