// Stand-in for Unity's engine part: Application (scene loads, platform, paths, quit), AsyncOperation, Screen, SystemInfo, Debug.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }
    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    public static class Application
    {
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.WindowsPlayer;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static string loadedLevelName { get; internal set; } = "";
        public static bool isEditor { get { return false; } }
        public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }
        public static string persistentDataPath
        {
            get
            {
                // Unlike Unity, the path comes from GAME_DATA_PATH or a Data folder beside the
                // program, and the folder is created on each read.
                string env = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                string dir = string.IsNullOrEmpty(env) ? Path.Combine(AppContext.BaseDirectory, "Data") : env;
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        public static void LoadLevel(string name) { Engine.pendingLoad = name; Engine.pendingOp = null; }
        public static AsyncOperation LoadLevelAsync(string name)
        {
            var op = new AsyncOperation();
            Engine.pendingLoad = name;
            Engine.pendingOp = op;
            return op;
        }
        public static void Quit() { Host.QuitRequested = true; }
        /// <summary>
        /// Only logs the address, and nothing is opened.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
    }

    public struct Resolution
    {
        public int width, height;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        public static Resolution currentResolution { get { return new Resolution { width = width, height = height }; } }
        public static int sleepTimeout { get; set; } = -2;
    }

    public static class SystemInfo
    {
        /// <summary>
        /// A fixed string, whatever the machine.
        /// </summary>
        public static string operatingSystem { get { return "Windows 10  (10.0.0) 64bit"; } }
        public static bool supportsImageEffects { get { return true; } }
    }

    public static class Debug
    {
        public static bool isDebugBuild { get { return Environment.GetEnvironmentVariable("GAME_DEBUG_BUILD") == "1"; } }
        static void Write(string kind, object message)
        {
            lock (Console.Out) Console.Out.WriteLine(kind + (message == null ? "Null" : message.ToString()));
        }
        public static void Log(object message) { Write("", message); }
        /// <summary>
        /// The context is dropped, and all output goes to standard output.
        /// </summary>
        public static void Log(object message, Object context) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogWarning(object message, Object context) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
        public static void LogError(object message, Object context) { Write("Error: ", message); }
        public static void LogException(Exception exception) { Write("Exception: ", exception); }
        public static void LogException(Exception exception, Object context) { Write("Exception: ", exception); }
    }
}
