// Stand-in for UnityEngine.SystemInfo: the plain description of the Android phone the game runs on.
namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string deviceModel
        {
            get { return "Generic Android Phone"; }
        }

        public static string operatingSystem
        {
            get { return "Android OS 8.0.0 / API-26"; }
        }

        public static string graphicsDeviceName
        {
            get { return "Adreno (TM) 540"; }
        }
    }
}
