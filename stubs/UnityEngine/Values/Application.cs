// Stand-in for UnityEngine's Application: the save folder, version, reachability and app-level calls (logged).
using System;
using System.IO;

namespace UnityEngine
{
    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork,
    }

    public static class Application
    {
        public delegate void AdvertisingIdentifierCallback(string advertisingId, bool trackingEnabled, string errorMsg);

        private static string _persistentDataPath;

        /// <summary>
        /// Unlike Unity's platform folder, this comes from the PERSISTENT_DATA_PATH environment
        /// variable, or else a save folder in the working directory, created on first read.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                if (_persistentDataPath == null)
                {
                    SetPersistentDataPath(null);
                }
                return _persistentDataPath;
            }
        }

        public static string streamingAssetsPath => Path.GetFullPath("StreamingAssets");
        public static string version => "1.0.0";
        public static bool isEditor => false;
        internal static bool s_Offline;

        public static NetworkReachability internetReachability => s_Offline ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>
        /// Only logs, as Quit does, where Unity opens the URL or closes the player.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("Application.OpenURL: " + url);

        public static void Quit() => Debug.Log("Application.Quit");

        // There is no advertising id here: the request is not supported.
        public static bool RequestAdvertisingIdentifierAsync(AdvertisingIdentifierCallback delegateMethod) => false;

        internal static void SetPersistentDataPath(string folder)
        {
            folder ??= Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
            _persistentDataPath = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "save" : folder);
            Directory.CreateDirectory(_persistentDataPath);
        }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;
        public static bool fullScreen { get; set; } = true;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public static class SystemInfo
    {
        public static int systemMemorySize => 4096;
        public static int graphicsMemorySize => 2048;
    }

    public static class QualitySettings
    {
        internal static int Level = 2;

        public static int GetQualityLevel() => Level;

        public static void SetQualityLevel(int index) => Level = index;
    }
}
