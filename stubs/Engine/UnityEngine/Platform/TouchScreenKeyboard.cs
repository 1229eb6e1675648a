// Stand-in for UnityEngine.TouchScreenKeyboard: the phone's on-screen keyboard. Open shows it;
// the player program types a text into the open keyboard with Submit, which closes it as done.
namespace UnityEngine
{
    public enum TouchScreenKeyboardType
    {
        Default = 0,
    }

    public class TouchScreenKeyboard
    {
        static TouchScreenKeyboard s_open;

        static TouchScreenKeyboard()
        {
            EngineLoop.Resetting += () => s_open = null;
        }

        public string text { get; set; }

        public bool done { get; private set; }

        public static bool hideInput { get; set; }

        public static bool visible
        {
            get { return s_open != null; }
        }

        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType)
        {
            return Open(text, keyboardType, true, false);
        }

        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline)
        {
            s_open = new TouchScreenKeyboard { text = text };
            return s_open;
        }

        /// <summary>Types text into the open keyboard and finishes it; false when none is open.</summary>
        public static bool Submit(string text)
        {
            TouchScreenKeyboard keyboard = s_open;
            if (keyboard == null)
                return false;
            s_open = null;
            keyboard.text = text;
            keyboard.done = true;
            return true;
        }
    }
}
