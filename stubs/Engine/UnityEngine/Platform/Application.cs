// Stand-in for UnityEngine.Application as an Android build of the game sees it. The data folder
// is the setting GAME_DATA_DIR, else ./userdata. Quit ends the frame loop (EngineLoop.Quit);
// OpenURL and the WebGL ExternalCall are logged. The log callback hears every Debug message.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        static LogCallback s_logCallback;

        static Application()
        {
            Debug.Logged += (condition, stackTrace, type) =>
            {
                LogCallback handler = s_logCallback;
                // As in Unity, an exception in a log handler does not reach the code that logged.
                try { handler?.Invoke(condition, stackTrace, type); }
                catch (Exception e) { Console.Error.WriteLine("Exception in a log handler: " + e.Message); }
            };
        }

        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.Android; }
        }

        public static bool isEditor
        {
            get { return false; }
        }

        public static bool isMobilePlatform
        {
            get { return true; }
        }

        public static bool isWebPlayer
        {
            get { return false; }
        }

        public static SystemLanguage systemLanguage
        {
            get { return SystemLanguage.English; }
        }

        public static NetworkReachability internetReachability
        {
            get { return NetworkReachability.ReachableViaLocalAreaNetwork; }
        }

        public static int targetFrameRate { get; set; } = -1;

        public static string persistentDataPath
        {
            get
            {
                string path = Path.GetFullPath(System.Environment.GetEnvironmentVariable("GAME_DATA_DIR") ?? "userdata");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL: " + url);
        }

        public static void ExternalCall(string functionName, params object[] args)
        {
            Debug.Log("Application.ExternalCall: " + functionName + "(" + string.Join(", ", args) + ")");
        }

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            EngineLoop.Quit();
        }

        public static void RegisterLogCallback(LogCallback handler)
        {
            s_logCallback = handler;
        }
    }
}
