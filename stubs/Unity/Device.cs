// Settings of the stand-in's simulated device: where PlayerPrefs are kept, the device id, the
// platform, and where the project's Assets folder is. Each comes from an environment variable,
// so a test or the start can point it elsewhere.
using System;
using System.IO;
using UnityEngine;

namespace UnityStandIn
{
    public static class Device
    {
        public static string PrefsFile = Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS") ?? "PlayerPrefs.json";

        public static string Id = Environment.GetEnvironmentVariable("UNITY_DEVICE_ID") ?? MachineId();

        public static RuntimePlatform Platform =
            Enum.TryParse(Environment.GetEnvironmentVariable("UNITY_PLATFORM"), out RuntimePlatform p) ? p : RuntimePlatform.Android;

        public static string AssetsPath = Environment.GetEnvironmentVariable("UNITY_ASSETS") ?? FindAssets();

        public static string DataPath = Environment.GetEnvironmentVariable("UNITY_DATA") ?? Path.Combine(Path.GetTempPath(), "unity-standin-data");

        private static string MachineId()
        {
            try { return File.ReadAllText("/etc/machine-id").Trim(); }
            catch (IOException) { return Environment.MachineName; }
        }

        private static string FindAssets()
        {
            foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
                    if (Directory.Exists(Path.Combine(d.FullName, "Assets"))) return Path.Combine(d.FullName, "Assets");
            return "Assets";
        }
    }
}
