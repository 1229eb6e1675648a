// Stand-in for UnityEngine.Screen: the screen of a phone held upright, 1080 x 1920 pixels at
// 480 dpi. SetResolution changes the size that is reported.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; private set; } = 1080;

        public static int height { get; private set; } = 1920;

        public static float dpi
        {
            get { return 480f; }
        }

        public static bool fullScreen { get; set; } = true;

        public static ScreenOrientation orientation
        {
            get { return ScreenOrientation.Portrait; }
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }
}
